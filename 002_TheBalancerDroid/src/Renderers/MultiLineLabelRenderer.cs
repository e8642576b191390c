/*
 * Limits MultiLineLabel text to a set number of lines on Android and ends cut-off text with an
 * ellipsis. A LayoutChange handler on the native TextView reapplies the limit, and it is kept in
 * layoutChange so it can be unhooked when the renderer gets a new element.
 */
using TheBalancer.Controls;
using TheBalancer.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Graphics;
using Android.Text;
using Android.Views;

[assembly: ExportRenderer(typeof(MultiLineLabel), typeof(MultiLineLabelRenderer))]
namespace TheBalancer.Droid.Renderers
{
    public class MultiLineLabelRenderer : LabelRenderer
    {
        System.EventHandler<global::Android.Views.View.LayoutChangeEventArgs> layoutChange;

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            MultiLineLabel multiLineLabel = (MultiLineLabel)Element;

            // A renderer reused for another label drops the handler of the label before.
            if (Control != null && layoutChange != null)
                Control.LayoutChange -= layoutChange;

            // A Lines value of -1 leaves the label as the base renderer draws it. Any other value,
            // say 2, shows at most two lines with an ellipsis ending the second.
            if (Control != null && multiLineLabel.Lines != -1)
            {
                // Applied on every layout change, not once.
                layoutChange = (object s, global::Android.Views.View.LayoutChangeEventArgs args) =>
                {
                    Control.Ellipsize = TextUtils.TruncateAt.End;
                    // Multi-line mode must be on for a maximum above one line to take effect.
                    Control.SetSingleLine(false);
                    Control.SetMaxLines(multiLineLabel.Lines);
                };
                Control.LayoutChange += layoutChange;
            }
        }
    }
}
