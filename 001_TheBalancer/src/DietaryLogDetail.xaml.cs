/*
 * Shows one day's dietary totals and its entries. The constructor only stores the date string.
 * OnAppearing runs each time the page shows: it loads that day's summary log, fills the total
 * labels, then loads the day's entries into the list, so coming back from the edit page reloads
 * both. Tapping an entry opens it for editing.
 */
using System;
using System.Globalization;
using TheBalancer.Model;
using TheBalancer.Controller;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TheBalancer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DietaryLogDetail : ContentPage
    {
        DietaryLogController dietaryLogController = new DietaryLogController();
        Dietary_Log SelectedDietaryLog;
        String selectedLogDate;
        System.Collections.Generic.List<Dietary_Log> Temp_DietaryLogList;

        public DietaryLogDetail(String _logDate)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            selectedLogDate = _logDate;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Uses the first log returned for the date as the day's summary.
            SelectedDietaryLog = (await dietaryLogController.GetDietaryLogByDateAsync(selectedLogDate))[0];
            DateTime date = DateTime.Parse(selectedLogDate, CultureInfo.InvariantCulture);
            Title = date.ToString("MM/dd/yyyy");

            Cal.Text = Math.Round(SelectedDietaryLog.Cal).ToString();
            Pro.Text = SelectedDietaryLog.Protein.ToString("0.0");
            FormulaPE.Text = SelectedDietaryLog.FormulaPE.ToString("0.0");
            Phe.Text = SelectedDietaryLog.Phe.ToString("0.0");
            // Phe exchanges are Phe divided by 15, so 45 gives 3.0.
            PheExch.Text = (SelectedDietaryLog.Phe / 15m).ToString("0.0");

            // The entry query gets the date reformatted as MM/dd/yyyy rather than the string
            // passed in.
            BindDietaryDetailList(date.ToString("MM/dd/yyyy"));

            if (Device.RuntimePlatform == Device.iOS && Device.Idiom == TargetIdiom.Tablet)
            {
                row1.Height = 15;
                row2.Height = 20;
            }
        }
        /// <summary>
        /// Not awaited by its caller, so the list may fill after OnAppearing returns.
        /// </summary>
        async void BindDietaryDetailList(String logForDate)
        {
            Temp_DietaryLogList = await dietaryLogController.GetDietaryLogDetailByDateAsync(logForDate);
            DietaryDetailList.ItemsSource = Temp_DietaryLogList;
        }

        void DietaryDetailList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Dietary_Log SelectedLog = e.Item as Dietary_Log;
            Navigation.PushAsync(new DietaryLogEdit(SelectedLog));
        }
    }
}
