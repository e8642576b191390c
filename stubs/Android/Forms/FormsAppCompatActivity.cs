// Stand-in for Xamarin.Forms.Platform.Android.FormsAppCompatActivity: the activity that puts a Forms
// application on the device's screen and answers its alerts and action sheets there.
using System.Linq;
using AndroidDevice;
using Xamarin.Forms;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.Support.V7.App.AppCompatActivity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        Application application;

        public void LoadApplication(Application application)
        {
            this.application = application;
            FormsDialog.Subscribe();
            application.SendStart();
        }

        /// <summary>The back key goes to the Forms pages first; with nothing to go back to, the activity closes.</summary>
        public override void OnBackPressed()
        {
            if (application?.MainPage?.SendBackButtonPressed() != true) base.OnBackPressed();
        }
    }
}

namespace Xamarin.Forms.Platform.Android.AppLinks
{
    /// <summary>The app-links part of the platform; 002 names its namespace and uses nothing of it.</summary>
    static class AppLinks { }
}

namespace AndroidDevice
{
    /// <summary>A page's DisplayAlert or DisplayActionSheet, as the Android dialog the platform shows for it.</summary>
    public class FormsDialog : IShown
    {
        static bool subscribed;
        readonly string title, message;
        readonly string[] buttons;
        readonly System.Action<string> result;

        FormsDialog(string title, string message, string[] buttons, System.Action<string> result)
        {
            this.title = title; this.message = message; this.buttons = buttons.Where(b => b != null).ToArray(); this.result = result;
            Host.Show(this);
        }

        internal static void Subscribe()
        {
            if (subscribed) return;
            subscribed = true;
            MessagingCenter.Subscribe<Page, Xamarin.Forms.Internals.AlertArguments>(typeof(FormsDialog), Page.AlertSignalName, (page, a) =>
                new FormsDialog(a.Title, a.Message, new[] { a.Accept, a.Cancel }, b => a.SetResult(b != null && b == a.Accept)));
            MessagingCenter.Subscribe<Page, Xamarin.Forms.Internals.ActionSheetArguments>(typeof(FormsDialog), Page.ActionSheetSignalName, (page, a) =>
                new FormsDialog(a.Title, null, new[] { a.Destruction }.Concat(a.Buttons).Concat(new[] { a.Cancel }).ToArray(), a.SetResult));
        }

        public string Render() => "=== " + title + " ===\n" + (message == null ? "" : message + "\n") + string.Join("  ", buttons.Select(b => "( " + b + " )"));

        public bool Answer(string text)
        {
            var button = buttons.FirstOrDefault(b => string.Equals(b, text, System.StringComparison.OrdinalIgnoreCase));
            if (button == null) return false;
            Host.Dismiss(this);
            result(button);
            return true;
        }

        /// <summary>The back key closes it: an alert answers its cancel, an action sheet nothing.</summary>
        public void Cancel()
        {
            Host.Dismiss(this);
            result(null);
        }
    }
}
