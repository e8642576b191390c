/*
 * Shows a list-style action sheet as a native Android dialog and hands the chosen text back to
 * shared code as a Task<string>. UseActionSheet completes any earlier pending task, builds a new
 * dialog through CreateDialog from an inflated layout holding a title and a list of button texts,
 * and returns the task at once. lv_ItemClick or OnCancelClick completes it later. Only one sheet
 * is tracked at a time, because tcs, dlg and strCancel are shared fields that every call rewrites.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Xamarin.Forms;
using Android.Views;
using Android.Content;
using Android.Widget;
using AlertDialog = Android.App.AlertDialog;
using TheBalancer.Interfaces;
using TheBalancer.Droid.Renderer;
using TheBalancer.Droid.Renderers;

[assembly: Dependency(typeof(ActionSheet))]
namespace TheBalancer.Droid.Renderer
{
    public class ActionSheet : IActionSheet
    {
        /// <summary>
        /// Pending answer for the latest sheet. TrySetResult is used everywhere, so a second
        /// completion, such as a click after a cancel, is ignored instead of throwing.
        /// </summary>
        private TaskCompletionSource<string> tcs;

        /// <summary>
        /// Cancel text of the latest call; OnCancelClick and a newer UseActionSheet call answer
        /// with it.
        /// </summary>
        string strCancel;
        AlertDialog dlg = null;


        public Task<string> UseActionSheet(string title, Page p, string cancel, params string[] buttons)
        {
            // A task still waiting for its answer gets the cancel text first: only a completed task
            // can be disposed.
            if (tcs != null)
            {
                tcs.TrySetResult(strCancel);
                tcs.Task.Dispose();
            }
            if (dlg != null)
                dlg = null;

            tcs = new TaskCompletionSource<string>();

            // Set before the dialog is shown, because the cancel button reads this field at click
            // time.
            strCancel = cancel;
            try
            {
                // With no PrimaryActivity no dialog is shown and the returned task completes with the
                // cancel text.
                if (MainActivity.PrimaryActivity != null)
                {
                    CreateDialog(title, cancel, buttons);

                    if (dlg != null)
                        dlg.Show();
                }
                else
                    tcs.TrySetResult(cancel);

            }
            catch (Exception ex)
            {
                // After an error the returned task completes with the cancel text as well.
                p.DisplayAlert("Error", ex.Message, "OK");
                tcs.TrySetResult(cancel);
            }
            return tcs.Task;
        }

        private void CreateDialog(string title, string cancel, params string[] buttons)
        {
            var builder = new AlertDialog.Builder(MainActivity.PrimaryActivity);

            // The layout supplies the title view and the list, and either view is skipped if it is
            // not found.
            Android.Views.View dialog = LayoutInflater.FromContext(MainActivity.PrimaryActivity).Inflate(Resource.Layout.actionsheet_listview, null);
            TextView tv = (TextView)dialog.FindViewById(Resource.Id.txtActionSheet);
            if (tv != null)
                tv.Text = title;

            Android.Widget.ListView lv = (Android.Widget.ListView)dialog.FindViewById(Resource.Id.lvActionSheet);
            if (lv != null)
            {
                // Each button text becomes one list row, and the row text is what lv_ItemClick
                // returns.
                ArrayAdapter adapter = new ArrayAdapter(Forms.Context.ApplicationContext, Resource.Layout.actionsheet_text, buttons);
                lv.Adapter = adapter;
                lv.ItemClick += lv_ItemClick;
            }
            builder.SetView(dialog);
            builder.SetNegativeButton(cancel, OnCancelClick);
            // Back presses and outside taps cannot close the dialog, so the task ends only through
            // a row, the cancel button or a later UseActionSheet call.
            builder.SetCancelable(false);
            dlg = builder.Create();
        }

        void lv_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            Android.Widget.ListView listView = sender as Android.Widget.ListView;
            if (listView != null)
            {
                // The answer is the row's text, not its position, so two rows with the same text
                // give the same answer; a row with empty text leaves the dialog open.
                string strItem = listView.GetItemAtPosition(e.Position).ToString();
                if (!string.IsNullOrEmpty(strItem))
                {
                    dlg.Dismiss();
                    tcs.TrySetResult(strItem);
                }
            }
        }
        private void OnCancelClick(object sender, DialogClickEventArgs e)
        {
            tcs.TrySetResult(strCancel);
            dlg.Dismiss();
        }

    }
}
