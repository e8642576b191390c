using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TheBalancer.Classes;
namespace TheBalancer
{
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class UserEdit : ContentPage
{
private TheBalancer.Model.User selectedUser;

bool IsEditing { get; set; }
TheBalancer.Controller.UserController userController = new TheBalancer.Controller.UserController();
public UserEdit (TheBalancer.Model.User user)
{
InitializeComponent ();
NavigationPage.SetBackButtonTitle(this, "");

if (user == null) 
{
    IsEditing = false;
    Title = "Add New User";
}
else
{
    IsEditing = true;
    this.selectedUser = user;
    loadUser(user);


}

}

void loadUser(TheBalancer.Model.User user)
{
	txtUsername.Text = user.Name;
	txtProteinIntake.Text = user.Protein_Intake.ToString("0");
	txtPEIntake.Text = user.PE_Intake.ToString("0");
	txtKuvanIntake.Text = user.Kuvan_Intake.ToString("0");
	txtCalorieTarget.Text = user.CalorieTarget.ToString("0");
}

#region button events

void SaveUserButton_Clicked(object sender, EventArgs e)
{
	if(!txtProteinIntake.Text.IsNumeric() && !txtProteinIntake.Text.IsNullOrEmpty()) {
		DisplayAlert("", "Invalid prescribed dietary protein value. It must be a numeric value.", "OK");
		return;
	}

	if(txtProteinIntake.Text != null && txtProteinIntake.Text.Trim().Length > 6)
	{
		DisplayAlert("", "Invalid prescribed dietary protein value. Please enter value within 6 digits.", "OK");
		return;
	}

	if(!txtPEIntake.Text.IsNumeric() && !txtPEIntake.Text.IsNullOrEmpty()) {
		DisplayAlert("", "Invalid prescribed P.E. value. It must be a numeric value.", "OK");
		return;
	}

	if(txtPEIntake.Text != null && txtPEIntake.Text.Trim().Length > 6)
	{
		DisplayAlert("", "Invalid prescribed P.E. value. Please enter value within 6 digits.", "OK");
		return;
	}

	if(!txtKuvanIntake.Text.IsNumeric() && !txtKuvanIntake.Text.IsNullOrEmpty()) {
		DisplayAlert("", "Invalid prescribed kuvan value. It must be a numeric value.", "OK");
		return;
	}

	if(txtKuvanIntake.Text != null && txtKuvanIntake.Text.Trim().Length > 6)
	{
		DisplayAlert("", "Invalid prescribed kuvan value. Please enter value within 6 digits.", "OK");
		return;
	}

	if(!txtCalorieTarget.Text.IsNumeric() && !txtCalorieTarget.Text.IsNullOrEmpty()) {
		DisplayAlert("", "Invalid daily calorie target value. It must be a numeric value.", "OK");
		return;
	}

	if(txtCalorieTarget.Text != null && txtCalorieTarget.Text.Trim().Length > 6)
	{
		DisplayAlert("", "Invalid daily calorie target value. Please enter value within 6 digits.", "OK");
		return;
	}

	if(txtUsername.Text != null && string.IsNullOrEmpty(txtUsername.Text.Trim())) {
		DisplayAlert("", "User name is required.", "OK");
		return;
	}

	if(string.IsNullOrEmpty(txtUsername.Text)) {
		DisplayAlert("", "User name is required.", "OK");
		return;
	}

	if(txtUsername.Text != null && txtUsername.Text.Length >= 20)
	{
		DisplayAlert("", "Invalid user name. Please enter value within 20 characters.", "OK");
		return;
	}

	string selectedUserName = selectedUser != null ? selectedUser.Name : string.Empty;
	bool isUsernameExists = userController.IsUsernameExists(txtUsername.Text.Trim());

	if((isUsernameExists && selectedUserName != txtUsername.Text.Trim() && IsEditing) ||
	  (!IsEditing & isUsernameExists)) {
		DisplayAlert("", "A user with this name exists. Please choose a new name.", "OK");
		return;
	}

	var user = new TheBalancer.Model.User {
	   Name = txtUsername.Text.Trim(),
	   Protein_Intake = txtProteinIntake.Text.IsNullOrEmpty() ? 0 :  Convert.ToDecimal(txtProteinIntake.Text.Trim()),
	   PE_Intake = txtPEIntake.Text.IsNullOrEmpty() ? 0 : Convert.ToDecimal(txtPEIntake.Text.Trim()),
	   Kuvan_Intake = txtKuvanIntake.Text.IsNullOrEmpty() ? 0 :  Convert.ToDecimal(txtKuvanIntake.Text.Trim()),
	   CalorieTarget = txtCalorieTarget.Text.IsNullOrEmpty() ? 0 : Convert.ToDecimal(txtCalorieTarget.Text.Trim())
	};

	if (IsEditing)
	{
		user.Id = selectedUser.Id;
		userController.UpdateUser(user);

		if (user.Id == App.CurrentUser.Id) {
			App.CurrentUser = user;
		}
	}
	else 
	{
		userController.AddNewUserAsync(user);
	}
	Navigation.PopAsync();
}

#endregion
}
}
