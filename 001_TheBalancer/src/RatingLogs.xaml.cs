/*
 * Lists every rating log entry and opens a tapped one by its Id on a rating page. The list is
 * reloaded from the controller each time the page appears.
 */
using System.Collections.Generic;
using TheBalancer.Controller;
using TheBalancer.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TheBalancer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RatingLogs : ContentPage
    {
        RatingController ratingController = new RatingController();

        public RatingLogs()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            bindGrid();
        }

        /// <summary>
        /// Async void, so OnAppearing returns before the list is filled; the items appear once the
        /// controller's task completes.
        /// </summary>
        async void bindGrid()
        {
            RatingLogsList.ItemsSource = await ratingController.GetAllLogsAsync();
        }

        void RatingLogsList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Tapped items are the Rating objects that bindGrid loaded from the controller.
            var item = e.Item as Rating;
            Navigation.PushAsync(new RatingPage(item.Id));
        }
    }
}
