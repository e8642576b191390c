/*
 * Serves as the Xamarin.Forms entry point, keeping the database path, the SQLite platform and the
 * active user in static members that other code reads. The constructor stores these, resets the
 * shared recipe and meal ingredient lists, and shows a navigation page around the master page. If
 * the app was opened from a closed state, it also pushes a notification page.
 */
using SQLite.Net;
using SQLite.Net.Interop;
using System.Collections.Generic;
using System.Threading.Tasks;
using TheBalancer.Classes;
using TheBalancer.Controller;
using TheBalancer.Model;
using Xamarin.Forms;


namespace TheBalancer
{
    public partial class App : Application
    {
        public static string dbPath { get; private set; }
        public static ISQLitePlatform sqlitePlatform { get; private set; }
        private static UserController usrController = new UserController();

        public static string DefaultImageId = "default_image";
        public static string ImageIdToSave = null;

        private static int activeUserID;
        private static User _usr;


        public static User CurrentUser
        {
            // The first read loads the user by activeUserID, which stays 0 until the setter runs.
            // Later reads return the cached instance.
            get
            {
                if (_usr != null)
                    return _usr;

                _usr = usrController.Get_ActiveUser(activeUserID);

                return _usr;
            }

            set
            {
                // The user is reloaded through the controller rather than keeping the object
                // passed in. A null value throws on reading Id.
                activeUserID = value.Id;
                _usr = usrController.Get_ActiveUser(activeUserID);
            }
        }

        public static int SelectedRecipeMealUserId = 0;

        public App(string _dbPath, ISQLitePlatform _sqlitePlatform)
        {
            InitializeComponent();

            dbPath = _dbPath;
            sqlitePlatform = _sqlitePlatform;
            // These lists are assigned on a thread-pool task, so they may still be null briefly
            // after the constructor returns.
            Task.Run(async () =>
            {
                AppLogic.Current_RecipesIngredientsList = new List<Recipes_Ingredients>();
                AppLogic.Current_MealsIngredientsList = new List<Meals_Ingredients>();
            });


            MainPage = new NavigationPage(new masterPage())
            {
                BarTextColor = Color.White,
                BarBackgroundColor = Skin.lightBlue
            };

                // The notification data must hold the product id, name and image at indexes 0 to
                // 2.
                if (AppLogic.ApplicationCalledFrom == "Closed")
                {
                    string ProductId = AppLogic.NotificationDataClosed[0];
                    string ProductName = AppLogic.NotificationDataClosed[1];
                    string ProductImage = AppLogic.NotificationDataClosed[2];

                    Application.Current.MainPage.Navigation.PushAsync(new NotificationPage(ProductId, ProductName, ProductImage));
                }
        }
    }
}
