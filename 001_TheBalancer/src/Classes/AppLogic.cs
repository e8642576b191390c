/*
 * Static helpers and app-wide state for pages: a cross-platform action sheet, a navigation-stack
 * trimmer and a reflection-based property copier. The static properties hold one value for the
 * whole process, so a page that sets one changes what every other page reads. DisplayActionSheet
 * uses the built-in iOS sheet or the platform IActionSheet service. PopUntilDestination removes
 * the pages between the top page and a target page. CopyData copies matching properties from one
 * object to another.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using TheBalancer.Interfaces;
using System.Reflection;

namespace TheBalancer.Classes
{
    public class AppLogic
    {
        /// <summary>
        /// Items whose Item_CatId equals this value count as formula protein equivalents in
        /// Calculations, and all other items count as dietary protein.
        /// </summary>
        public const int MetabolicFormulaProducts_ItemCategory = 14;

        public static string Current_RecipeName { get; set; }
        public static string Current_MealName { get; set; }
        public static List<Model.Recipes_Ingredients> Current_RecipesIngredientsList { get; set; }
        public static List<Model.Meals_Ingredients> Current_MealsIngredientsList { get; set; }

        public static string GetFolderPath { get; set; }

        public static string FCMToken{ get; set; }

        public static string ApplicationCalledFrom { get; set; }

        public static string[] NotificationDataClosed { get; set; }

        public static async Task<string> DisplayActionSheet(string title, Page page, params string[] buttons)
        {
            try
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    var buttonList = buttons.ToList();

                    // On iOS tablets "Cancel" is also appended as an ordinary button, so it shows
                    // in the list as well as being passed as the cancel argument.
                    if (Device.Idiom == TargetIdiom.Tablet)
                    {
                        buttonList.Add("Cancel");
                    }

                    return await page.DisplayActionSheet(title, "Cancel", null, buttonList.ToArray());
                }
                else
                {
                    // Other platforms go through the IActionSheet implementation registered with
                    // DependencyService.
                    return await DependencyService.Get<IActionSheet>().UseActionSheet(title, page, "Cancel", buttons);
                }
            }
            catch
            {
                // Any exception is reported as "Cancel", so callers treat a failure like the user
                // dismissing the sheet.
                return "Cancel";
            }
        }

        /* this code is added to fix the bugs of the return functionality, bugs occur some of the new pages 
           that are added not be the last page on the Navigation stack. this should check all the pages if any of 
           the pages that is the destination is on the Navigation Stack and pop all the pages upto that page. */

        public static void PopUntilDestination(INavigation Navigation, System.Type DestinationPage)

        {
            int index = 0;
            int count = 0;
            bool IsFound = false;

            // Presence is tested by comparing ToString with the type's full name, which is what
            // the default Object.ToString of a page returns.
            foreach (Page P in Navigation.NavigationStack.ToList())
            {
                if (P.ToString() == DestinationPage.FullName)
                {
                    IsFound = true;
                    break;
                }
            }
            if (IsFound)
            {
                // Walks down from the page just below the top and stops at the first page of the
                // destination type; index ends at the lowest page to remove and count holds how
                // many to remove. Example: [Root, A, Dest, B, C, Top] gives index 3 and count 2.
                // The root and the top page are never removed, and a destination found only at
                // index 0 is never met, so then every page between root and top goes.
                for (int i = Navigation.NavigationStack.Count - 2; i > 0; i--)
                {
                    if ((Navigation.NavigationStack[i]).GetType().Equals(DestinationPage))
                    {
                        break;
                    }
                    else
                    {
                        index = i;
                        count++;
                    }
                }
                // Removing at the same index repeatedly works because each removal shifts the next
                // page down; in the example B and then C go, which leaves [Root, A, Dest, Top].
                for (int i = 0; i < count; i++)
                {
                    Navigation.RemovePage(Navigation.NavigationStack[index]);
                }
            }
        }
        
        /// <summary>
        /// Matches on the runtime types of both objects, not on T and Z. A property is copied only
        /// when both name and type are identical, so int and int? are skipped, and a null fromobj
        /// throws at GetType.
        /// </summary>
        public static void CopyData<T, Z>(T fromobj, Z toobj)
        {
            var FromType = fromobj.GetType();
            var ToType = toobj.GetType();

            var fromprop = FromType.GetRuntimeProperties();
            var toprop = ToType.GetRuntimeProperties();

            foreach (PropertyInfo fromp in fromprop)
            {
                foreach (PropertyInfo p in toprop)
                {
                    if (fromp.Name == p.Name && fromp.PropertyType == p.PropertyType)
                    {
                        p.SetValue(toobj, fromp.GetValue(fromobj));
                        break;
                    }
                }
            }
        }
    }
}
