/*
 * Shows the stored blood level readings in a list, fetched again from the controller each time the
 * page appears, and opens AddBloodLogPage with the reading a user taps.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TheBalancer.Controller;
using TheBalancer.Model;

namespace TheBalancer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogBloodLevelPage : ContentPage
    {
        private BloodLogController bloodLogController = new BloodLogController();
        /// <summary>
        /// Holds the list from the latest load; each load replaces it.
        /// </summary>
        private System.Collections.Generic.List<Blood_Log> Temp_BloodLogList;
        
        public LogBloodLevelPage()
        {
            InitializeComponent();
            // Sets the back button title that pages pushed from this one show to an empty string.
            NavigationPage.SetBackButtonTitle(this, "");
        }
        
        protected override void OnAppearing()
        {
            base.OnAppearing();
            bindGrid();
        }

        async void bindGrid()
        {
            // Reloads on every appearance, so readings added, edited or deleted elsewhere show.
            Temp_BloodLogList = await bloodLogController.GetAllBloodLogAsync();
            BloodLogList.ItemsSource = Temp_BloodLogList;
        }
        
        void BloodLogList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Passes the tapped reading itself, not a copy, to the page it opens.
            Blood_Log _blood_log = e.Item as Blood_Log;
            Navigation.PushAsync(new AddBloodLogPage(_blood_log));
        }

    }
}
