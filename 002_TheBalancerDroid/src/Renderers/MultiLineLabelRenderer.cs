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
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            MultiLineLabel multiLineLabel = (MultiLineLabel)Element;

            // Lines == -1 keeps the default label behaviour.
            if (Control != null && multiLineLabel.Lines != -1)
            {
                // Applied on every layout change, not once, and the handler is never removed.
                Control.LayoutChange += (object s, global::Android.Views.View.LayoutChangeEventArgs args) =>
                {
                    // Text past the last allowed line is cut with an ellipsis at the end.
                    Control.Ellipsize = TextUtils.TruncateAt.End;
                    Control.SetSingleLine(false);
                    Control.SetMaxLines(multiLineLabel.Lines);
                };
            }
        }
    }
}
