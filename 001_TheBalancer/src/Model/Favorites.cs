/*
 * Plain holder, with no table mapping, that carries whole Items, Recipes and Meals objects rather
 * than their ids. It adds a group name, an integer FavoriteGroupOrder, a display name and a brand
 * name for each favorite entry.
 */
namespace TheBalancer.Model
{
    public class Favorites
    {
        public Items                            Item                        { get; set; }
        public Recipes                          Recipe                      { get; set; }
        public Meals                            Meal                        { get; set; }
        
        public int                              FavoriteGroupOrder          { get; set; }
        public string                           FavoriteGroup               { get; set; }
        public string                           FavoriteName                { get; set; }
        public string                           BrandName                   { get; set; }
    }
}
