/*
 * Makes sure the app has a current user and offers navigation to the other sections. When built,
 * it loads the stored users: a single user is picked automatically, several prompt a choice by
 * name, and none creates a default user. Each tap handler pushes a new page onto the navigation
 * stack.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TheBalancer.Controller;
using System.Linq;
using TheBalancer.Model;

namespace TheBalancer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class homePage : ContentPage {
        UserController userController = new UserController();
        public homePage()
        {
            InitializeComponent();
            // Async void call, so the constructor returns before a user is chosen and
            // App.CurrentUser may still be null just after the page is built.
            LoadUserSelection();
            NavigationPage.SetBackButtonTitle(this, "");
        }

        private async void LoadUserSelection()
        {
            // Skipped when a user is already set, so rebuilding the page keeps the earlier choice.
            if (App.CurrentUser == null)
            {
                List<User> myList = await userController.GetAllDataAsync();
                if (myList.Count == 1)
                {
                    App.CurrentUser = myList.ElementAt(0);
                }
                else if (myList.Count > 1)
                {
                    string choice = null;
                    // The sheet is shown again until a name is picked; a Cancel button appears
                    // only on iOS tablets, and choosing it just shows the sheet again.
                    while (choice == null || choice == "Cancel")
                    {
                        choice = await DisplayActionSheet("Select User:",
                        Device.RuntimePlatform == Device.iOS && Device.Idiom == TargetIdiom.Tablet ? "Cancel" : null, null,
                        myList.Select(o => o.Name).ToArray());
                    }
                    // If names repeat, the first stored user with that name is taken.
                    App.CurrentUser = myList.FirstOrDefault(x => x.Name == choice);
                }
                else if (myList.Count == 0)
                {
                    User user = new User { Name = "Fennolin User", Protein_Intake = 0, PE_Intake = 0, Kuvan_Intake = 0, CalorieTarget = 0 };
                    userController.AddNewUserAsync(user);
                    myList = userController.GetAllUsers();
                    App.CurrentUser = myList.ElementAt(0);
                }
                myList = null;
            }
        }
        
        /// <summary>
        /// Each tap builds a new page instance rather than reusing one.
        /// </summary>
        void OnRecipes_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new RecipeCategoryPage());
        }

        void OnMeals_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new MealsCategoryPage());
        }

        void OnBalancer_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new BalancerPage());
        }

        void OnProducts_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new ItemsCategoryPage());
        }

        void OnFavorites_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new FavoritesPage());
        }

        void OnUsers_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new UsersPage());
        }
    }
}
