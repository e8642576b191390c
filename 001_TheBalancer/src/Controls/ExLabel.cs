using Xamarin.Forms;

namespace TheBalancer.Controls
{
    /// <summary>
    /// Label whose font size is set by a named size, e.g. Small on phones and Large on tablets.
    /// </summary>
    public class ExLabel : Label
    {
        NamedSize fontNamedSize;

        public NamedSize FontNamedSize
        {
            get { return fontNamedSize; }
            set
            {
                fontNamedSize = value;
                FontSize = Device.GetNamedSize(value, typeof(Label));
            }
        }
    }
}
