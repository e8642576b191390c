/*
 * Shows a list of Kuvan log entries and opens a detail page for the one the user taps. The list is
 * reloaded from the controller each time the page appears, so coming back from the detail page
 * refreshes it.
 */
using System;
using System.Collections.Generic;
using TheBalancer.Controller;
using TheBalancer.Model;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TheBalancer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogKuvanIntakePage : ContentPage
    {
        KuvanLogController kuvanLogController = new KuvanLogController();

        public LogKuvanIntakePage()
        {
            InitializeComponent();
          
            // Pages pushed from here show an empty back-button title instead of this page's title.
            NavigationPage.SetBackButtonTitle(this, "");

            
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // bindGrid is async void, so this call returns before the list is filled.
            bindGrid();
        }
        async void bindGrid()
        {
            KuvanLogList.ItemsSource = await kuvanLogController.GetAllKuvanLogAsync();
        }

        void KuvanLogList_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            var KuvanLog = e.Item as Kuvan_Log;
            
            // The tapped entry is handed to the detail page's constructor.
            this.Navigation.PushAsync(new LogKuvanIntakeDetailPage(KuvanLog));
        }
    }
}
