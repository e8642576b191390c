/*
 * Builds the root tabs: a navigation-wrapped home page, an about page and a link tab, then checks
 * for a database upgrade. Selecting the link tab returns to the first tab and opens a browser.
 */
using System;

namespace TheBalancer {
	public partial class masterPage : Xamarin.Forms.TabbedPage {
		public masterPage() {
			this.InitializeComponent();

			var homeTab = new Xamarin.Forms.NavigationPage (new homePage()) {
				BarTextColor = Xamarin.Forms.Color.White,
				BarBackgroundColor = TheBalancer.Classes.Skin.lightBlue,
				Title = "Home",
				Icon = "tabs/home.png"
			};
			Children.Add (homeTab);

			AboutPage aboutPage = new AboutPage {
				Title = "About",
				Icon = "tabs/about.png"
			};

			Xamarin.Forms.ContentPage fennolin = new Xamarin.Forms.ContentPage{ Title="Fennolin", Icon="tabs/fennolin.png"};

			Children.Add (aboutPage);
			Children.Add (fennolin);


			var updates = new TheBalancer.Controller.UpdatesController ();
			updates.UpgradeDatabaseIfNecessary ();

		}

		protected override void OnCurrentPageChanged ()
		{
			base.OnCurrentPageChanged ();

			// The link tab is found by its Title, so renaming it in the constructor stops this
			// redirect.
			if (CurrentPage.Title == "Fennolin") {
				CurrentPage = Children [0];
				Xamarin.Forms.Device.OpenUri (new Uri ("http://www.fennolin.example/"));
			} else if (CurrentPage.Title == "Home") {
				// Not awaited; returning to Home resets its stack to homePage.
				CurrentPage.Navigation.PopToRootAsync ();
			}

		}
	}
}
