using TheBalancer.Classes;
using TheBalancer.Model;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TheBalancer
{
    using System;
    using System.Globalization;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogKuvanIntakeDetailPageCell : ViewCell
    {
        public LogKuvanIntakeDetailPageCell()
        {
            this.InitializeComponent();
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var myKuvanLogEntry = this.BindingContext as Kuvan_Log;
            if (myKuvanLogEntry == null) return;

            // Log_For_Date is stored month first, so it is read so whatever the device culture;
            // DateTime.Parse throws if it is null or not a valid date.
            DateTime dt = DateTime.Parse(myKuvanLogEntry.Log_For_Date, CultureInfo.InvariantCulture);
            // A 12-hour clock with AM/PM, e.g. "02:30 PM".
            LogTime.Text = dt.ToString("hh:mm tt");

            // Tablets_Consumed is in mg and one tablet is 100 mg. If the value is an integer type,
            // the division drops the remainder: 150 mg shows as "1.0", not "1.5".
            this.TabletsConsumed.Text = $"{myKuvanLogEntry.Tablets_Consumed / 100:0.0#} tablets amt, {myKuvanLogEntry.Tablets_Consumed} mg kuvan";
        }
    }
}
