/*
 * Shows a notification page with a title, message text and the app version appended to the version
 * label. If the URL is an absolute URI that parses, tapping the URL label opens it; otherwise that
 * label is hidden. The back button pops the page from the navigation stack.
 */
using System;
using TheBalancer.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TheBalancer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationPage : ContentPage
    {        
        public NotificationPage()
        {
            InitializeComponent();
            // The version is appended to the label's existing text, so that text comes before " v"
            // and the version.
            lblAppVersion.Text += " v" + DependencyService.Get<IAppVersionAndBuild>().GetVersionNumber();
        }

        public NotificationPage(string title, string notificationText, string url)
        {
            InitializeComponent();
            lblNotificationTitle.Text = title;
            lblNotificationText.Text  = notificationText;
            lblAppVersion.Text += " v" + DependencyService.Get<IAppVersionAndBuild>().GetVersionNumber();

            // Checking first means the tap handler never builds a Uri from a string that cannot be
            // parsed.
            if (string.IsNullOrEmpty(url) || !IsValidUri(url))
            {
                lblUrl.IsVisible = false;
            }
            else
            {
                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += (s, e) => {
                                                            Device.OpenUri(new Uri(url));
                                                         };
                lblUrl.GestureRecognizers.Add(tapGestureRecognizer);
            }
        }

        private bool IsValidUri (string uri)
        {
            Uri validateduri; // Resulting object (ignored)
            // Only absolute URIs pass, so a string without a scheme hides the link.
            return Uri.TryCreate(uri, UriKind.Absolute, out validateduri); // Try to create a new Uri, return if successful
        }

        private void btnBack_Clicked(object sender, EventArgs e)
        {
            // The returned task is not awaited.
            Navigation.PopAsync();
        }
    }
}
