/*
 * Colours the page's sections from shared Skin values, then routes taps to other pages through the
 * navigation stack. Back pops this page, the log button opens DietaryLogs, and each of the four
 * meal boxes opens LogFoodIntakePage with its own meal name. The push and pop calls are not
 * awaited, so each handler returns before its transition finishes.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TheBalancer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FoodIntakePage : ContentPage
    {
        public FoodIntakePage()
        {
            // Must run first: the named XAML elements coloured below do not exist until this call
            // creates them.
            InitializeComponent();

            bottomSection.BackgroundColor = Classes.Skin.navyBlue;
            BoxLogBreakfast.BackgroundColor = Classes.Skin.lightBlue;
            BoxLogLunch.BackgroundColor = Classes.Skin.lightBlue;
            BoxLogDinner.BackgroundColor = Classes.Skin.lightBlue;
            BoxLogSnack.BackgroundColor = Classes.Skin.lightBlue;
            // This setting affects the back button shown on pages pushed from here, giving it no
            // text.
            NavigationPage.SetBackButtonTitle(this, "");
        }

        void OnBackButton_Tapped(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        void OnLogButton_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new DietaryLogs());
        }

        void BoxLogBreakfast_Tapped(object sender, EventArgs e)
        {
            // The meal name string is the only difference between the four meal-box handlers.
            Navigation.PushAsync(new LogFoodIntakePage("Breakfast"));
        }

        void BoxLogLunch_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new LogFoodIntakePage("Lunch"));
        }

        void BoxLogDinner_Tapped(object sender, EventArgs e)
        {          
            Navigation.PushAsync(new LogFoodIntakePage("Dinner"));
        }

        void BoxLogSnack_Tapped(object sender, EventArgs e)
        {
           
            Navigation.PushAsync(new LogFoodIntakePage("Snack"));
        }
    }
}
