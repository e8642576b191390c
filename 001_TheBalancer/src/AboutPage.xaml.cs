/*
 * Builds the about page and appends the platform's app version to its label text.
 */
using Xamarin.Forms;

using TheBalancer.Interfaces;

namespace TheBalancer
{
	public partial class AboutPage : ContentPage
	{
		public AboutPage ()
		{
			InitializeComponent ();
			// Must follow InitializeComponent, which assigns lblAppVersion from the XAML.
			lblAppVersion.Text = lblAppVersion.Text + " v" + DependencyService.Get<IAppVersionAndBuild> ().GetVersionNumber();


		}
	}
}
