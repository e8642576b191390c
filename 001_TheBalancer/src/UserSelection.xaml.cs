using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TheBalancer.Controller;
using System.Collections.ObjectModel;
using TheBalancer.Model;

namespace TheBalancer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class UserSelection : ContentPage
    {
        UserController userController = new UserController();
        /// <summary>
        /// Page listing every stored profile; selecting an entry makes it the current user and opens
        /// the main screen.
        /// </summary>
        public UserSelection ()
		{
			InitializeComponent ();
            ShowUsers();
		}

        public async void ShowUsers()
        {
            // Runs after the constructor returns, so the list is empty until the query completes;
            // an exception here escapes the async void method without being observed by the
            // caller.
            ObservableCollection<User> users = new ObservableCollection<User>(await userController.GetAllDataAsync());
            UsrList.ItemsSource = users;
        }
        private void UsrList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            App.CurrentUser = e.SelectedItem as User;
            // Navigation only works when this page sits inside a NavigationPage.
            Navigation.PushAsync(new MainPage());
        }
    }
}
