/*
 * Lets the current user create a food product or edit an existing one, entering its name,
 * category, sub-category, optional brand, serving description and phe, protein, calorie and
 * serving amounts. The constructor fills the category and brand pickers from ItemsController,
 * preselects any category, sub-category or item passed in, and for an edit copies the item's
 * stored values into the fields. Picking a category reloads the sub-category picker, and picking
 * "Add New Brand..." pushes a small name-entry page whose result joins the brand picker. Saving
 * validates the fields, turns picker names back into ids, converts amounts by the chosen unit,
 * stores the item and navigates according to the constructor arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TheBalancer.Model;
using TheBalancer.Controller;
using TheBalancer.Classes;

namespace TheBalancer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddUserItem : ContentPage
    {
        /// <summary>
        /// Does the item, category and brand lookups and the save; the brand controller below is
        /// used only to add a brand that no lookup finds.
        /// </summary>
        private ItemsController itemcontroller;
        private ItemsBrandController itembrandcontroller;
        /// <summary>
        /// The category and sub-category the page was opened from; they choose the page shown after
        /// saving.
        /// </summary>
        Item_Categories ItemCategory;
        Item_SubCategories ItemSubCategorty;
        /// <summary>
        /// The product being edited, or null when adding; its Item_Id is reused on save.
        /// </summary>
        Items Item;
        /// <summary>
        /// Categories loaded for the picker, kept so a selected name can be mapped back to its
        /// Cat_Id.
        /// </summary>
        List<Item_Categories> Temp_ItemCateogries;

        public AddUserItem(Item_Categories item_Categories = null, Item_SubCategories Item_Sub_Categories = null, Items EditItem = null)
        {
            itemcontroller = new ItemsController();
            itembrandcontroller = new ItemsBrandController();
            Temp_ItemCateogries = new List<Item_Categories>();
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");

            ItemCategory = item_Categories;
            ItemSubCategorty = Item_Sub_Categories;
            Item = EditItem;

            BindPickerLists();
            BindBrandPickerLists();
            // Defaults the unit to grams; an edited item's stored amounts are shown under this
            // unit, so resaving unchanged keeps them as they are.
            SegControl.SelectedValue = "Gram or mL";
            if (ItemCategory != null)
            {
                pkrItemCategory.SelectedItem = ItemCategory.Cat_Name;
            }
            if (ItemSubCategorty != null)
            {
                pkrItemSubCategory.SelectedItem = ItemSubCategorty.Sub_Cat_Name;
            }
            if (EditItem != null)
            {
                Title = "Edit Product";
                bindDetails();
            }
        }

        /// <summary>
        /// The pickers hold names, so each stored id is turned into a name first. The category is
        /// set before the sub-category so its change handler has already loaded that category's
        /// sub-categories. A Brand_Id of 0 or less leaves the brand picker unselected.
        /// </summary>
        private void bindDetails()
        {
            txtItemName.Text = Item.Item_Name;
            string itemCatName = itemcontroller.GetItemCategoryName(Item.Item_CatId);
            pkrItemCategory.SelectedItem = itemCatName;
            string itemSubCatName = itemcontroller.GetItemSubCategoryName(Item.Item_CatId, Item.Item_Sub_CatId);
            pkrItemSubCategory.SelectedItem = itemSubCatName;
            if(Item.Brand_Id > 0)
            {
                string brandname = itemcontroller.GetItemBrandName(Item.Brand_Id);
                pkrItemBrand.SelectedItem = brandname;
            }
            txtServingSizeDesc.Text = Item.Serving_Size_Desc;
            txtpheAmount.Text = Item.Amount_Phe.ToString();
            txtProteinAmount.Text = Item.Protein_Amount.ToString();
            txtCaloriesAmount.Text = Item.Cal_Amount.ToString();
            txtServingAmount.Text = Item.Serving_Amount.ToString();
        }

        /// <summary>
        /// Rebuilds the brand list from scratch: two fixed entries, whose exact text
        /// pkrItemBrand_Unfocused matches, then every stored brand name. It waits on the task's
        /// Result before adding names.
        /// </summary>
        private void BindBrandPickerLists()
        {
            var itemBrands = itemcontroller.GetItemsBrandsAsync();
            pkrItemBrand.Items.Clear();
            pkrItemBrand.Items.Add("None");
            pkrItemBrand.Items.Add("Add New Brand...");
            foreach (Item_Brands item in itemBrands.Result)
            {
                pkrItemBrand.Items.Add(item.Brand_Name);
            }
        }

        /// <summary>
        /// Appends without clearing, and is only called once, from the constructor.
        /// </summary>
        private void BindPickerLists()
        {
            Temp_ItemCateogries = itemcontroller.GetItemsCategoriesAsync().Result;
            foreach (Item_Categories item in Temp_ItemCateogries)
            {
                pkrItemCategory.Items.Add(item.Cat_Name);
            }
        }

        /// <summary>
        /// Maps the chosen name to the first cached category with that name. The sub-category
        /// selection and list are cleared before refilling, so a sub-category from the previous
        /// category cannot stay selected. If no category matches, the sub-category list is left
        /// untouched.
        /// </summary>
        private void pkrItemCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (pkrItemCategory.SelectedItem != null)
            {
                Item_Categories itemCat = Temp_ItemCateogries.FirstOrDefault(o => o.Cat_Name == pkrItemCategory.SelectedItem.ToString());
                if(itemCat != null)
                {
                    var itemSubCategries = itemcontroller.GetItemsSubCategoriesAsync(itemCat.Cat_Id);
                    pkrItemSubCategory.SelectedItem = null;
                    pkrItemSubCategory.Items.Clear();
                    foreach (Item_SubCategories item in itemSubCategries.Result)
                    {
                        pkrItemSubCategory.Items.Add(item.Sub_Cat_Name);
                    }
                }                
            }
        }

        /// <summary>
        /// The checks run in order and the first one that fails shows its alert and returns, so
        /// nothing is stored. Each amount must be non-empty and pass IsNumeric before it is
        /// converted below.
        /// </summary>
        private void OnSaveButton_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (txtItemName.Text.IsNullOrEmpty())
                {
                    DisplayAlert("", "Product name is required", "OK");
                    return;
                }
                if (pkrItemCategory.SelectedItem == null)
                {
                    DisplayAlert("", "Please select a category", "OK");
                    return;
                }
                if (pkrItemSubCategory.SelectedItem == null)
                {
                    DisplayAlert("", "Please select a sub category", "OK");
                    return;
                }
                if (txtpheAmount.Text.IsNullOrEmpty() || !txtpheAmount.Text.IsNumeric())
                {
                    DisplayAlert("", "mg phe amount is required", "OK");
                    return;
                }
                if (txtProteinAmount.Text.IsNullOrEmpty() || !txtProteinAmount.Text.IsNumeric())
                {
                    DisplayAlert("", "g protein amount is required", "OK");
                    return;
                }
                if (txtCaloriesAmount.Text.IsNullOrEmpty() || !txtCaloriesAmount.Text.IsNumeric())
                {
                    DisplayAlert("", "calories amount is required", "OK");
                    return;
                }
                if (txtServingAmount.Text.IsNullOrEmpty() || !txtServingAmount.Text.IsNumeric())
                {
                    DisplayAlert("", "g/serving amount is required", "OK");
                    return;
                }
                string itemName = txtItemName.Text.Trim();
                int itemCatId = 0;
                int itemSubCatId = 0;
                int itemBrandId = 0;
                string servingDesc = string.Empty;
                // Names are resolved back to ids; an unmatched name leaves the id at 0. The
                // sub-category lookup uses the category id, so a name shared by two categories
                // resolves to the one under this category.
                var itemCat = itemcontroller.GetItemCategoryByName(pkrItemCategory.SelectedItem.ToString());
                if (itemCat != null)
                {
                    itemCatId = itemCat.Cat_Id;
                }
                var itemSubCat = itemcontroller.GetItemSubCategoryByName(pkrItemSubCategory.SelectedItem.ToString(), itemCatId);
                if (itemSubCat != null)
                {
                    itemSubCatId = itemSubCat.Sub_Cat_Id;
                }
                // With no brand selected the item is stored with Brand_Id 0, which bindDetails
                // treats as no brand.
                if(pkrItemBrand.SelectedItem != null)
                {
                    // Curly apostrophes become straight ones before the name lookup, the same form
                    // pkrItemBrand_Unfocused gives a typed brand name.
                    if (pkrItemBrand.SelectedItem.ToString().Contains("’"))
                    {
                        pkrItemBrand.SelectedItem = pkrItemBrand.SelectedItem.ToString().Replace("’", "'");
                    }
                    var itemBrand = itemcontroller.GetItemBrandByName(pkrItemBrand.SelectedItem.ToString());
                    if (itemBrand != null)
                    {
                        itemBrandId = itemBrand.Brand_Id;
                    }
                    else
                    {
                        string item = pkrItemBrand.SelectedItem.ToString();

                        if (item.Contains("’"))
                        {
                            item = item.Replace("’", "'");
                        }

                        // A name not found, such as one typed through InputBox, is created as a
                        // new brand with Brand_Id 0, and the id is then read back from this same
                        // object.
                        Item_Brands brand = new Item_Brands() { Brand_Id = 0, Brand_Name = item };
                        itembrandcontroller.AddNewBrandAsync(brand);
                        itemBrandId = brand.Brand_Id;
                    }
                }
                servingDesc = txtServingSizeDesc.Text.IsNullOrEmpty() ? string.Empty : txtServingSizeDesc.Text.Trim();

                decimal phe = 0;
                decimal protein = 0;
                decimal cal = 0;
                decimal servingAmount = 0;

                // A zero serving amount with "Serving" chosen forces the gram unit, so the
                // per-serving branch below never divides by zero.
                if (txtServingAmount.Text.ToDecimal() == 0 && SegControl.SelectedValue.Equals("Serving"))
                {
                    SegControl.SelectedValue = "Gram or mL";
                }
                // Maps the segment text to a MeasurementUnit name: "Gram or mL" becomes "gram" and
                // any other value is lowercased, so "Serving" becomes "serving"; parsing ignores
                // case.
                MeasurementUnit measurementUnit = (MeasurementUnit)Enum.Parse(typeof(MeasurementUnit), SegControl.SelectedValue.Equals("Gram or mL") ? "gram" : SegControl.SelectedValue.ToLower(), true);

                // Gram entries are stored exactly as typed.
                if (measurementUnit == MeasurementUnit.gram)
                {
                    phe = txtpheAmount.Text.ToDecimal();
                    protein = txtProteinAmount.Text.ToDecimal();
                    cal = txtCaloriesAmount.Text.ToDecimal();
                    servingAmount = txtServingAmount.Text.ToDecimal();
                }
                else if (measurementUnit == MeasurementUnit.ounce)
                {
                    // Per-ounce entries are divided by Calculations.ounceToGram, unrounded, so values
                    // are stored in the same per-gram form as the gram branch; the serving amount,
                    // ounces into grams, is multiplied and rounded to Calculations.roundTo places.
                    phe = txtpheAmount.Text.ToDecimal() / Calculations.ounceToGram;
                    protein = txtProteinAmount.Text.ToDecimal() / Calculations.ounceToGram;
                    cal = txtCaloriesAmount.Text.ToDecimal() / Calculations.ounceToGram;
                    servingAmount = Math.Round((txtServingAmount.Text.ToDecimal() * Calculations.ounceToGram), Calculations.roundTo);
                }
                else if (measurementUnit == MeasurementUnit.serving)
                {
                    // Each amount is divided by the serving amount; for example 50 mg phe with a
                    // serving amount of 25 stores 2, while the serving amount itself stays 25.
                    phe = txtpheAmount.Text.ToDecimal() / txtServingAmount.Text.ToDecimal();
                    protein = txtProteinAmount.Text.ToDecimal() / txtServingAmount.Text.ToDecimal();
                    cal = txtCaloriesAmount.Text.ToDecimal() / txtServingAmount.Text.ToDecimal();
                    servingAmount = txtServingAmount.Text.ToDecimal();
                }
                // Item_Id 0 marks a new product and an existing id marks an edit, both saved
                // through AddNewItemsAsync. Every saved product is tied to the current user and
                // marked as a favorite.
                var addItem = new Items()
                {
                    Item_Id = Item != null ? Item.Item_Id : 0,
                    Item_Name = itemName,
                    Item_CatId = itemCatId,
                    Item_Sub_CatId = itemSubCatId,
                    Brand_Id = itemBrandId,
                    Serving_Size_Desc = servingDesc,
                    Amount_Phe = phe,
                    Protein_Amount = protein,
                    Cal_Amount = cal,
                    Serving_Amount = servingAmount,
                    User_ID = App.CurrentUser.Id,
                    Is_Favorite = "true"
                };
                itemcontroller.AddNewItemsAsync(addItem);
                // The first matching case wins: both context values go to the item list, a
                // category alone goes to its sub-categories, a new product with no context goes to
                // the category list, and an edit goes to the item's detail.
                if (ItemCategory != null && ItemSubCategorty != null)
                {
                    Navigation.PushAsync(new ItemsPage(ItemCategory, ItemSubCategorty, false));
                }
                else if (ItemCategory != null)
                {
                    Navigation.PushAsync(new ItemsSubCategoryPage(ItemCategory, false));
                }
                else if (Item == null)
                {
                    Navigation.PushAsync(new ItemsCategoryPage());
                }
                else
                {
                    // Re-reads the item so the detail page shows the stored, converted values
                    // rather than the ones typed.
                    Item = itemcontroller.GetItemByItemId(Item.Item_Id);
                    Navigation.PushAsync(new ItemDetail(Item));
                }
            }
            catch (Exception ex)
            {
                // Any exception in the save path is shown in an alert instead of leaving the event
                // handler.
                DisplayAlert("Exception", "Unable to save \n" + ex.Message, "OK");
            }
        }

        /// <summary>
        /// Builds a name-entry page in code, pushes it and returns a task that one of its buttons
        /// completes: Save with the entry text, which may be empty, or Cancel with null.
        /// pkrItemBrand_Unfocused awaits this task.
        /// </summary>
        public Task<string> InputBox(INavigation navigation)
        {
            var tcs = new TaskCompletionSource<string>();

            var lblTitle = new Label { Text = "Name" };
            var txtInput = new Entry { HeightRequest = 40, Text = "" };
            var btnOk = new Button
            {
                Text = "Save",
                WidthRequest = 100,
                BackgroundColor = Skin.navyBlue,
                TextColor = Color.White
            };
            btnOk.Clicked += (s, e) =>
            {
                // close page
                string result = txtInput.Text;
                // The page is popped before the result is set, so the awaiting caller resumes with
                // this page already being closed.
                navigation.PopAsync();
                // pass result
                tcs.SetResult(result);
            };
            var btnCancel = new Button
            {
                Text = "Cancel",
                WidthRequest = 100,
                BackgroundColor = Skin.navyBlue,
                TextColor = Color.White
            };
            btnCancel.Clicked += (s, e) =>
            {
                // close page
                navigation.PopAsync();
                // pass empty result
                tcs.SetResult(null);

                // Cancel then refocuses the brand picker and calls its unfocus handler directly,
                // which acts on whatever the picker currently has selected.
                pkrItemBrand.Focus();
                pkrItemBrand_Unfocused(pkrItemBrand, new FocusEventArgs(pkrItemBrand, true));


            };
            var slButtons = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { btnOk, btnCancel } };

            // create and show page
            var stack = new StackLayout
            {
                Padding = new Thickness(0, 40, 0, 0),
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = { lblTitle, txtInput, slButtons }
            };

            var brandPop = new ContentPage();
            brandPop.Content = stack;
            brandPop.Title = "Add Brand";

            // Hides the back button so the page is closed through its own buttons, each of which
            // completes the task.
            NavigationPage.SetHasBackButton(brandPop, false);

            navigation.PushAsync(brandPop);
            txtInput.Focus();

            return tcs.Task;
        }

        /// <summary>
        /// "None" clears the selection, so saving stores Brand_Id 0. "Add New Brand..." waits for a
        /// typed name; a non-empty name is normalized, the list is rebuilt, which drops any earlier
        /// unsaved typed name, and the name is appended and selected. It becomes a stored brand
        /// only on save, when the lookup by name fails. An empty or cancelled name clears the
        /// selection.
        /// </summary>
        private async void pkrItemBrand_Unfocused(object sender, FocusEventArgs e)
        {
            if (pkrItemBrand.SelectedItem != null)
            {
                if (pkrItemBrand.SelectedItem.ToString() == "None")
                {
                    pkrItemBrand.SelectedItem = null;
                }
                else if (pkrItemBrand.SelectedItem.ToString() == "Add New Brand...")
                {
                    string name = await InputBox(Navigation);

                    if (!name.IsNullOrEmpty())
                    {
                        if (name.Contains("’"))
                        {
                            name = name.Replace("’", "'");
                        }

                        BindBrandPickerLists();
                        pkrItemBrand.Items.Add(name);
                        pkrItemBrand.SelectedItem = name;
                    }
                    else
                    {
                        pkrItemBrand.SelectedItem = null;
                    }
                }
            }
        }
    }
}
