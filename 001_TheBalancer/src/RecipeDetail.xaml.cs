namespace TheBalancer
{
    using System.Linq;

    using TheBalancer.Classes;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// Initializes a new instance of the <see cref="RecipeDetail"/> class.
    /// </summary>
    /// <seealso cref="Xamarin.Forms.ContentPage" />
    public partial class RecipeDetail : ContentPage
    {
        /// <summary>
        /// Raises the <see cref="E:Favorite" /> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        public async void OnFavorite(object sender, System.EventArgs e)
        {
            // Is_Favorite holds the strings "true" or "false", not a bool, so the comparison must
            // match that exact lowercase text.
            if (this.SelectedRecipe.Is_Favorite == "true")
            {
                // Only removing a favourite asks for confirmation; adding one happens straight
                // away.
                string action =
                    await AppLogic.DisplayActionSheet(
                        "You are about to remove this recipe\nfrom your favorite recipes list",
                        this,
                        "Continue");
                switch (action)
                {
                    case "Continue":
                        // The flag is changed in memory before the save, so it stays changed even
                        // if the save fails.
                        this.SelectedRecipe.Is_Favorite = "false";
                        // Exception is read without awaiting, so it is only non-null if the task
                        // has already faulted by this point; a save that fails later still swaps
                        // the icon.
                        if (this.recipesController.SetRecipeAsFavoriteAsync(this.SelectedRecipe).Exception == null)
                        {
                            // The empty star shows the recipe is no longer a favourite.
                            this.starIconButton.Source = ImageSource.FromFile("fav_star_icon");
                        }

                        break;
                }
            }
            else
            {
                this.SelectedRecipe.Is_Favorite = "true";
                if (this.recipesController.SetRecipeAsFavoriteAsync(this.SelectedRecipe).Exception == null)
                {
                    this.starIconButton.Source = ImageSource.FromFile("fav_star_fill_icon");
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="E:MoreOptionsAction" /> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        public async void OnMoreOptions(object sender, System.EventArgs e)
        {
            // Any result other than "Edit" or "Delete", such as a cancel, falls through the switch
            // and does nothing.
            string action = await AppLogic.DisplayActionSheet("Actions", this, "Edit", "Delete");
            switch (action)
            {
                case "Edit":
                    // Passing null as the first argument and the recipe as the second opens the
                    // add page on this existing recipe.
                    await this.Navigation.PushAsync(new AddUserRecipe(null, this.SelectedRecipe), false);
                    break;

                case "Delete":
                    string deleteAction =
                        await
                        AppLogic.DisplayActionSheet(
                            "Are you sure?\nDeleting this recipe will remove it from all their associated meals and logs as well. This cannot be undone.",
                            this,
                            "Continue");
                    switch (deleteAction)
                    {
                        case "Continue":
                            // The delete is not awaited, so the next page can open before the
                            // recipe and its meal and log links are gone.
                            this.recipesController.DeleteRecipeByRecipeIdAsync(this.SelectedRecipe.Recipe_id);
                            // The category page is pushed on top of this one, so this detail page
                            // stays in the navigation stack.
                            await this.Navigation.PushAsync(new RecipeCategoryPage(), false);
                            break;
                    }

                    break;
            }
        }
    }
}
