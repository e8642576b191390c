/*
 * Lists dietary logs, reloading all of them from the controller each time the page appears and
 * binding them to the list view; tapping a row opens a detail page for that log's date.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TheBalancer.Controller;

namespace TheBalancer
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DietaryLogs : ContentPage
	{
		DietaryLogController dietaryLogController = new DietaryLogController();
		System.Collections.Generic.List<Model.Dietary_Log> Temp_DietaryLogList;
		public DietaryLogs()
		{
			InitializeComponent();
			NavigationPage.SetBackButtonTitle(this, "");
		}
		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Reloading here rather than in the constructor refreshes the list after returning
			// from a detail page.
			bindGrid();
		}
		async void bindGrid()
		{
			Temp_DietaryLogList = await dietaryLogController.GetAllDietaryLogsAsync();
			DietaryLogsList.ItemsSource = Temp_DietaryLogList;
		}

		void DietaryLogsList_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
		{
			var dietaryLog = (e.Item as Model.Dietary_Log);
			// The detail page receives only the tapped log's date.
			Navigation.PushAsync(new DietaryLogDetail((dietaryLog.LogDate)));
		}
	}
}
