/*
 * A hub page whose constructor colors the bottom section and four tile boxes from Skin. Each
 * tile's tap handler pushes a new page, and the back handler pops this one. The share handler
 * shows an action sheet and pushes the export, graph or delete page that matches the chosen label.
 */
namespace TheBalancer
{
	using Classes;
	using System;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BalancerPage : ContentPage
	{
		public BalancerPage()
		{
			this.InitializeComponent();
			// An empty title makes the back button on pages pushed from here show no text.
			NavigationPage.SetBackButtonTitle(this, string.Empty);

			this.bottomSection.BackgroundColor = Skin.navyBlue;
			this.BoxFoodIntake.BackgroundColor = Skin.lightBlue;
			this.BoxFeelToday.BackgroundColor = Skin.lightBlue;
			this.BoxLogBlood.BackgroundColor = Skin.lightBlue;
			this.BoxLogKuvan.BackgroundColor = Skin.lightBlue;
		}

		private void OnBackButton_Tapped(object sender, EventArgs e)
		{
			this.Navigation.PopAsync();
		}

		private void BoxFoodIntakeButton_Tapped(object sender, EventArgs e)
		{
			this.Navigation.PushAsync(new FoodIntakePage());
		}

		private void BoxFeelTodayButton_Tapped(object sender, EventArgs e)
		{
			this.Navigation.PushAsync(new RatingPage());
		}

		private void BoxLogBloodButton_Tapped(object sender, EventArgs e)
		{
			this.Navigation.PushAsync(new AddBloodLogPage(null));
		}

		private void BoxLogKuvanButton_Tapped(object sender, EventArgs e)
		{
			this.Navigation.PushAsync(new AddLogKuvanIntakePage(null));
		}

		private async void OnShareButton_Tapped(object sender, EventArgs e)
		{
			string actionSheetResult = await AppLogic.DisplayActionSheet("Actions", this, new[] { "Export Logs", "Graph Logs", "Delete Logs" });

			// Each case string must match an option passed above exactly. Any other result, such
			// as a dismissed sheet, matches no case and nothing is pushed.
			switch (actionSheetResult)
			{
				case "Export Logs":
					await this.Navigation.PushAsync(new ExportLogsPage());
					break;

				case "Graph Logs":
					await this.Navigation.PushAsync(new GraphLogsPage());
					break;

				case "Delete Logs":
					await this.Navigation.PushAsync(new DeleteLogsPage());
					break;
			}
		}
	}
}
