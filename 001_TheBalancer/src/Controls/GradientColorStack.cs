/*
 * A StackLayout subclass that only stores StartColor and EndColor; nothing in it draws with them.
 */
using Xamarin.Forms;

namespace TheBalancer.Controls
{
	public class GradientColorStack : StackLayout
	{
		public Color StartColor { get; set; }

		public Color EndColor { get; set; }
		
		public GradientColorStack()
		{
			
		}
	}
}
