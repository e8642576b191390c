/*
 * Strips the native background, margins and padding from every Xamarin.Forms Entry on Android, so
 * the text field sits flush in its layout without the platform's default field styling.
 */
using Xamarin.Forms;
using Android.App;
using Android.Content;
using Android.Widget;
using Xamarin.Forms.Platform.Android;
using AndroidAlertDialog = Android.App.AlertDialog;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Graphics;
using TheBalancer.Droid.Renderers;

[assembly: ExportRenderer(typeof(Entry), typeof(CustomEntryRenderer))]

namespace TheBalancer.Droid.Renderers
{
    public class CustomEntryRenderer : EntryRenderer
    {
        public static void Init()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // Remove padding of this entry control (really from View.cs)
            if (e.OldElement == null)
            {
                // Done only when there was no earlier element, so a renderer handed a replacement
                // element is not set up again.
                Control.Background = null;

                // The new parameters copy the control's width and height with zero margins, and
                // the same instance is given to both the renderer view and the native control.
                var layout = new MarginLayoutParams(Control.LayoutParameters);
                layout.SetMargins(0, 0, 0, 0);
                this.LayoutParameters = layout;
                Control.LayoutParameters = layout;
                Control.SetPadding(0, 0, 0, 0);
                this.SetPadding(0, 0, 0, 0);


            }
        }
    }
}
