/*
 * Converts the nutrient values of recipes and food items into the unit the user picked (gram,
 * ounce or serving), rounded to one decimal place, and computes a wellness score from daily
 * ratings. Recipe values are stored per serving and are divided by the serving size in grams to
 * get per-gram figures. Item values are returned unchanged for grams and multiplied up for ounces
 * and servings. An item's protein goes either to formula protein equivalents or to dietary
 * protein, depending on whether its category equals
 * AppLogic.MetabolicFormulaProducts_ItemCategory. The Graph helpers sort log entries by date in
 * place.
 */
using System;
using System.Collections.Generic;
using TheBalancer.Model;
namespace TheBalancer.Classes
{
    public static class Calculations
    {
        /// <summary>
        /// Decimal places kept by every getter; Math.Round on decimal uses banker's rounding, so
        /// 0.25 becomes 0.2 and 0.35 becomes 0.4.
        /// </summary>
        public static int roundTo = 1;
        /// <summary>
        /// Grams in one ounce; multiplying a per-gram value by it gives the per-ounce value.
        /// </summary>
        public static decimal ounceToGram = 28.3495m;
        /// <summary>
        /// Turns a per-serving value into a per-ounce one: val / Serving_Size_Grams gives the
        /// amount per gram, which is then multiplied by 28.3495. Example: 100 per 50 g serving is 2
        /// per gram, or 56.699 per ounce. Callers check that Serving_Size_Grams is above zero
        /// before calling.
        /// </summary>
        private static decimal ConvertToOunce(decimal val, Recipes recipe)
        {
            return ((val / recipe.Serving_Size_Grams) * ounceToGram);
        }
        /// <summary>
        /// Serving returns Phe_Per_Serving as stored. Gram and ounce need a positive serving size
        /// and otherwise return 0, which avoids dividing by zero. Example with 100 per 50 g
        /// serving: serving gives 100.0, gram gives 2.0 and ounce gives 56.7.
        /// </summary>
        public static decimal Get_RecipePhe(Recipes recipe, MeasurementUnit unit)
        {
            decimal val = 0;

            if (MeasurementUnit.serving == unit)
            {
                val = Math.Round(recipe.Phe_Per_Serving, roundTo);
            }
            if (recipe.Serving_Size_Grams > 0)
            {
                if (MeasurementUnit.gram == unit)
                {
                    val = Math.Round(recipe.Phe_Per_Serving / recipe.Serving_Size_Grams, roundTo);
                }
                if (MeasurementUnit.ounce == unit)
                {
                    val = Math.Round(ConvertToOunce(recipe.Phe_Per_Serving, recipe), roundTo);
                }

            }
            return val;
        }
        /// <summary>
        /// Same scheme as Get_RecipePhe, applied to Pro_Equivalents_Per_Serving.
        /// </summary>
        public static decimal Get_RecipeFormulaPE(Recipes recipe, MeasurementUnit unit)
        {
            decimal val = 0;
            if (MeasurementUnit.serving == unit)
            {
                val = Math.Round((decimal)recipe.Pro_Equivalents_Per_Serving, roundTo);
            }
            if (recipe.Serving_Size_Grams > 0)
            {
                if (MeasurementUnit.gram == unit)
                {
                    val = Math.Round(recipe.Pro_Equivalents_Per_Serving / recipe.Serving_Size_Grams, roundTo);
                }
                if (MeasurementUnit.ounce == unit)
                {
                    val = Math.Round(ConvertToOunce(recipe.Pro_Equivalents_Per_Serving, recipe), roundTo);
                }

            }
            return val;
        }
        /// <summary>
        /// Same scheme as Get_RecipePhe, applied to Pro_Per_Serving.
        /// </summary>
        public static decimal Get_RecipeDietaryProtein(Recipes recipe, MeasurementUnit unit)
        {
            decimal val = 0;
            if (MeasurementUnit.serving == unit)
            {
                val = Math.Round(recipe.Pro_Per_Serving,roundTo);
            }
            if (recipe.Serving_Size_Grams > 0)
            {
                if (MeasurementUnit.gram == unit)
                {
                    val = Math.Round(recipe.Pro_Per_Serving / recipe.Serving_Size_Grams, roundTo);
                }
                if (MeasurementUnit.ounce == unit)
                {
                    val = Math.Round(ConvertToOunce(recipe.Pro_Per_Serving, recipe), roundTo);
                }

            }
            return val;
        }
        /// <summary>
        /// Same scheme as Get_RecipePhe, applied to Calories_Per_Serving.
        /// </summary>
        public static decimal Get_RecipeCalories(Recipes recipe, MeasurementUnit unit)
        {
            decimal val = 0;
            if (MeasurementUnit.serving == unit)
            {
                val = Math.Round(recipe.Calories_Per_Serving, roundTo);
            }
            if (recipe.Serving_Size_Grams > 0)
            {
                if (MeasurementUnit.gram == unit)
                {
                    val = Math.Round(recipe.Calories_Per_Serving / recipe.Serving_Size_Grams, roundTo);
                }
                if (MeasurementUnit.ounce == unit)
                {
                    val = Math.Round(ConvertToOunce(recipe.Calories_Per_Serving, recipe), roundTo);
                }

            }
            return val;
        }
        /// <summary>
        /// Amount_Phe is treated as a per-gram value: gram returns it, ounce multiplies it by
        /// 28.3495 and serving multiplies it by Serving_Amount. Example with 0.5: gram gives 0.5
        /// and ounce gives 14.2; with a Serving_Amount of 30, serving gives 15.0. There is no
        /// division, so no zero guard is needed.
        /// </summary>
        public static decimal Get_ItemPhe(Items item, MeasurementUnit unit)
        {
            decimal val = 0;
            if (MeasurementUnit.gram == unit)
            {
                val = Math.Round(item.Amount_Phe, roundTo);
            }
            if (MeasurementUnit.ounce == unit)
            {
                val = Math.Round(item.Amount_Phe * ounceToGram, roundTo);
            }
            if (MeasurementUnit.serving == unit)
            {
                val = Math.Round(item.Amount_Phe * item.Serving_Amount, roundTo);
            }
            return val;
        }
        /// <summary>
        /// Same scheme as Get_ItemPhe, applied to Cal_Amount.
        /// </summary>
        public static decimal Get_ItemCalories(Items item, MeasurementUnit unit)
        {
            decimal val = 0;
            if (MeasurementUnit.gram == unit)
            {
                val = Math.Round(item.Cal_Amount, roundTo);
            }
            if (MeasurementUnit.ounce == unit)
            {
                val = Math.Round(item.Cal_Amount * ounceToGram, roundTo);
            }
            if (MeasurementUnit.serving == unit)
            {
                val = Math.Round(item.Cal_Amount * item.Serving_Amount, roundTo);
            }
            return val;
        }
        /// <summary>
        /// Counts Protein_Amount only for items in the formula category and gives 0 for all others.
        /// Get_ItemDietaryProtein uses the opposite test, so each item's protein lands in exactly
        /// one of the two totals.
        /// </summary>
        public static decimal Get_ItemFormulaPE(Items item, MeasurementUnit unit)
        {
            decimal val = 0;
            if (MeasurementUnit.gram == unit)
            {
                val = Math.Round(item.Item_CatId == AppLogic.MetabolicFormulaProducts_ItemCategory ? item.Protein_Amount : 0, roundTo);
            }
            if (MeasurementUnit.ounce == unit)
            {
                val = Math.Round(item.Item_CatId == AppLogic.MetabolicFormulaProducts_ItemCategory ? item.Protein_Amount * ounceToGram : 0, roundTo);
            }
            if (MeasurementUnit.serving == unit)
            {
                val = Math.Round(item.Item_CatId == AppLogic.MetabolicFormulaProducts_ItemCategory ? item.Protein_Amount * item.Serving_Amount : 0, roundTo);
            }
            return val;
        }
        /// <summary>
        /// Mirror of Get_ItemFormulaPE: counts the protein of items in any category other than the
        /// formula one, scaled the same way.
        /// </summary>
        public static decimal Get_ItemDietaryProtein(Items item, MeasurementUnit unit)
        {
            decimal val = 0;
            if (MeasurementUnit.gram == unit)
            {
                val = Math.Round(item.Item_CatId != AppLogic.MetabolicFormulaProducts_ItemCategory ? item.Protein_Amount : 0, roundTo);
            }
            if (MeasurementUnit.ounce == unit)
            {
                val = Math.Round(item.Item_CatId != AppLogic.MetabolicFormulaProducts_ItemCategory ? item.Protein_Amount * ounceToGram : 0, roundTo);
            }
            if (MeasurementUnit.serving == unit)
            {
                val = Math.Round(item.Item_CatId != AppLogic.MetabolicFormulaProducts_ItemCategory ? item.Protein_Amount * item.Serving_Amount : 0, roundTo);
            }
            return val;
        }
        /// <summary>
        /// Sums twelve ratings (four measures at three times of day), multiplies by 100 and divides
        /// by 48 with integer division. Twelve ratings of 4 give 100, and a sum of 30 gives 3000 /
        /// 48 = 62, with the fraction dropped.
        /// </summary>
        public static int Get_WellnessValue(Rating r)
        {
            return (r.EnergyLevel_Morning + r.EnergyLevel_Afternoon + r.EnergyLevel_Night + r.Mood_Morning + r.Mood_Afternoon + r.Mood_Night + r.Concentration_Morning + r.Concentration_Afternoon + r.Concentration_Night + r.Patience_Morning + r.Patience_Afternoon + r.Patience_Night) * 100 / (4* 12);
        }
        /// <summary>
        /// Sorts the caller's list in place and returns that same list; List.Sort is unstable, so
        /// entries with equal LogDate can change order.
        /// </summary>
        public static List<Graph> SortAscending(this List<Graph> list)
        {
            list.Sort((a, b) => DateTime.Compare(a.LogDate, b.LogDate));
            return list;
        }
        /// <summary>
        /// Sorts newest first by swapping the compare arguments. Unlike SortAscending it is not an
        /// extension method, and it also sorts in place.
        /// </summary>
        public static List<Graph> SortDescending(List<Graph> list)
        {
            list.Sort((a, b) => DateTime.Compare(b.LogDate, a.LogDate));
            return list;
        }

    }
}
