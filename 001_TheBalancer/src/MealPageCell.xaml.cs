/*
 * Fills a list row's name label and image whenever a Meals object is bound to it, picking the
 * picture by who owns the meal and falling back to the bundled blurred image when no usable one
 * exists.
 */
namespace TheBalancer
{
    using Classes;

    using TheBalancer.Interfaces;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// The row of the meal lists, drawn like <see cref="RecipePageCell"/>.
    /// </summary>
    /// <seealso cref="Xamarin.Forms.ViewCell" />
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MealPageCell : ViewCell
    {
        public MealPageCell()
        {
            this.InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var previewMeal = this.BindingContext as Model.Meals;
            // A binding context that is null or not a Meals returns early and leaves the row's
            // name and image as they were.
            if (previewMeal == null) return;
            this.MealName.Text = previewMeal.Meal_Name;
            // A User_ID of 0 marks a built-in meal with a bundled image, as on MealDetail.
            if (previewMeal.User_ID == 0)
            {
                this.MealImage.Source = previewMeal.Meal_Image_Path.IsNullOrEmpty()
                                              ? ImageSource.FromFile("meals_top_blur.jpg")
                                              : ImageSource.FromFile(previewMeal.Meal_Image_Path);
            }
            else
            {
                // A user meal's image path is joined onto AppLogic.GetFolderPath, and when the
                // platform's camera service finds no file there the row gets the blurred
                // placeholder rather than an image that cannot load.
                string filePath = System.IO.Path.Combine(AppLogic.GetFolderPath, previewMeal.Meal_Image_Path);
                bool exist = DependencyService.Get<CameraInterface>().FileExist(filePath);

                this.MealImage.Source = exist
                                              ? ImageSource.FromFile(filePath)
                                              : ImageSource.FromFile("meals_top_blur.jpg");
            }
        }
    }
}
