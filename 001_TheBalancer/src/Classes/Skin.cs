/*
 * Fixed app colors exposed as static get-only properties; each read builds the Color from the same
 * constants, so callers cannot reassign them.
 */
using Xamarin.Forms;

namespace TheBalancer.Classes
{
  public class Skin
  {
        public static Color lightBlue
        {
            get
            {
                return Color.FromRgb(102, 137, 203);
            }
        }
        public static Color lightGray
        {
            get
            {
                return Color.FromRgb(245, 245, 245);
            }
        }
        public static Color navyBlue
        {
            get
            {
                return Color.FromHex("#1a2857");
            }
        }
       
    }
}
