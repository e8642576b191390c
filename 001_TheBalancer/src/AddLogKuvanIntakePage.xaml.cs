/*
 * Page for adding or editing one Kuvan intake log: a null log opens it as a new entry, otherwise
 * its fields are filled from the given log. Saving checks the typed tablet count, scales it by
 * 100, and either updates the held log or adds a new one through the controller. If the save
 * faults, the page stays open and shows an alert. A picker writes the date label, and that label
 * text is the date stored with the log. Delete is shown only when editing.
 */
using System;
using System.Globalization;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TheBalancer.Model;
using TheBalancer.Classes;
using Syncfusion.SfPicker.XForms;

using TheBalancer.Controller;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace TheBalancer
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class AddLogKuvanIntakePage : ContentPage
	{
		/// <summary>
		/// Whether this is null decides between update and add when saving, and it is the log the
		/// delete button removes.
		/// </summary>
		private Kuvan_Log SelectedKuvanLog = null;
        private KuvanLogController kuvanLogController = new KuvanLogController();
        private UserController userController = new UserController();

		public AddLogKuvanIntakePage(Kuvan_Log kuvanLog)
		{
			InitializeComponent ();
			NavigationPage.SetBackButtonTitle (this, "");

			SelectedKuvanLog = kuvanLog;
			lblCurrentUser.Text = App.CurrentUser.Name;

			if (kuvanLog == null) {
				this.Title = "New Log";
				tabletsConsumedValue.Text = "";
				lblLogDate.Text = DateTime.Now.ToString ("MM/dd/yyyy hh:mm tt");

				btnDeleteLogItem.IsVisible = false;
				btnViewLogs.IsVisible = true;
			} else {
				this.Title = "Edit Log";
				// Stored counts are in hundredths, so a stored 250 shows as 2.5.
				tabletsConsumedValue.Text = (kuvanLog.Tablets_Consumed / 100).ToString ();
				// The stored date string is parsed with the invariant culture, so a string that
				// won't parse throws here, inside the constructor.
				var createdDate = DateTime.Parse (kuvanLog.Log_For_Date, CultureInfo.InvariantCulture);
				lblLogDate.Text = createdDate.ToString("MM/dd/yyyy hh:mm tt");

				btnDeleteLogItem.IsVisible = true;
				btnViewLogs.IsVisible = false;
			}
		}

		#region control events

		async void AddUpdateKuvanLog(object sender, EventArgs e)
		{
			// The checks run in order: blank or whitespace, then not numeric, then longer than six
			// characters. The length check counts every character, including a decimal point.
			if (tabletsConsumedValue.Text == null || String.IsNullOrEmpty(tabletsConsumedValue.Text.Trim()))
			{
				await DisplayAlert ("", "Tablet consumed quantity is required", "OK");
			}
			else if (String.IsNullOrEmpty (tabletsConsumedValue.Text))
			{
				await DisplayAlert ("", "Tablet consumed quantity is required", "OK");
			}
			else if (!tabletsConsumedValue.Text.IsNumeric () && !tabletsConsumedValue.Text.IsNullOrEmpty ()) {
				await DisplayAlert ("", "Invalid tablet consumed quantity value. It must be a numeric value.", "OK");
			}
			else if (tabletsConsumedValue.Text != null && tabletsConsumedValue.Text.Length > 6) 
			{
				await DisplayAlert ("", "Invalid tablet consumed quantity value. Please enter value within 6 digits.", "OK");
			} 
			else {

				// Entered tablets are kept in hundredths, for example "1.5" becomes 150.
				decimal tablets = tabletsConsumedValue.Text.ToDecimal () * 100;

				if (SelectedKuvanLog != null) {

					//update existing
					SelectedKuvanLog.Tablets_Consumed = tablets;
					// The label's display text, in MM/dd/yyyy hh:mm tt form, is what gets saved as
					// the log date.
					SelectedKuvanLog.Log_For_Date = lblLogDate.Text;

                    // The task is waited for (WhenAny does not throw), so Exception tells whether
                    // the update failed; a failed update keeps the page and tells the user.
                    var task = kuvanLogController.UpdateKuvanLogAsync(SelectedKuvanLog);
                    await Task.WhenAny(task);
                    if (task.Exception != null)
                    {
                        await DisplayAlert("Exception", "Unable to save \n" + task.Exception.InnerException.Message, "OK");
                    }
                    else
                    {
                        await Navigation.PopAsync();
                    }					
				} else {
                    //add new
                    var task = kuvanLogController.AddKuvanLogAsync(App.CurrentUser.Id, tablets, lblLogDate.Text);
                    await Task.WhenAny(task);
                    if (task.Exception != null)
                    {
                        await DisplayAlert("Exception", "Unable to save \n" + task.Exception.InnerException.Message, "OK");
                    }
                    else
                    {
                        // A new log pushes the list page instead of popping, so this entry page
                        // stays on the navigation stack underneath it.
                        await Navigation.PushAsync(new LogKuvanIntakePage());
                    }
				}
			}
		}

		void lblLogDate_Tapped(object sender, EventArgs e)
		{
			// Tapping the date label opens the picker if it is closed and closes it if it is open.
			LogDateTime.IsOpen = !LogDateTime.IsOpen;
		}

		void LogDateTime_OkButtonClicked(Object sender, Syncfusion.SfPicker.XForms.SelectionChangedEventArgs e)
		{
			try
			{
				// The selection is read as four columns: date, hour, minute and AM/PM. Any
				// failure, such as a missing column or a date that won't parse, is swallowed and
				// leaves the label unchanged.
				string date = (LogDateTime.SelectedItem as ObservableCollection<Object>)[0].ToString();
				string hour = (LogDateTime.SelectedItem as ObservableCollection<Object>)[1].ToString();
				string minute = (LogDateTime.SelectedItem as ObservableCollection<Object>)[2].ToString();
				string am_pm = (LogDateTime.SelectedItem as ObservableCollection<Object>)[3].ToString();

				// "Today" becomes the current date. Other date entries are parsed with the current
				// culture and reformatted as MM/dd/yyyy.
				if (date.Equals ("Today")) {
					date = DateTime.Now.ToString ("MM/dd/yyyy");
				} else {
					date = DateTime.Parse (date).ToString("MM/dd/yyyy");
				}

				lblLogDate.Text = date + " " + hour + ":" + minute + " " + am_pm;
			}
			catch (Exception)
			{
			}
		}

		void LogDateTime_Closed(Object sender, EventArgs e)
		{
			// Closing resets the picker to an empty date, hour 0, minute 0 and an empty AM/PM, so
			// it does not reopen on the last choice.
			LogDateTime.SetSelectedItems ("", 0, 0, "");
		}

		async void OnDeleteLogItemButton_Clicked(object sender, EventArgs e)
		{
			string response = await TheBalancer.Classes.AppLogic.DisplayActionSheet("Are you sure?\nYou are about to remove this log item.\nThis cannot be undone.", this, "Continue");

			// Only "Continue" deletes; any other response leaves the log as it is.
			switch (response)
			{
				case "Continue":
                    var task = kuvanLogController.DeleteKuvanLogAsync(SelectedKuvanLog);
                    await Task.WhenAny(task);
                    if (task.Exception != null)
                    {
                        await DisplayAlert("Exception", "Unable to delete \n" + task.Exception.InnerException.Message, "OK");
                    }
                    else
                    {
                        await Navigation.PopAsync();
                    }					
					break;
			}
		}


		async void OnViewLogsButton_Clicked(object sender, EventArgs e)
		{
			
			// Opens the log list page on top of this one.
			await Navigation.PushAsync (new LogKuvanIntakePage ());
		}

		#endregion
    }
}
