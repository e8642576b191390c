/*
 * Four fixed star colors, each parsed from hex once when the class is first used and then shared
 * by every caller.
 */
using Xamarin.Forms;

namespace TheBalancer.Controls
{  
    public class Colors
    {
        public static readonly Color StarRed = Color.FromHex("#E41E26");
        public static readonly Color StarOrange = Color.FromHex("#FF6817");
        public static readonly Color StarYellow = Color.FromHex("#FFDE17");
        public static readonly Color StarGreen = Color.FromHex("#3AB54A");
    }
}
