/*
 * Lets the current user choose a date range and which kinds of logs to delete, then deletes them
 * through one controller per log kind. The range is held as MM/dd/yyyy text in two labels. Tapping
 * a label focuses its date picker, and picking a date rewrites that label. DeleteLog reads only
 * the label text and the switches, asks for confirmation, runs each enabled deletion in turn and
 * closes the page once they finish.
 */
namespace TheBalancer
{
    using Classes;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using System;
    using Controller;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeleteLogsPage : ContentPage
    {
        /// <summary>
        /// One controller per log kind; each is created with the page and used only by DeleteLog.
        /// </summary>
        DietaryLogController dietaryLogController = new DietaryLogController();
        RatingController ratingController = new RatingController();
        BloodLogController bloodLogController = new BloodLogController();
        KuvanLogController kuvanLogController = new KuvanLogController();

		public DeleteLogsPage()
		{
			InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            lblCurrentUser.Text = App.CurrentUser.Name;

            // The range defaults to the last seven days ending today, in the same text format that
            // DeleteLog passes to the controllers.
            lblFromDate.Text = DateTime.Now.AddDays(-7).ToString("MM/dd/yyyy"); ;
            lblToDate.Text = DateTime.Now.ToString("MM/dd/yyyy");
		}

        void FromDate_Selected(object sender, DateChangedEventArgs e)
        {
            // Only the label text reaches DeleteLog, so this handler is what carries a picked date
            // into the deletion.
            lblFromDate.Text = FromDate.Date.ToString("MM/dd/yyyy");
        }

        void lblFromDate_Tapped(object sender, EventArgs e)
        {
            // Focusing the picker opens it, so the label serves as the tap target for choosing a
            // date.
            FromDate.Focus();
        }

        void ToDate_Selected(object sender, DateChangedEventArgs e)
        {
            lblToDate.Text = ToDate.Date.ToString("MM/dd/yyyy");
        }

        void lblToDate_Tapped(object sender, EventArgs e)
        {
            ToDate.Focus();
        }

        async void DeleteLog(object sender, EventArgs e)
        {
            try
            {
                string userChoice = await AppLogic.DisplayActionSheet("Are you sure?\nYou are about to delete a range of\n several log items. This cannot be\n undone.", this, "Continue");

                // Any other result, such as dismissing the sheet, leaves every log untouched.
                if (userChoice == "Continue")
                {
                    if (SwitchDietaryLogs.IsToggled)
                        await dietaryLogController.DeleteDietaryLog(lblFromDate.Text, lblToDate.Text, SwitchDeleteForAllUsers.IsToggled ? false : true);

                    if (SwitchWellnessLogs.IsToggled)
                        await ratingController.DeleteWellnessLogs(lblFromDate.Text, lblToDate.Text, SwitchDeleteForAllUsers.IsToggled ? false : true);

                    if (SwitchBloodLogs.IsToggled)
                        await bloodLogController.DeleteBloodLog(lblFromDate.Text, lblToDate.Text, SwitchDeleteForAllUsers.IsToggled ? false : true);

                    if (SwitchPharmaLogs.IsToggled)
                        await kuvanLogController.DeleteKuvanLog(lblFromDate.Text, lblToDate.Text, SwitchDeleteForAllUsers.IsToggled ? false : true);

                    // Returns to the previous page only after every chosen deletion has completed.
                    await Navigation.PopAsync();
                }
            }
            catch (Exception error)
            {
                await DisplayAlert("Exception", "Unable to delete \n" + error.Message, "OK");
            }
        }

        void DeleteForAllUsers_Toggled(object sender, ToggledEventArgs e)
        {

        }
        void DietaryLogs_Toggled (object sender, ToggledEventArgs e)
        {

        }
        void BloodLogs_Toggled (object sender, ToggledEventArgs e)
        {

        }
        void WellnessLogs_Toggled (object sender, ToggledEventArgs e)
        {

        }
        void PharmaLogs_Toggled(object sender, ToggledEventArgs e)
        {

        }
    }
}
