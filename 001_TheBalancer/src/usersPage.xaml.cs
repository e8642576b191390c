using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TheBalancer.Controller;
using TheBalancer.Model;

namespace TheBalancer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class UsersPage : ContentPage
    {
        UserController userController = new UserController();

        public class TempUsers
        {
            public int Id { get; set; }

            public string Name { get; set; }

            public string Status { get; set; }

            public string Online { get; set; }
        }

        public UsersPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            loadUsers();
        }

        private void usersList_Refreshing(object sender, EventArgs e)
        {
            loadUsers();
        }

        private void loadUsers()
        {
            int currentUserId = App.CurrentUser.Id;
            List<User> people = userController.GetAllUsers();
            var tempPeople = new List<TempUsers>();

            foreach (var person in people)
            {
                tempPeople.Add(new TempUsers { Id = person.Id, Name = person.Name, Status = person.Id == currentUserId ? "(Logged In)" : string.Empty, Online = person.Id == currentUserId ? "True" : "False" });
            }

            usersList.ItemsSource = tempPeople;
            usersList.IsRefreshing = false;
        }

        void usersList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
#if DEBUG
            System.Diagnostics.Debug.WriteLine("ItemTapped Event fired from " + e.GetType().Name);
#endif
            
            TempUsers user = e.Item as TempUsers;
            User userClicked = userController.GetUserById(user.Id);
            
            Navigation.PushAsync(new UserInfo(userClicked));
        }

        private void AddUserButton_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new UserEdit(null));
        }
    }
}
