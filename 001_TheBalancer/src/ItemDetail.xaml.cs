/*
 * Shows one product's name, brand, serving and nutrient values, and lets the user switch the unit,
 * mark or unmark it as a favorite, log it, or edit it. OnButtonPressed turns the segmented
 * control's selected text into a MeasurementUnit and writes the Calculations results for
 * SelectedItem into the four value labels. The star button flips the string Is_Favorite between
 * "true" and "false" and saves the item through itemsController, asking first only when removing.
 * DietaryLogEdit and AddUserItem receive the same SelectedItem object.
 */
using System;
using TheBalancer.Model;
using TheBalancer.Controller;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TheBalancer.Classes;

namespace TheBalancer
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class ItemDetail : ContentPage
	{
		Items SelectedItem;
		ItemsController itemsController = new ItemsController();

		public ItemDetail (Items item)
		{
			InitializeComponent ();
			NavigationPage.SetBackButtonTitle (this, "");
			SelectedItem = item;

			// Only products with User_ID above 0 offer Edit.
			MoreOptionsButton.IsVisible = item.User_ID > 0;

			lblItemName.Text = item.Item_Name;
			lblBrandName.Text = item.Brand_Name;
			lblServing.Text = String.Format ("Serving Size: {0} ({1} g)", item.Serving_Size_Desc, item.Serving_Amount);
			// The filled star shows only when Is_Favorite is exactly "true"; any other string,
			// including null, shows the empty star.
			starIconButton.Source = (item.Is_Favorite == "true") ? ImageSource.FromFile ("fav_star_fill_icon") : ImageSource.FromFile ("fav_star_icon");

			//If serving information is 0, disable serving option
			if (item.Serving_Amount == 0)
				SegControl.Children[2].IsEnabled = false;
			// Setting the unit raises ValueChanged, which fills the four value boxes.
			SegControl.SelectedValue = "Gram or mL";
		}

		public void OnButtonPressed(object sender, EventArgs e)
		{
			// "Gram or mL" maps to gram; "Ounce" and "Serving" parse by name.
			MeasurementUnit unit = (MeasurementUnit)Enum.Parse (typeof(MeasurementUnit), SegControl.SelectedValue.Equals ("Gram or mL") ? "gram" : SegControl.SelectedValue.ToLower (), true);
			lblPhe.Text = String.Format ("{0} mg", Calculations.Get_ItemPhe (SelectedItem, unit));
			lblFormulaPE.Text = String.Format ("{0} g", Calculations.Get_ItemFormulaPE (SelectedItem, unit));
			lblDietaryProtein.Text = String.Format ("{0} g", Calculations.Get_ItemDietaryProtein (SelectedItem, unit));
			lblCalories.Text = String.Format ("{0} k cal", Calculations.Get_ItemCalories (SelectedItem, unit));
		}

		void OnBackButton_Tapped(object sender, EventArgs e)
		{
			Navigation.PopAsync();
		}

		void OnLogButton_Tapped(object sender, EventArgs e)
		{
			Navigation.PushAsync(new DietaryLogEdit (SelectedItem));
		}

		private async void OnStarButton_Tapped(object sender, EventArgs e)
		{
			if (SelectedItem.Is_Favorite == "true") {

				var action = await AppLogic.DisplayActionSheet ("You are about to remove this product\nfrom your favorite products list", this, "Continue");
				// Only the "Continue" answer removes the favorite; any other answer leaves
				// Is_Favorite as "true".
				if (action == "Continue") {

					SelectedItem.Is_Favorite = "false";
					var t= itemsController.UpdateItemAsync (SelectedItem);
					if (t.Exception == null) {
						starIconButton.Source = ImageSource.FromFile ("fav_star_icon");
					}
				}

			} else {
				SelectedItem.Is_Favorite = "true";
				var t= itemsController.UpdateItemAsync (SelectedItem);
				if (t.Exception == null) {

					starIconButton.Source = ImageSource.FromFile ("fav_star_fill_icon");
				}
			}
		}

		async void MoreOptionsButton_Tapped(object sender, EventArgs e)
		{
			var Action = await AppLogic.DisplayActionSheet("Actions",this,"Edit");

			// Edit is the only action offered; any other result falls through the switch and
			// nothing happens.
			switch(Action)
			{
			case "Edit":
				// AddUserItem saves and then pushes a new ItemDetail of the reloaded product.
				await Navigation.PushAsync (new AddUserItem (null, null, SelectedItem),false);
				break;
			}
		}
	}
}
