/*
 * Builds the user list page: on construction it loads users from the shared UserController and, if
 * there is more than one, asks which user becomes App.CurrentUser. Pull-to-refresh and the Get
 * button both reload the users into peopleList.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using TheBalancer.Controller;
using TheBalancer.Interfaces;
using TheBalancer.Model;
using Xamarin.Forms;

namespace TheBalancer
{
	public partial class MainPage : ContentPage
	{
		UserController userController = new UserController ();

		public MainPage()
		{
			InitializeComponent ();
			LoadUserSelection ();
		}

        async void LoadUserSelection()
        {	
            // The constructor does not wait for this load, so the prompt appears after
            // construction. With zero or one user, no prompt is shown.
            var result = await userController.GetAllDataAsync();
			if (result.Count > 1)
            {
				string action = null;
				// The sheet is shown again whenever it closes without a button being tapped, since
				// that returns null.
				while (action == null)
					action = await DisplayActionSheet("Select User:",  Device.RuntimePlatform == "iOS" ? "Cancel" : null, null, result.Select(o => o.Name).ToArray());
				// The chosen user becomes the current one (the first of that name); Cancel keeps
				// the current user.
				App.CurrentUser = result.FirstOrDefault(o => o.Name == action) ?? App.CurrentUser;
			}
		}

		// Event for Refresh Pulldown
		async void lst_Refreshing(object sender, EventArgs e)
		{
			peopleList.ItemsSource = await userController.GetAllDataAsync ();
			// Stops the pull-to-refresh spinner once the new data is bound.
			peopleList.IsRefreshing = false;
		}

		async public void OnNewButtonClicked (object sender, EventArgs args)
		{
			statusMessage.Text = "";
			// Shows the controller's last recorded status. This handler makes no controller call
			// itself.
			statusMessage.Text = userController.StatusMessage;
		}

		async public void OnGetButtonClicked (object sender, EventArgs args)
		{
			statusMessage.Text = "";
            var result = await userController.GetAllDataAsync ();
            peopleList.ItemsSource = new ObservableCollection<User>(result);
		}
	}
}
