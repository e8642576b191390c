/*
 * Gives ExtendedEditorControl editors an optional thin, rounded grey border on Android. The native
 * EditText's own background is saved once, when a control first exists, so that turning
 * HasRoundedCorner off later can put it back. Turning it on, either when the element is attached
 * or through a property change, replaces the background with a GradientDrawable.
 */
using Android.Content;
using Android.App;
using Android.Util;
using Android.Views;
using Android.Runtime;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using TheBalancer.Droid.Renderers;
using TheBalancer.Controls;
using Android.Graphics.Drawables;

[assembly: ExportRenderer(typeof(ExtendedEditorControl), typeof(CustomEditorRenderer))]
namespace TheBalancer.Droid.Renderers
{
    public class CustomEditorRenderer : EditorRenderer
    {
        Drawable originalBackground;
        /// <summary>
        /// Guards the saved background, so a border applied for an earlier element is never saved
        /// in place of the original.
        /// </summary>
        bool initial = true;
        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);
            if (Control != null && initial)
            {
                originalBackground = Control.Background; //save out the original EditText Background values
                initial = false;
            }

            // The cast relies on the renderer being exported only for ExtendedEditorControl.
            if (e.NewElement != null && ((ExtendedEditorControl)Element).HasRoundedCorner)
            {
                ApplyBorder();
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            ExtendedEditorControl element = (ExtendedEditorControl)Element;

            // Only HasRoundedCorner is handled here; every other property change goes through the
            // base renderer only.
            if (ExtendedEditorControl.HasRoundedCornerProperty.PropertyName == e.PropertyName)
            {
                if (element.HasRoundedCorner)
                {
                    ApplyBorder();
                }
                else
                {
                    Control.Background = originalBackground; //restore EditText Background
                }
            }
        }

        private void ApplyBorder()
        {
           var _GradientBackground = new GradientDrawable();
            // Radius 5 and stroke width 1 are in pixels, so the border looks finer on denser
            // screens.
            _GradientBackground.SetCornerRadius((float)5);
            _GradientBackground.SetStroke(1, Color.Gray.ToAndroid());
            Control.Background = _GradientBackground;
        }
    }
}
