/*
 * A subclass of Picker with an empty constructor, adding no members of its own.
 */
using Xamarin.Forms;

namespace TheBalancer.Controls
{
    public class CustomPicker : Picker
    {
       public CustomPicker()
       {

       }
    }
}
