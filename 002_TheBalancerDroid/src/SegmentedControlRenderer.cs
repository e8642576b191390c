/*
 * Renders the Forms SegmentedControl as a horizontal Android RadioGroup with one inflated
 * SegmentedControlButton per child option. The first and last buttons get edge backgrounds, and a
 * button whose text equals SelectedValue starts checked. When the user checks a button, its text
 * is written to SelectedValue and the whole group is rebuilt from the children, so the checked
 * state and styling follow the new value. After every build, a disabled third child is disabled
 * and greyed.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using TheBalancer.Controls;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(SegmentedControl), typeof(TheBalancer.Droid.SegmentedControlRenderer))]
namespace TheBalancer.Droid
{
    public class SegmentedControlRenderer : ViewRenderer<SegmentedControl, RadioGroup>
    {
        public SegmentedControlRenderer() { }
        protected override void OnElementChanged(ElementChangedEventArgs<SegmentedControl> e)

        {
            base.OnElementChanged(e);
            // A renderer detached from its element has nothing to show.
            if (e.NewElement == null)
                return;
            LayoutInflater layoutInflater = (LayoutInflater)this.Context.GetSystemService(Context.LayoutInflaterService);
            RadioGroup view = new RadioGroup(this.Context);
            view.Orientation = Orientation.Horizontal;
            view.CheckedChange += (object sender, RadioGroup.CheckedChangeEventArgs eventArgs) =>
            {
                var rbGroup = (RadioGroup)sender;
                // An id of -1 means no button is checked, so SelectedValue is left alone.
                if (rbGroup.CheckedRadioButtonId != -1)
                {
                    // Finds the checked view by id to read its text. Index and child lookup come
                    // back to that same view.
                    int id = rbGroup.CheckedRadioButtonId;
                    View radioButton = rbGroup.FindViewById(id);
                    int radioIndex = rbGroup.IndexOfChild(radioButton);
                    var btn = (RadioButton)rbGroup.GetChildAt(radioIndex);
                    string selection = btn.Text;

                    // Selection is tracked by text, so two options with the same text cannot be
                    // told apart.
                    e.NewElement.SelectedValue = selection;
                    // The rebuild inflates fresh buttons and sets Checked before AddView, so the
                    // new value's button shows as checked.
                    view.RemoveAllViews();

                    for (int i = 0; i < e.NewElement.Children.Count; i++)
                    {
                        var segmentedButtonOption = e.NewElement.Children[i];
                        // The layout is inflated with no parent, and its root must be a
                        // SegmentedControlButton or this cast throws.
                        var segmentedButton = (SegmentedControlButton)layoutInflater.Inflate(Resource.Layout.SegmentedControlButtonLayout, null);
                        segmentedButton.Text = segmentedButtonOption.Text;
                        if (e.NewElement.SelectedValue == segmentedButton.Text)
                            segmentedButton.Checked = true;

                        // The first button gets the earlier background and the last gets the later
                        // one. Middle buttons keep the layout's background, and a single child
                        // gets only the first.
                        if (i == 0)
                            segmentedButton.SetBackgroundResource(Resource.Drawable.segment_earlier_radio);
                        else
                        if (i == e.NewElement.Children.Count - 1)
                            segmentedButton.SetBackgroundResource(Resource.Drawable.segment_later_radio);

                        view.AddView(segmentedButton);
                    }

                    // Only the third option's IsEnabled is read, behind the Count > 2 guard. If it
                    // is disabled, its button is disabled and drawn light gray.
                    if (e.NewElement != null && e.NewElement.Children.Count > 2 && e.NewElement.Children[2] != null && !e.NewElement.Children[2].IsEnabled)
                    {
                        view.GetChildAt(2).Enabled = false;
                        (view.GetChildAt(2) as SegmentedControlButton).SetTextColor(Android.Graphics.Color.LightGray);
                    }
                }
            };
            // The initial build matches the handler's rebuild, so both render the same way.
            for (int i = 0; i < e.NewElement.Children.Count; i++)
            {
                var segmentedButtonOption = e.NewElement.Children[i];
                var segmentedButton = (SegmentedControlButton)layoutInflater.Inflate(Resource.Layout.SegmentedControlButtonLayout, null);
                segmentedButton.Text = segmentedButtonOption.Text;
                if (e.NewElement.SelectedValue == segmentedButton.Text)
                    segmentedButton.Checked = true;

                if (i == 0)
                    segmentedButton.SetBackgroundResource(Resource.Drawable.segment_earlier_radio);
                else
                if (i == e.NewElement.Children.Count - 1)
                    segmentedButton.SetBackgroundResource(Resource.Drawable.segment_later_radio);

                view.AddView(segmentedButton);
            }

            if (e.NewElement != null && e.NewElement.Children.Count > 2 && e.NewElement.Children[2] != null && !e.NewElement.Children[2].IsEnabled)
            {
                view.GetChildAt(2).Enabled = false;
                (view.GetChildAt(2) as SegmentedControlButton).SetTextColor(Android.Graphics.Color.LightGray);
            }
            // The RadioGroup becomes the native view shown for the element.
            SetNativeControl(view);
        }
        
    }

    public class SegmentedControlButton : RadioButton
    {
        /// <summary>
        /// Inflating from a layout calls this (Context, IAttributeSet) constructor, so it must
        /// stay.
        /// </summary>
        public SegmentedControlButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}
