/*
 * A subclass of Entry with an empty constructor, adding no members of its own.
 */
using Xamarin.Forms;

namespace TheBalancer.Controls
{
    public class CustomEntry :Entry
    {
        public CustomEntry()
        {
            
        }
    }    
}
