/*
 * Plain holder, with no table mapping, of the id and name of a recipe, an item and a recipe
 * category. Each name sits beside its id so the two travel together.
 */
namespace TheBalancer.Model
{
    public class CurrentScreenFields
    {
        public int                              RecipeID                { get; set; }
        public string                           RecipeName              { get; set; }

        public int                              ItemID                  { get; set; }
        public string                           ItemName                { get; set; }

        public int                              RecipeCategoryID        { get; set; }
        public string                           RecipeCategoryName      { get; set; }
    }
}
