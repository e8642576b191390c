/*
 * Adds or edits one blood-level log for the current user. The constructor gets a log to edit, or
 * null for a new one, and fills the fields and buttons from it. The save handler checks the typed
 * value and looks up logs that share the date part of the label. It then saves through
 * BloodLogController and navigates. The date-time picker and the unit segment control feed the
 * label text and BloodLevelUnit, which the save handler reads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading.Tasks;
using Syncfusion.SfPicker.XForms;
using TheBalancer.Classes;
using TheBalancer.Controller;
using TheBalancer.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TheBalancer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddBloodLogPage : ContentPage
    {
        /// <summary>
        /// Null for a new log. In edit mode the save and delete handlers change or remove this
        /// object.
        /// </summary>
        Blood_Log SelectedBloodLog;
        /// <summary>
        /// Display text of the unit segment. Save turns "mg / dl" into "mg" and any other value
        /// into "mole".
        /// </summary>
        String BloodLevelUnit;
        BloodLogController bloodLogController = new BloodLogController();
        public AddBloodLogPage(Blood_Log bloodLog)
        {
            InitializeComponent ();
            //Get rid of the Back button title on the next page
            NavigationPage.SetBackButtonTitle(this, "");
            this.SelectedBloodLog = bloodLog;
            this.BloodLevelUnit = "mg / dl";
            this.SegControl.SelectedValue = "mg / dl";
            lblCurrentUser.Text = App.CurrentUser.Name;

            this.Title = "New Log";
            bloodLevelValue.Text = "";
            //Button Properties
            btnDeleteLogItem.IsVisible = false;
            btnViewLogs.IsVisible = true;
            // The title, value and buttons set above are the new-log state. The edit branch below
            // replaces them.
            if (bloodLog == null)
            {
                this.Title = "New Log";
                bloodLevelValue.Text = "";
                lblLogDate.Text = DateTime.Now.ToString("MM/dd/yyyy hh:mm tt");
                //Button Properties
                btnDeleteLogItem.IsVisible = false;
                btnViewLogs.IsVisible = true;
            }
            else
            {
                this.Title = "Edit Log";
                SegControl.SelectedValue = "mg / dl";

                // BloodLevelUnit is still "mg / dl" at this point, so a "mole" log is shown
                // divided by 60. For example, a stored 300 shows as 5.0, and 302 shows as 5.0
                // after rounding to one decimal.
                if (bloodLog.Blood_Level_Unit.Equals("mole"))
                {
                    bloodLevelValue.Text = this.BloodLevelUnit.Equals("mg / dl") ? Math.Round((bloodLog.Blood_Level / 60),1).ToString() : Math.Round(bloodLog.Blood_Level, 1).ToString();
                }
                else
                    bloodLevelValue.Text = Math.Round(bloodLog.Blood_Level,1).ToString();
                
                // Log_For_Date is stored as the label text, in the "MM/dd/yyyy hh:mm tt" form, so
                // it is read month first whatever the device culture.
                var date = DateTime.Parse(bloodLog.Log_For_Date, CultureInfo.InvariantCulture);

                // The label is written back in the same pattern, which is what the save handler
                // slices and stores.
                lblLogDate.Text = date.ToString("MM/dd/yyyy hh:mm tt");
                //Button Properties
                btnDeleteLogItem.IsVisible = true;
                btnViewLogs.IsVisible = false;
            }
        }
        

        private async void AddUpdateBloodLog(System.Object sender, System.EventArgs e)
        {
            try
            {
                // The checks run in order and only the first failure is reported. A value with
                // only spaces counts as missing.
                if (this.bloodLevelValue.Text == null || String.IsNullOrEmpty(this.bloodLevelValue.Text.Trim()))
                    await this.DisplayAlert("", "Blood Level is required", "OK");
                else if (String.IsNullOrEmpty(this.bloodLevelValue.Text))
                    await this.DisplayAlert("", "Blood Level is required", "OK");
                else if (!this.bloodLevelValue.Text.IsNumeric() && !this.bloodLevelValue.Text.IsNullOrEmpty())
                    await this.DisplayAlert("", "Invalid blood Level value. It must be a numeric value.", "OK");
                else if (this.bloodLevelValue.Text != null && this.bloodLevelValue.Text.Length > 6)//The length should be less than equal to 6
                    await this.DisplayAlert("", "Invalid blood Level value. Please enter value within 6 digits.", "OK");
                else
                {
                    //Convert the value to decimal
                    var log = this.bloodLevelValue.Text.ToDecimal();
                    //Update the data if edit screen. Else add new record
                    if (this.SelectedBloodLog != null)
                    {
                        // The typed text is stored as is, whatever unit it was shown in. The unit
                        // text from the segment control is stored with it.
                        this.SelectedBloodLog.Blood_Level = decimal.Parse(this.bloodLevelValue.Text);
                        this.SelectedBloodLog.Log_For_Date = this.lblLogDate.Text;

                        this.SelectedBloodLog.Blood_Level_Unit = this.BloodLevelUnit.Equals("mg / dl") ? "mg" : "mole";
                        // As on the add path below, the lookup takes the date part only.
                        var logsOnSelectedDate = bloodLogController.GetBloodLogByDateAsync(this.lblLogDate.Text.Substring(0,10));

                        //If Logs are on the edited date, then need to make sure this record is updated one
                        if (logsOnSelectedDate.Result.Count == 0)
                        {
                            // The update is awaited, so a failed save reaches the catch below and
                            // the page stays.
                            await bloodLogController.UpdateBloodLogAsync(this.SelectedBloodLog);
                            await Navigation.PopAsync();
                        }
                        else if (logsOnSelectedDate.Result[0].Log_Id == this.SelectedBloodLog.Log_Id)
                        {
                            await bloodLogController.UpdateBloodLogAsync(this.SelectedBloodLog);
                            await Navigation.PopAsync();
                        }
                        else
                        {
                            await this.DisplayAlert("", "Blood level entry already exist for this date. Please select another date.", "OK");
                        }
                        logsOnSelectedDate = null;
                    }
                    else
                    {
                        // The first ten characters of the label are the "MM/dd/yyyy" part, so any
                        // log on the same day blocks a new one.
                        var checkBloodLogs = bloodLogController.GetBloodLogByDateAsync(this.lblLogDate.Text.Substring(0,10));
                        if (checkBloodLogs.Result.Count == 0)
                        {
                            await bloodLogController.AddBloodLogAsync(App.CurrentUser.Id
                                                                 , decimal.Parse(this.bloodLevelValue.Text)
                                                                 , this.BloodLevelUnit.Equals("mg / dl") ? "mg" : "mole"
                                                                 , this.lblLogDate.Text);
                            // After adding, the list page is pushed on the stack rather than
                            // popping back.
                            await Navigation.PushAsync(new LogBloodLevelPage());
                        }
                        else
                        {
                            await this.DisplayAlert("", "Blood level entry already exist for this date. Please select another date.", "OK");
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Both lookup and save errors end here. The page stays open with its values.
                await DisplayAlert("Exception", "Unable to save \n" + exc.Message, "OK");
            }
        }

        /// <summary>
        /// The picker's selected item holds four columns in order: date, hour, minutes and AM/PM.
        /// They are joined into the label in the same pattern the constructor uses.
        /// </summary>
        private void LogDateTime_OkButtonClicked(object sender, Syncfusion.SfPicker.XForms.SelectionChangedEventArgs e)
        {
            try
            {
                String dateString = (LogDateTime.SelectedItem as ObservableCollection<Object>)[0].ToString();
                String hoursString = (LogDateTime.SelectedItem as ObservableCollection<Object>)[1].ToString();
                String minsValue = (LogDateTime.SelectedItem as ObservableCollection<Object>)[2].ToString();
                String amValue = (LogDateTime.SelectedItem as ObservableCollection<Object>)[3].ToString();
                // The "Today" entry cannot be parsed as a date, so it is replaced with the current
                // date.
                if (dateString.Equals("Today"))
                {
                    var today = DateTime.Now;
                    dateString = today.ToString("MM/dd/yyyy");
                }
                else
                {
                    // Any other entry is parsed with the device culture and rewritten month first.
                    // The save handler relies on this for its ten-character date slice.
                    dateString = (DateTime.Parse(dateString)).ToString("MM/dd/yyyy");
                }

                // If any step above throws, the empty catch leaves the label as it was.
                this.lblLogDate.Text = dateString + " " + hoursString + ":" + minsValue + " " + amValue;
            }
            catch (Exception)
            {

            }
           
        }

        /// <summary>
        /// Pass-through to the controller's full log list.
        /// </summary>
        private async Task<List<Blood_Log>> GetAllBloodLogAsync()
        {
            return await bloodLogController.GetAllBloodLogAsync();
        }

        private void LogDateTime_Closed(object sender, EventArgs e)
        {
            // Clears the picker columns when it closes, so it opens fresh next time.
            LogDateTime.SetSelectedItems("", 0, 0, "");
        }

        /// <summary>
        /// Tapping the date label both opens and closes the picker.
        /// </summary>
        void lblLogDate_Tapped(System.Object sender, System.EventArgs e)
        {
            //SfPicker is just a datetimepicker. If it is open close it, else open it
            LogDateTime.IsOpen = !LogDateTime.IsOpen;
        }

        async void OnDeleteLogItemButton_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Only the "Continue" answer deletes. Any other answer, including dismissing the
                // sheet, does nothing.
                var answer = await AppLogic.DisplayActionSheet("Are you sure?\nYou are about to remove this log item.\nThis cannot be undone.", this, "Continue");

                if (answer == "Continue")
                {
                    // The delete is awaited, so a failed delete reaches the catch below and the
                    // page stays.
                    await bloodLogController.DeleteBloodLogAsync(this.SelectedBloodLog.Log_Id);
                    await Navigation.PopAsync();
                }
            }
            catch (Exception exc)
            {
                await DisplayAlert("Exception", "Unable to delete \n" + exc.Message, "OK");
            }
        }

        async void OnViewLogsButton_Clicked(System.Object sender, System.EventArgs e)
        {
            // Opens the list page without saving anything.
            await Navigation.PushAsync(new LogBloodLevelPage());
        }

        /// <summary>
        /// Changing the unit only affects later saves. The value already shown is not converted.
        /// </summary>
        public void OnButtonPressed(object o, EventArgs e)
        {
            this.BloodLevelUnit = this.SegControl.SelectedValue.ToString();
        }
        
    }
}
