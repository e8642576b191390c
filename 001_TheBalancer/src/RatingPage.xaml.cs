/*
 * Lets the user enter or edit one day's wellness ratings: four rating controls, each with a
 * morning, afternoon and night value, shown one higher than the stored value. The parameterless
 * constructor starts a new entry with every slot at 3, while the logID constructor loads that log
 * and switches to editing mode. Each rating control's PropertyChanged handler recomputes the
 * wellness label, and saving reads that label back. Saving rejects a second entry for the same
 * date, then either updates and pops back or adds and opens the log list. Delete finds its target
 * by the displayed date, not by LogID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using TheBalancer.Classes;
using TheBalancer.Controller;
using TheBalancer.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TheBalancer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RatingPage : ContentPage
    {
        /// <summary>
        /// Chooses update or add in the save handler and changes which same-date entries count as a
        /// conflict.
        /// </summary>
        bool IsEditing { get; set; }
        /// <summary>
        /// Stays 0 on a new entry; the duplicate check compares it with the id of the log found for
        /// the date.
        /// </summary>
        int LogID { get; set; }
        RatingController ratingController = new RatingController();
        public RatingPage()
        {
            IsEditing = false;
            InitializePage();
            bindData(0);
        }
        public RatingPage(int logID)
        {
            LogID = logID;
            IsEditing = true;
            InitializePage();
            bindData(logID);
        }
        /// <summary>
        /// InitializeComponent must come first, because it creates the named controls that
        /// bindControls writes to.
        /// </summary>
        private void InitializePage()
        {
            InitializeComponent();
            bindControls();
            NavigationPage.SetBackButtonTitle(this, "");
        }
        private void bindControls()
        {
            lblUserName.Text = App.CurrentUser.Name;
            lblLogDate.Text = DateTime.Now.ToDate();
            wellnessSection.BackgroundColor = Skin.lightGray;
        }
        /// <summary>
        /// The parameter hides the LogID property. A value of 0 or less skips the lookup, so a null
        /// list picks the defaults branch.
        /// </summary>
        private void bindData(int LogID)
        {
            List<Rating> lstRating = null;
            if (LogID > 0)
                lstRating = ratingController.GetLogsByIDAsync(LogID, App.CurrentUser.Id);
            if (lstRating != null)
            {
                // Keeps the first ten characters, the date part that save wrote before the space
                // and time.
                lblLogDate.Text = lstRating[0].LogDate.Substring(0, 10);
                // Stored values are one lower than the control values, for example stored 2 shows
                // as 3; CalculateWellness and save subtract the 1 again.
                rateEnergyLevel.Morning = lstRating[0].EnergyLevel_Morning + 1;
                rateEnergyLevel.Afternoon = lstRating[0].EnergyLevel_Afternoon + 1;
                rateEnergyLevel.Night = lstRating[0].EnergyLevel_Night + 1;
                rateMood.Morning = lstRating[0].Mood_Morning + 1;
                rateMood.Afternoon = lstRating[0].Mood_Afternoon + 1;
                rateMood.Night = lstRating[0].Mood_Night + 1;
                rateConcentration.Morning = lstRating[0].Concentration_Morning + 1;
                rateConcentration.Afternoon = lstRating[0].Concentration_Afternoon + 1;
                rateConcentration.Night = lstRating[0].Concentration_Night + 1;
                ratePatience.Morning = lstRating[0].Patience_Morning + 1;
                ratePatience.Afternoon = lstRating[0].Patience_Afternoon + 1;
                ratePatience.Night = lstRating[0].Patience_Night + 1;
                btnDelete.IsVisible = true;
                // Refreshes the wellness label so it matches the loaded ratings before any control
                // changes.
                CalculateWellness();
            }
            else
            {
                // A control value of 3 is saved as 2.
                rateEnergyLevel.Morning = 3;
                rateEnergyLevel.Afternoon = 3;
                rateEnergyLevel.Night = 3;
                rateMood.Morning = 3;
                rateMood.Afternoon = 3;
                rateMood.Night = 3;
                rateConcentration.Morning = 3;
                rateConcentration.Afternoon = 3;
                rateConcentration.Night = 3;
                ratePatience.Morning = 3;
                ratePatience.Afternoon = 3;
                ratePatience.Night = 3;
                btnDelete.IsVisible = false;
            }
        }
        /// <summary>
        /// Uses the same minus-one shift as save, so the label holds the value that save will
        /// store.
        /// </summary>
        private void CalculateWellness()
        {
            Rating rating = new Rating();
            rating.EnergyLevel_Morning = rateEnergyLevel.Morning- 1;
            rating.EnergyLevel_Afternoon = rateEnergyLevel.Afternoon- 1;
            rating.EnergyLevel_Night = rateEnergyLevel.Night- 1;
            rating.Mood_Morning = rateMood.Morning- 1;
            rating.Mood_Afternoon = rateMood.Afternoon- 1;
            rating.Mood_Night = rateMood.Night- 1;
            rating.Concentration_Morning = rateConcentration.Morning- 1;
            rating.Concentration_Afternoon = rateConcentration.Afternoon- 1;
            rating.Concentration_Night = rateConcentration.Night- 1;
            rating.Patience_Morning = ratePatience.Morning- 1;
            rating.Patience_Afternoon = ratePatience.Afternoon- 1;
            rating.Patience_Night = ratePatience.Night- 1;
            lblWellness.Text = Calculations.Get_WellnessValue(rating).ToString();
        }
        void ToolbarSaveItem_Clicked(System.Object sender, System.EventArgs e)
        {
            // The label stays empty until CalculateWellness has run at least once.
            if (lblWellness.Text.IsNullOrEmpty())
            {
                DisplayAlert("Info", "Wellness value cannot be null or empty. Please select your rating.", "OK");
                return;
            }
            // Twelve-hour time with AM/PM, added after the date text to form the stored LogDate.
            string timepart = DateTime.Now.ToString("hh:mm tt");
            Rating Log = new Rating
            {

                User_Id = App.CurrentUser.Id,
                LogDate = lblLogDate.Text + " " + timepart,
                EnergyLevel_Morning = rateEnergyLevel.Morning - 1,
                EnergyLevel_Afternoon = rateEnergyLevel.Afternoon - 1,
                EnergyLevel_Night = rateEnergyLevel.Night - 1,
                Mood_Morning = rateMood.Morning - 1,
                Mood_Afternoon = rateMood.Afternoon - 1,
                Mood_Night = rateMood.Night - 1,
                Concentration_Morning = rateConcentration.Morning - 1,
                Concentration_Afternoon = rateConcentration.Afternoon - 1,
                Concentration_Night = rateConcentration.Night - 1,
                Patience_Morning = ratePatience.Morning - 1,
                Patience_Afternoon = ratePatience.Afternoon - 1,
                Patience_Night = ratePatience.Night - 1,
                Wellness = Convert.ToInt32(lblWellness.Text)
            };
            var checkExistingLog = ratingController.GetLogsByLogDateAsync(lblLogDate.Text, App.CurrentUser.Id);
            // A match counts only when the first log returned has the same date part as the
            // displayed date.
            var isExisting = checkExistingLog.Count > 0 ? checkExistingLog[0].LogDate.Substring(0, 10) == lblLogDate.Text : false;
            // When editing, a same-date log is a conflict only if it has another id. For example,
            // while editing log 7, finding log 7 passes but finding log 9 alerts. When adding, any
            // same-date log is a conflict.
            if ((isExisting && checkExistingLog[0].Id != LogID && IsEditing) || (!IsEditing && isExisting))
            {
                DisplayAlert("", "A Wellness entry already exists for this date. Please select another date.", "OK");
                return;
            }
            if (IsEditing)
            {
                // Sets the id so the update targets the loaded log.
                Log.Id = LogID;
                ratingController.UpdateLogAsync(Log);
                Navigation.PopAsync();
            }
            else
            {
                ratingController.AddNewLogAsync(Log);
                Navigation.PushAsync(new RatingLogs());
                // Shows the delete button on this page for when the user comes back from the log
                // list.
                btnDelete.IsVisible = true;
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        private void PickerDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            // Uses the same ToDate format as bindControls, so the duplicate check and delete look
            // up this text.
            lblLogDate.Text = LogDate.Date.ToDate();
        }
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Focusing the LogDate picker lets a tap on the date area start date selection.
            LogDate.Focus();
        }
        private void rateEnergyLevel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each of the four rating handlers recomputes from all twelve values, not only the one
            // that changed.
            CalculateWellness();
        }
        private void rateMood_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CalculateWellness();
        }
        private void rateConcentration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CalculateWellness();
        }
        private void ratePatience_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CalculateWellness();
        }
        /// <summary>
        /// Runs the lookup by displayed date even when the user does not choose Continue. It also
        /// works for a log added on this page, where LogID is still 0.
        /// </summary>
        async void btnDelete_Pressed(object sender, EventArgs e)
        {
            string result = await AppLogic.DisplayActionSheet("Are you sue?\nYou are about to delete this log item.\nThis cannot be undone.", this, "Continue");
            int logID = ratingController.GetLogIDByLogDate(lblLogDate.Text, App.CurrentUser.Id);
            if (result == "Continue")
            {
                if (logID > 0)
                {
                    await ratingController.DeleteLogByLogIdAsync(logID);
                    await Navigation.PopAsync();
                    // Once the awaited PopAsync has completed, the controls reset to the defaults
                    // for a new entry; with no entry to delete, the ratings entered stay.
                    bindData(0);
                }
                else
                {
                    await DisplayAlert("Note", "No Log to delete on selected date", "OK");
                }
            }
        }
        void btnViewLogs_Clicked(object sender, EventArgs e)
        {
            // Opens the log list and leaves this page underneath it on the navigation stack.
            Navigation.PushAsync(new RatingLogs());
        }
    }
}
