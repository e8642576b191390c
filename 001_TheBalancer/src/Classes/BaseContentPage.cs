/*
 * Content page that lets other code run its appearing and disappearing handlers directly.
 */
using Xamarin.Forms;

namespace TheBalancer.Classes
{	
	public class BaseContentPage : ContentPage
	{
        								
        public void SendAppearing() { OnAppearing(); }

        public void SendDisappearing() { OnDisappearing(); }
	}
}
