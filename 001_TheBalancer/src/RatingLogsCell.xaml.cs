/*
 * A list cell that shows a Rating's log date and wellness value, copying them into its labels
 * whenever its binding context changes.
 */
using TheBalancer.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TheBalancer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RatingLogsCell : ViewCell
    {
        public RatingLogsCell()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var datasource = BindingContext as Rating;
            // Contexts that are not Rating objects leave the labels unchanged.
            if (datasource != null)
            {
                lblLogDate.Text = datasource.LogDate;
                lblWellness.Text = datasource.Wellness.ToString();
            }
        }
    }
}
