/*
 * Fills a list cell from a Blood_Log when its binding context changes, reformatting the
 * invariant-culture log date as MM/dd/yyyy with 12-hour time and showing the blood level in both
 * mg and mole, converted by a factor of 60 and rounded to one decimal.
 */
namespace TheBalancer {
    using System;
    using System.Globalization;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class LogBloodLevelPageCell : ViewCell {
        
        public LogBloodLevelPageCell() {
            this.InitializeComponent();
        }
        
        protected override void OnBindingContextChanged() {
            base.OnBindingContextChanged();
            var log = (this.BindingContext as Model.Blood_Log);
            if (log != null) {
                DateTime logForDate = DateTime.Parse(log.Log_For_Date, CultureInfo.InvariantCulture);
                this.LogForDate.Text = logForDate.ToString("MM/dd/yyyy hh:mm tt");
                // Example: 120 stored as "mole" shows 2 here and 120 in the mole label; any other
                // unit string shows the raw value in both.
                this.BloodLevelInMg.Text=log.Blood_Level_Unit.Equals("mole") ? Math.Round(log.Blood_Level/60,1).ToString() : Math.Round(log.Blood_Level,1).ToString();
                this.BloodLevelInMole.Text= log.Blood_Level_Unit.Equals("mg") ? Math.Round(log.Blood_Level*60,1).ToString() : Math.Round(log.Blood_Level,1).ToString();
            }
        }
    }
}
