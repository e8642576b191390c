/*
 * Sets the native text of every Xamarin.Forms DatePicker to size 14 once the control exists;
 * TextSize is in scaled pixels, so the system font scale still applies.
 */
using Xamarin.Forms;
using Android.App;
using Android.Content;
using Xamarin.Forms.Platform.Android;
using Android.Views;
using TheBalancer.Droid.Renderers;

[assembly: ExportRenderer(typeof(DatePicker), typeof(CustomDatePickerRenderer))]
namespace TheBalancer.Droid.Renderers
{
    public class CustomDatePickerRenderer : DatePickerRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);
            Control.TextSize = 14;
        }
    }
}
