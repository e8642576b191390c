using Xamarin.Forms;

namespace TheBalancer.Controls
{
    /// <summary>
    /// One option of a SegmentedControl; its Text is the value the control reports when chosen.
    /// </summary>
    public class SegmentedControlOption : View
    {
        public string Text { get; set; }
    }
}
