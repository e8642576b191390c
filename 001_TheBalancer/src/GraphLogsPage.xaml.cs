/*
 * Lets the user choose a date range, defaulting to the last seven days, and opens a GraphView for
 * it. Tapping a label focuses its date picker, and each picked date is written back into that
 * label as MM/dd/yyyy text.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TheBalancer {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GraphLogsPage : ContentPage {
        public GraphLogsPage() {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            lblFromDate.Text = DateTime.Now.AddDays(-7).ToString("MM/dd/yyyy");
            lblToDate.Text = DateTime.Now.ToString("MM/dd/yyyy");
            lblCurrentUser.Text = App.CurrentUser.Name;
        }
        private void FromDate_Selected(object sender, DateChangedEventArgs e) {
            lblFromDate.Text = FromDate.Date.ToString("MM/dd/yyyy");
        }

        private void lblFromDate_Tapped(object sender, EventArgs e) {
            // Focusing the picker opens its date dialog.
            FromDate.Focus();
        }

        private void ToDate_Selected(object sender, DateChangedEventArgs e) {
            lblToDate.Text = ToDate.Date.ToString("MM/dd/yyyy");
        }

        private void lblToDate_Tapped(object sender, EventArgs e) {
            ToDate.Focus();
        }

        private void GraphLog(object sender, EventArgs e) {
            // Passes the labels' text rather than the pickers' Date values.
            Navigation.PushAsync(new GraphView(lblFromDate.Text, lblToDate.Text));
        }
    }
}
