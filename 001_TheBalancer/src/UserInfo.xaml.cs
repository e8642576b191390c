/*
 * Shows one stored user's intake figures and calorie target, and lets the viewer edit that user,
 * make them the app's current user, or delete them. The constructor and OnAppearing both look the
 * user up again by Id through UserController and pass the result to loadUser, so values changed on
 * the edit page show on return. Deleting asks for confirmation first, then removes the user and
 * their dietary logs and goes back.
 */
using System;
using System.Threading.Tasks;
using TheBalancer.Classes;
using TheBalancer.Controller;
using TheBalancer.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TheBalancer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserInfo : ContentPage
    {
        Model.User SelectedUser;
        UserController userController = new UserController();

        public UserInfo(Model.User user)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");

            SelectedUser = user;
            // Only the passed user's Id is used for display here; SelectedUser keeps the passed
            // object until OnAppearing replaces it.
            loadUser(userController.GetUserById(SelectedUser.Id));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // always get most up to date sql data
            SelectedUser = userController.GetUserById(SelectedUser.Id);
            loadUser(SelectedUser);
        }

        private void loadUser(Model.User user)
        {
            lblUsername.Text = user.Name;
            // The "0" format shows each value with no decimal places.
            lblProteinIntake.Text = user.Protein_Intake.ToString("0");
            lblPEIntake.Text = user.PE_Intake.ToString("0");
            lblKuvanIntake.Text = user.Kuvan_Intake.ToString("0");
            lblCalorieTarget.Text = user.CalorieTarget.ToString("0");

            // Delete and log-in are hidden for the user already logged in, and nothing here makes
            // them visible again.
            if (user.Id == App.CurrentUser.Id) {
                btnDelete.IsVisible = false;
                btnLogIn.IsVisible = false;
            }
        }

        private void EditUserButton_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new UserEdit(SelectedUser));
        }

        private void btnLogIn_Pressed(object sender, EventArgs e)
        {
            // Makes the shown user the app-wide current user, then returns to the previous page.
            App.CurrentUser = SelectedUser;
            Navigation.PopAsync();
        }

        private async void btnDelete_Pressed(object sender, EventArgs e)
        {
            try
            {
                string value = await AppLogic.DisplayActionSheet("Are you sure?" +
                                                                    "\nDeleting this user will delete all their " +
                                                                    "associated logs as well. This cannot be undone.",
                                                                    this, "Continue");

                // Any other result leaves the user and their logs untouched.
                if (value == "Continue")
                {
                    DietaryLogController dietaryLogController = new DietaryLogController();

                    // Delete User and their logs
                    userController.DeleteUserById(SelectedUser.Id);
                    // If either delete throws, the catch below shows the message and the page
                    // stays open.
                    dietaryLogController.DeleteLogsByUserID(SelectedUser.Id);                    

                    await Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Exception", "Unable to delete \n" + ex.Message, "OK");
            }
        }
    }
}
