/*
 * Fills a list cell from a Kuvan_Log when its binding context changes, showing the stored date
 * string unchanged and the tablet count; any other context leaves the labels as they were.
 */
namespace TheBalancer {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class LogKuvanIntakePageCell : ViewCell {
        
        public LogKuvanIntakePageCell() {
            this.InitializeComponent();
        }
        
        protected override void OnBindingContextChanged() {
            base.OnBindingContextChanged();
            var log = (this.BindingContext as Model.Kuvan_Log);
            if (log != null) {
                this.LogForDate.Text = log.Log_For_Date;
                this.TabletsConsumed.Text = log.Tablets_Consumed.ToString();
            }
        }
    }
}
