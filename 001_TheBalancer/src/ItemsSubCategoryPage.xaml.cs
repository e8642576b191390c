using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TheBalancer
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ItemsSubCategoryPage : ContentPage
	{
	}
}
