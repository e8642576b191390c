namespace TheBalancer
{
    using Classes;

    using TheBalancer.Interfaces;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// Initializes a new instance of the <see cref="RecipePageCell"/> class.
    /// </summary>
    /// <seealso cref="Xamarin.Forms.ViewCell" />
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecipePageCell : ViewCell
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RecipePageCell" /> class.
        /// </summary>
        public RecipePageCell()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// When overridden, this method is called when the 'BindingContext' property has changed.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Cells are reused, so the context can be null or another type while the list recycles
            // them.
            var previewRecipe = this.BindingContext as Model.Recipes;
            if (previewRecipe == null) return;
            this.RecipeName.Text = previewRecipe.Recipe_Name;
            // A User_ID of 0 marks a built-in recipe; its image is a bundled resource, not a file
            // on disk.
            if (previewRecipe.User_ID == 0)
            {
                // Bundled recipes with no image name get the default list icon.
                this.RecipeImage.Source = previewRecipe.Image_Filename1.IsNullOrEmpty()
                                              ? ImageSource.FromFile("recipe_list_icon.png")
                                              : ImageSource.FromFile(previewRecipe.Image_Filename1);
            }
            else
            {
                string folderPath = AppLogic.GetFolderPath;
                // User recipes store only the file name; the full path is built from the app
                // folder on each bind.
                string filePath = System.IO.Path.Combine(folderPath, previewRecipe.Image_Filename1);
                // A missing file, for example a photo that was deleted, falls back to the default
                // icon instead of showing a blank image.
                bool exist = DependencyService.Get<CameraInterface>().FileExist(filePath);

                this.RecipeImage.Source = exist
                                              ? ImageSource.FromFile(filePath)
                                              : ImageSource.FromFile("recipe_list_icon.png");
            }
        }
    }
}
