/*
 * Fills this list cell's labels from a bound dietary log entry whenever its binding context
 * changes.
 */
using System;
using TheBalancer.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TheBalancer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DietaryLogsCell : ViewCell
    {
        public DietaryLogsCell()
        {
            InitializeComponent();
        }
       
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var item = this.BindingContext as Model.Dietary_Log;
            // Any other context casts to null, leaving the labels' previous text.
            if (item != null)
            {
                // Shows the first five characters of the date; a shorter string throws
                // ArgumentOutOfRangeException.
                LogDate.Text = item.LogDate.Substring(0, 5);
                 // Math.Round rounds halves to even, so 2.5 shows as 2.
                 Cal.Text = Math.Round(item.Cal).ToString();
                 Protein.Text = item.Protein.ToString("0.0");
                 FormulaPE.Text = item.FormulaPE.ToString("0.0");
                 Phe.Text = item.Phe.ToString("0.0");
            }
        }
    }
}
