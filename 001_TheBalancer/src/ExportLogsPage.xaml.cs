/*
 * Collects a date range and an all-users switch, builds five CSV exports from four log
 * controllers, and passes them as attachments to the platform email service. The constructor fills
 * the range labels with a default span of the last seven days. Tapping a date label focuses its
 * picker, and picking a date writes back into the label. ExportLog reads the range from the label
 * text, not from the pickers.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TheBalancer.Services;
using TheBalancer.Model;
using TheBalancer.Controller;

namespace TheBalancer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExportLogsPage : ContentPage
    {
        /// <summary>
        /// Each controller is created with the page and supplies the CSV text for its log type.
        /// </summary>
        DietaryLogController dietaryLogController = new DietaryLogController();
        RatingController ratingController = new RatingController();
        BloodLogController bloodLogController = new BloodLogController();
        KuvanLogController kuvanLogController = new KuvanLogController();
        public ExportLogsPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            this.lblCurrentUser.Text = App.CurrentUser.Name;
            // Both labels use MM/dd/yyyy, the same text that ExportLog hands to every controller.
            this.lblFromDate.Text = DateTime.Now.AddDays(-7).ToString("MM/dd/yyyy");
            this.lblToDate.Text = DateTime.Now.ToString("MM/dd/yyyy");
        }

        private void FromDate_Selected(object sender, DateChangedEventArgs e)
        {
            // The picker's date reaches the export only through this label text.
            this.lblFromDate.Text = this.FromDate.Date.ToString("MM/dd/yyyy");
        }
        private void lblFromDate_Tapped(object sender, EventArgs e)
        {
            FromDate.Focus();
        }

        private void ToDate_Selected(object sender, DateChangedEventArgs e)
        {
            this.lblToDate.Text = this.ToDate.Date.ToString("MM/dd/yyyy");
        }
        private void lblToDate_Tapped(object sender, EventArgs e)
        {
            ToDate.Focus();
        }

        /// <summary>
        /// All five exports are built one after another before the email is created.
        /// </summary>
        private void ExportLog(object sender, EventArgs e)
        {
            // The flag passed is true when the switch is off, so true means current user only and
            // false means all users.
            string dietaryLogDetail = dietaryLogController.ExportLogDetail(this.lblFromDate.Text, this.lblToDate.Text, !SwitchExportForAllUsers.IsToggled);
            string dietaryLogSummary = dietaryLogController.ExportLogSummary(this.lblFromDate.Text, this.lblToDate.Text, !SwitchExportForAllUsers.IsToggled);
            string wellnessLogs = ratingController.ExportWellnessLogs(this.lblFromDate.Text, this.lblToDate.Text, !SwitchExportForAllUsers.IsToggled);
            string bloodLogs = bloodLogController.ExportBloodLog(this.lblFromDate.Text, this.lblToDate.Text, !SwitchExportForAllUsers.IsToggled);
            string pharmaLogs = kuvanLogController.ExportKuvanLog(this.lblFromDate.Text, this.lblToDate.Text, !SwitchExportForAllUsers.IsToggled);

            
            string emailText = "Thank you for using Metabolic Balancer for PKU by Northwind Nutrition. Your export is attached, please open in Microsoft® Excel® (spreadsheet software). Note if you see ###### in a column, try resizing the column.";
            // The recipient list stays empty.
            List<string> recipients = new List<string>();
            // Keys are attachment base names, and Add throws on a duplicate key, so each key must
            // stay unique.
            Dictionary<string, string> csvFiles = new Dictionary<string, string>();
            csvFiles.Add("MB_DietaryLogDetail", dietaryLogDetail);
            csvFiles.Add("MB_DietaryLogSummary", dietaryLogSummary);
            csvFiles.Add("MB_WellnessLogs", wellnessLogs);
            csvFiles.Add("MB_BloodLogs", bloodLogs);
            csvFiles.Add("MB_PharmaLogs", pharmaLogs);

            IEmailService email = DependencyService.Get<IEmailService>();

            // Each name in this list is a dictionary key plus ".csv", though the list's order
            // differs from the order the keys were added.
            email.CreateEmail(recipients, null, "Metabolic Balancer for PKU Export",
                "", emailText, new List<string>() { "MB_DietaryLogSummary.csv", "MB_BloodLogs.csv", "MB_DietaryLogDetail.csv", "MB_WellnessLogs.csv",
                    "MB_PharmaLogs.csv" }, csvFiles);
        }

        /// <summary>
        /// The switch state is read directly in ExportLog, so this handler does nothing.
        /// </summary>
        private void ExportForAllUsers_Toggled(object sender, ToggledEventArgs e)
        {

        }
    }
}
