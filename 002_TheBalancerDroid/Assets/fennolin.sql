-- The database bundled with the app (Assets/fennolin.db3). Make it with: sqlite3 fennolin.db3 < fennolin.sql
-- Tables and columns are those the classes in 001_TheBalancer/src/Model map. Dates are text MM/dd/yyyy hh:mm tt.
-- Item nutrition is per gram (phe mg, protein g, calories kcal); recipe nutrition is per recipe and per serving.
-- Item category 14 holds the metabolic formula products: their protein counts as protein equivalent (P.E.).
-- user_id 0 marks the built-in rows. No users and no logs: the app creates its first user.

BEGIN TRANSACTION;

CREATE TABLE "user" (
  "Id" INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  "Name" text,
  "Protein" real,
  "PE" real,
  "Kuvan" real,
  "CalorieTarget" real
);
CREATE UNIQUE INDEX "user_Name" ON "user" ("Name");

CREATE TABLE "item_categories" (
  "catid" INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  "catname" text
);

CREATE TABLE "item_subcategories" (
  "subcatid" INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  "catid" integer,
  "subcatname" text
);
CREATE UNIQUE INDEX "item_subcategories_subcatname" ON "item_subcategories" ("subcatname");

CREATE TABLE "item_brands" (
  "brandid" INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  "brandname" text
);

CREATE TABLE "items" (
  "itemid" INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  "catid" integer,
  "subcatid" integer,
  "brandid" integer,
  "brandname" text,
  "name" text,
  "amountphe" real,
  "cal_amount" real,
  "protein_amount" real,
  "serving_amount" real,
  "serving_size_desc" text,
  "serving_size_description" text,
  "isfavorite" text,
  "user_id" integer
);

CREATE TABLE "recipe_categories" (
  "catid" INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  "catname" text
);
CREATE UNIQUE INDEX "recipe_categories_catname" ON "recipe_categories" ("catname");

CREATE TABLE "recipes" (
  "recipe_id" INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  "title" text,
  "ingredients" text,
  "directions" text,
  "serving_size_grams" real,
  "serving_size_desc" text,
  "number_of_servings" integer,
  "number_of_servings_web" text,
  "phe_per_recipe" real,
  "phe_per_serving" real,
  "leu_per_recipe" real,
  "leu_per_serving" real,
  "pro_per_recipe" real,
  "pro_per_serving" real,
  "pro_equivalents_per_serving" integer,
  "pro_equivalents_per_recipe" integer,
  "calories_per_recipe" real,
  "calories_per_serving" real,
  "image_1_filename" text,
  "image_2_filename" text,
  "language" text,
  "submitter_name" text,
  "submitter_email_address" text,
  "submittedon" text,
  "user_id" integer,
  "isfavorite" text
);

CREATE TABLE "recipe_categories_mapping" (
  "recipe_id" integer,
  "catid" integer
);

CREATE TABLE "recipes_ingredients" (
  "id" INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  "recipe_id" integer,
  "itemid" integer,
  "recipe_recipeid" integer,
  "amount" real,
  "amount_gram" real,
  "unit" text
);

CREATE TABLE "meals" (
  "mealid" INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  "name" text,
  "category" text,
  "grams_per_serving" real,
  "servings_per_recipe" real,
  "image_path" text,
  "user_id" integer,
  "isfavorite" text
);

CREATE TABLE "meal_ingredients" (
  "ingid" INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  "mealid" integer,
  "itemid" integer,
  "recipeid" integer,
  "amount" real,
  "serving_size_desc" text,
  "amount_gram" real,
  "unit" text
);

CREATE TABLE "dietary_log" (
  "logid" INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  "logfordate" text,
  "userid" integer,
  "recipeid" integer,
  "mealid" integer,
  "itemid" integer,
  "amount_consumed" real,
  "amount_gram" real,
  "unit" text,
  "cal" real,
  "protein" real,
  "formula_pe" real,
  "phe" real
);

CREATE TABLE "blood_log" (
  "logid" INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  "userid" integer,
  "bloodlevel" real,
  "logfordate" text,
  "bloodlevelunit" text
);

CREATE TABLE "kuvan_log" (
  "logid" INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  "userid" integer,
  "tabletsconsumed" real,
  "logfordate" text
);

CREATE TABLE "rating" (
  "id" INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  "user_id" integer,
  "logDate" text,
  "energyLevel_m" integer, "energyLevel_a" integer, "energyLevel_n" integer,
  "mood_m" integer, "mood_a" integer, "mood_n" integer,
  "concentration_m" integer, "concentration_a" integer, "concentration_n" integer,
  "patience_m" integer, "patience_a" integer, "patience_n" integer,
  "wellness" integer,
  "UpdatedOn" text
);

CREATE TABLE "ftp_log" (
  "logid" INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
  "filename" text,
  "UpdatedOn" text
);

-- One row per meal ingredient. Item rows carry the item's per-gram values and ing_amount is the
-- ingredient in grams; recipe rows (itemid 0) carry the recipe's per-serving values.
CREATE VIEW "Meal_Data" AS
SELECT m.mealid AS mealid, m.name AS meal_name, m.category AS meal_category,
       m.grams_per_serving AS meal_grams_per_serving, m.servings_per_recipe AS meal_servings_per_recipe,
       ifnull(mi.itemid, 0) AS itemid, ifnull(mi.recipeid, 0) AS recipeid,
       ifnull(mi.amount_gram, 0) AS ing_amount, mi.serving_size_desc AS ing_serving_size_desc,
       i.name AS item_name, ifnull(i.catid, 0) AS item_catid, ifnull(i.amountphe, 0) AS item_amountphe,
       ifnull(i.cal_amount, 0) AS item_cal_amount, ifnull(i.protein_amount, 0) AS item_protein_amount,
       ifnull(i.serving_amount, 0) AS item_serving_amount, i.serving_size_desc AS item_serving_size_desc,
       r.title AS recipe_title, cast(ifnull(r.serving_size_grams, 0) AS integer) AS recipe_serving_size_grams,
       ifnull(r.number_of_servings, 0) AS recipe_number_of_servings, ifnull(r.phe_per_serving, 0) AS recipe_phe_per_serving,
       ifnull(r.pro_per_serving, 0) AS recipe_pro_per_serving, ifnull(r.pro_equivalents_per_serving, 0) AS recipe_pro_equiv_per_serving,
       ifnull(r.calories_per_serving, 0) AS recipe_calories_per_serving
FROM meals m
INNER JOIN meal_ingredients mi ON mi.mealid = m.mealid
LEFT JOIN items i ON i.itemid = mi.itemid AND mi.itemid > 0
LEFT JOIN recipes r ON r.recipe_id = mi.recipeid AND mi.recipeid > 0;

-- Seed data

INSERT INTO item_categories (catid, catname) VALUES
(1,'Fruits'),(2,'Vegetables'),(3,'Breads, Grains & Cereals'),(4,'Fats & Oils'),(5,'Sugars & Sweets'),
(6,'Dairy & Alternatives'),(7,'Snacks'),(8,'Beverages'),(9,'Soups & Sauces'),(10,'Desserts'),
(11,'Low Protein Foods'),(12,'Condiments'),(13,'Baking Ingredients'),(14,'Metabolic Formula Products');

INSERT INTO item_subcategories (subcatid, catid, subcatname) VALUES
(1,1,'Fresh Fruit'),(2,1,'Canned & Dried Fruit'),(3,2,'Fresh Vegetables'),(4,2,'Starchy Vegetables'),
(5,3,'Rice & Grains'),(6,3,'Breakfast Cereals'),(7,4,'Oils'),(8,4,'Butter & Margarine'),
(9,5,'Sugars & Syrups'),(10,5,'Candy'),(11,6,'Milk & Cream'),(12,6,'Milk Alternatives'),
(13,7,'Chips & Crisps'),(14,7,'Popcorn & Pretzels'),(15,8,'Juices'),(16,8,'Soft Drinks'),
(17,9,'Sauces'),(18,9,'Soups & Broths'),(19,10,'Frozen Desserts'),(20,10,'Cookies & Cakes'),
(21,11,'Low Protein Breads'),(22,11,'Low Protein Pasta & Rice'),(23,11,'Low Protein Baking Mixes'),
(24,12,'Dressings & Mayonnaise'),(25,12,'Ketchup & Mustard'),(26,13,'Starches & Flours'),(27,13,'Leavening Agents'),
(28,14,'Amino Acid Powders'),(29,14,'Ready-to-Drink Formulas'),(30,14,'Formula Bars');

INSERT INTO item_brands (brandid, brandname) VALUES
(1,'Generic'),(2,'Fennolin'),(3,'Northwind Nutrition'),(4,'LoPro Kitchen'),(5,'Sunny Orchard'),(6,'Meadow Dairy'),(7,'Golden Valley');

-- itemid, catid, subcatid, brandid, name, phe mg/g, kcal/g, protein g/g, serving g, serving description, favourite
INSERT INTO items (itemid, catid, subcatid, brandid, name, amountphe, cal_amount, protein_amount, serving_amount, serving_size_desc, isfavorite, user_id) VALUES
(1,1,1,1,'Apple, raw, with skin',0.06,0.52,0.0026,138,'1 medium','false',0),
(2,1,1,1,'Banana, raw',0.49,0.89,0.0109,118,'1 medium','true',0),
(3,1,1,1,'Strawberries, raw',0.19,0.32,0.0067,152,'1 cup halves','false',0),
(4,1,1,1,'Orange, raw',0.31,0.47,0.0094,131,'1 medium','false',0),
(5,1,1,1,'Grapes, seedless',0.19,0.69,0.0072,92,'1 cup','false',0),
(6,1,2,5,'Raisins',0.52,2.99,0.0307,40,'1/4 cup','false',0),
(7,1,2,5,'Applesauce, unsweetened',0.06,0.42,0.0017,122,'1/2 cup','false',0),
(8,2,3,1,'Carrot, raw',0.31,0.41,0.0093,61,'1 medium','false',0),
(9,2,3,1,'Cucumber, with peel',0.19,0.15,0.0065,52,'1/2 cup slices','false',0),
(10,2,3,1,'Tomato, raw',0.27,0.18,0.0088,123,'1 medium','false',0),
(11,2,3,1,'Lettuce, iceberg',0.22,0.14,0.009,72,'1 cup shredded','false',0),
(12,2,3,1,'Green beans, boiled',0.67,0.35,0.0189,125,'1 cup','false',0),
(13,2,4,1,'Potato, baked, flesh only',1.0,0.93,0.025,156,'1 medium','false',0),
(14,2,4,1,'Sweet potato, baked',0.89,0.9,0.0201,114,'1 medium','false',0),
(15,2,4,1,'Corn, sweet, kernels',1.5,0.96,0.0341,82,'1/2 cup','false',0),
(16,3,5,1,'White rice, cooked',1.44,1.3,0.0269,158,'1 cup','false',0),
(17,3,6,7,'Corn Flakes',3.3,3.57,0.075,28,'1 cup','false',0),
(18,3,6,7,'Puffed Rice Cereal',3.1,3.83,0.06,14,'1 cup','false',0),
(19,4,7,1,'Olive oil',0,8.84,0,14,'1 tbsp','false',0),
(20,4,7,1,'Canola oil',0,8.84,0,14,'1 tbsp','false',0),
(21,4,8,6,'Margarine',0.08,7.17,0.0016,14,'1 tbsp','false',0),
(22,4,8,6,'Butter, salted',0.41,7.17,0.0085,14,'1 tbsp','false',0),
(23,5,9,1,'Sugar, white',0,3.87,0,4,'1 tsp','false',0),
(24,5,9,7,'Maple syrup',0.01,2.6,0.0004,20,'1 tbsp','false',0),
(25,5,9,7,'Honey',0.11,3.04,0.003,21,'1 tbsp','false',0),
(26,5,10,1,'Jelly beans',0,3.75,0,28,'10 large','false',0),
(27,5,10,1,'Hard candy',0,3.94,0,6,'1 piece','false',0),
(28,6,11,6,'Milk, whole',1.47,0.61,0.0315,244,'1 cup','false',0),
(29,6,11,6,'Heavy cream',1.37,3.4,0.0284,15,'1 tbsp','false',0),
(30,6,12,5,'Rice milk',0.14,0.47,0.0028,240,'1 cup','false',0),
(31,6,12,5,'Coconut milk beverage',0.09,0.31,0.002,240,'1 cup','false',0),
(32,7,13,7,'Potato chips',2.9,5.36,0.066,28,'1 oz (about 15 chips)','false',0),
(33,7,14,7,'Popcorn, air-popped',6.4,3.87,0.129,8,'1 cup','false',0),
(34,7,14,7,'Pretzels',4.8,3.8,0.1,28,'1 oz','false',0),
(35,8,15,5,'Apple juice',0.04,0.46,0.001,248,'1 cup','false',0),
(36,8,15,5,'Orange juice',0.09,0.45,0.007,248,'1 cup','false',0),
(37,8,16,1,'Lemonade',0.03,0.4,0.001,248,'1 cup','false',0),
(38,8,16,1,'Cola',0,0.41,0,370,'1 can (12 fl oz)','false',0),
(39,9,17,7,'Tomato sauce, canned',0.4,0.24,0.013,61,'1/4 cup','false',0),
(40,9,18,7,'Vegetable broth',0.06,0.05,0.002,240,'1 cup','false',0),
(41,10,19,5,'Fruit sorbet',0.1,1.3,0.003,93,'1/2 cup','false',0),
(42,10,20,4,'Low Protein Chocolate Chip Cookies',0.2,4.9,0.005,12,'1 cookie','false',0),
(43,11,21,4,'Low Protein White Bread',0.12,2.6,0.004,30,'1 slice','true',0),
(44,11,22,4,'Low Protein Pasta, dry',0.15,3.6,0.004,56,'2 oz dry','false',0),
(45,11,22,4,'Low Protein Rice, dry',0.1,3.6,0.003,50,'1/4 cup dry','false',0),
(46,11,23,4,'Low Protein Baking Mix',0.13,3.5,0.004,30,'1/4 cup','false',0),
(47,12,24,7,'Mayonnaise',0.5,6.8,0.01,14,'1 tbsp','false',0),
(48,12,24,7,'Italian dressing',0.18,2.4,0.004,15,'1 tbsp','false',0),
(49,12,25,7,'Ketchup',0.3,1.01,0.0104,17,'1 tbsp','false',0),
(50,12,25,7,'Yellow mustard',1.5,0.6,0.037,5,'1 tsp','false',0),
(51,13,26,1,'Cornstarch',0.13,3.81,0.0026,0,'','false',0),
(52,13,26,1,'Tapioca starch',0.08,3.58,0.0019,30,'1/4 cup','false',0),
(53,13,26,1,'Wheat flour, all-purpose',5.2,3.64,0.103,31,'1/4 cup','false',0),
(54,13,27,1,'Baking powder',0,0.53,0,0,'','false',0),
(55,14,28,2,'Fennolin PKU Amino Acid Powder',0,3.6,0.3,33,'1 scoop','true',0),
(56,14,28,2,'Fennolin PKU Energy Mix',0,4.1,0.2,50,'1 packet','false',0),
(57,14,29,3,'Northwind PKU Ready Drink, vanilla',0,0.62,0.06,250,'1 carton (250 mL)','false',0),
(58,14,29,3,'Northwind PKU Ready Drink, berry',0,0.62,0.06,250,'1 carton (250 mL)','false',0),
(59,14,30,3,'Northwind PKU Protein Bar',0,4.0,0.2,50,'1 bar','false',0),
(60,14,28,2,'Fennolin GMP Shake Mix',0.6,3.9,0.606,33,'1 packet','false',0);

-- Items keep a copy of their brand's name; the longer description adds the serving weight.
UPDATE items SET brandname = (SELECT b.brandname FROM item_brands b WHERE b.brandid = items.brandid);
UPDATE items SET serving_size_description = CASE WHEN serving_amount > 0
  THEN serving_size_desc || ' (' || cast(serving_amount AS integer) || ' g)' ELSE '' END;

INSERT INTO recipe_categories (catid, catname) VALUES
(1,'Breakfast'),(2,'Main Dishes'),(3,'Side Dishes'),(4,'Soups'),(5,'Desserts'),(6,'Snacks'),(7,'Beverages'),(8,'Baked Goods');

INSERT INTO recipes (recipe_id, title, ingredients, directions, serving_size_desc, number_of_servings, number_of_servings_web, image_1_filename, image_2_filename, language, submitter_name, submitter_email_address, submittedon, user_id, isfavorite) VALUES
(1,'Low Protein Pancakes','1 cup low protein baking mix, 3/4 cup rice milk, 1 tbsp melted margarine, 2 tsp sugar, 2 tbsp maple syrup',
 'Whisk the baking mix, sugar, rice milk and margarine into a smooth batter. Cook 1/4 cup portions on a hot greased pan until golden on both sides. Serve with maple syrup.',
 '2 pancakes',4,'4','recipes_top_blur.jpg','','en','Fennolin','','03/12/2018 09:30 AM',0,'false'),
(2,'Fresh Fruit Salad','1 apple, 1 banana, 1 cup strawberries, 1 cup grapes, 1/4 cup orange juice',
 'Dice the apple and slice the banana and strawberries. Toss all the fruit with the orange juice and chill before serving.',
 '1 cup',4,'4','recipes_top_blur.jpg','','en','Fennolin','','03/12/2018 09:45 AM',0,'true'),
(3,'Low Protein Pasta with Tomato Sauce','8 oz low protein pasta, 1 cup tomato sauce, 1 fresh tomato, 1 tbsp olive oil',
 'Cook the pasta as the package directs and drain. Warm the olive oil, add the chopped tomato and the sauce and simmer 10 minutes. Toss with the pasta.',
 '1 1/2 cups',4,'4','recipes_top_blur.jpg','','en','Fennolin','','03/13/2018 11:00 AM',0,'false'),
(4,'Roasted Carrots and Sweet Potatoes','4 carrots, 2 sweet potatoes, 2 tbsp olive oil',
 'Cut the vegetables into chunks, toss with the oil and roast at 425 F for 30 minutes, turning once.',
 '3/4 cup',4,'4','recipes_top_blur.jpg','','en','Fennolin','','03/13/2018 11:30 AM',0,'false'),
(5,'Garden Vegetable Soup','4 cups vegetable broth, 2 carrots, 1 potato, 1 tomato, 1 cup green beans',
 'Dice the vegetables. Simmer everything in the broth for 25 minutes until tender. Season to taste.',
 '1 1/4 cups',6,'6','recipes_top_blur.jpg','','en','Fennolin','','03/14/2018 10:15 AM',0,'false'),
(6,'Low Protein Dinner Rolls','2 1/2 cups low protein baking mix, 2 tbsp margarine, 1 tbsp sugar, 2 tsp baking powder, 1 cup warm water',
 'Mix the dry ingredients, cut in the margarine and stir in the water. Shape into 8 rolls and bake at 375 F for 18 minutes.',
 '1 roll',8,'8','recipes_top_blur.jpg','','en','Fennolin','','03/14/2018 02:00 PM',0,'false'),
(7,'Strawberry Formula Smoothie','1 scoop amino acid powder, 1 cup strawberries, 1 cup rice milk, 1/2 banana',
 'Blend everything until smooth and drink right away.',
 '1 1/2 cups',2,'2','recipes_top_blur.jpg','','en','Fennolin','','03/15/2018 08:00 AM',0,'true'),
(8,'Apple Crumble','3 apples, 3/4 cup low protein baking mix, 3 tbsp margarine, 1/4 cup sugar',
 'Slice the apples into a baking dish. Rub the baking mix, sugar and margarine into crumbs, scatter over the apples and bake at 350 F for 35 minutes.',
 '1/2 cup',6,'6','recipes_top_blur.jpg','','en','Fennolin','','03/15/2018 03:30 PM',0,'false'),
(9,'Roasted Vegetable Pasta Salad','4 oz low protein pasta, 1 cup roasted carrots and sweet potatoes, 2 tbsp Italian dressing',
 'Cook and cool the pasta. Toss with the roasted vegetables and the dressing. Serve cold.',
 '1 cup',3,'3','recipes_top_blur.jpg','','en','Fennolin','','03/16/2018 12:00 PM',0,'false');

INSERT INTO recipe_categories_mapping (recipe_id, catid) VALUES
(1,1),(2,5),(2,6),(3,2),(4,3),(5,4),(6,8),(7,7),(7,1),(8,5),(9,2),(9,3);

-- recipe 9 uses recipe 4 as an ingredient (recipe_recipeid)
INSERT INTO recipes_ingredients (recipe_id, itemid, recipe_recipeid, amount, amount_gram, unit) VALUES
(1,46,0,120,120,'Gram or mL'),(1,30,0,180,180,'Gram or mL'),(1,21,0,14,14,'Gram or mL'),(1,23,0,8,8,'Gram or mL'),(1,24,0,40,40,'Gram or mL'),
(2,1,0,138,138,'Gram or mL'),(2,2,0,118,118,'Gram or mL'),(2,3,0,152,152,'Gram or mL'),(2,5,0,92,92,'Gram or mL'),(2,36,0,60,60,'Gram or mL'),
(3,44,0,224,224,'Gram or mL'),(3,39,0,244,244,'Gram or mL'),(3,10,0,123,123,'Gram or mL'),(3,19,0,14,14,'Gram or mL'),
(4,8,0,244,244,'Gram or mL'),(4,14,0,228,228,'Gram or mL'),(4,19,0,28,28,'Gram or mL'),
(5,40,0,960,960,'Gram or mL'),(5,8,0,122,122,'Gram or mL'),(5,13,0,156,156,'Gram or mL'),(5,10,0,123,123,'Gram or mL'),(5,12,0,125,125,'Gram or mL'),
(6,46,0,300,300,'Gram or mL'),(6,21,0,28,28,'Gram or mL'),(6,23,0,12,12,'Gram or mL'),(6,54,0,9,9,'Gram or mL'),
(7,55,0,33,33,'Gram or mL'),(7,3,0,152,152,'Gram or mL'),(7,30,0,240,240,'Gram or mL'),(7,2,0,59,59,'Gram or mL'),
(8,1,0,414,414,'Gram or mL'),(8,46,0,90,90,'Gram or mL'),(8,21,0,42,42,'Gram or mL'),(8,23,0,50,50,'Gram or mL'),
(9,44,0,112,112,'Gram or mL'),(9,0,4,200,200,'Gram or mL'),(9,48,0,30,30,'Gram or mL');

-- Recipe totals from their ingredients: an item adds its per-gram values times the grams; a
-- sub-recipe adds its per-serving values divided by its serving weight, times the grams.
-- Item protein of category 14 counts as protein equivalent, all other protein as dietary protein.
CREATE TEMP VIEW ingredient_values AS
SELECT ri.recipe_id, ri.amount_gram AS grams,
       ri.amount_gram * coalesce(i.amountphe, s.phe_per_serving / s.serving_size_grams, 0) AS phe,
       ri.amount_gram * coalesce(CASE WHEN i.catid = 14 THEN 0 ELSE i.protein_amount END, s.pro_per_serving / s.serving_size_grams, 0) AS pro,
       ri.amount_gram * coalesce(CASE WHEN i.catid = 14 THEN i.protein_amount ELSE 0 END, 1.0 * s.pro_equivalents_per_serving / s.serving_size_grams, 0) AS pe,
       ri.amount_gram * coalesce(i.cal_amount, s.calories_per_serving / s.serving_size_grams, 0) AS cal
FROM recipes_ingredients ri
LEFT JOIN items i ON i.itemid = ri.itemid AND ri.itemid > 0
LEFT JOIN recipes s ON s.recipe_id = ri.recipe_recipeid AND ri.recipe_recipeid > 0;

UPDATE recipes SET serving_size_grams = round((SELECT sum(grams) FROM ingredient_values v WHERE v.recipe_id = recipes.recipe_id) / number_of_servings),
  leu_per_recipe = 0, leu_per_serving = 0;
-- run twice, so that a recipe used as an ingredient has its values before its user is summed
UPDATE recipes SET
  phe_per_recipe = (SELECT round(sum(phe), 1) FROM ingredient_values v WHERE v.recipe_id = recipes.recipe_id),
  pro_per_recipe = (SELECT round(sum(pro), 2) FROM ingredient_values v WHERE v.recipe_id = recipes.recipe_id),
  pro_equivalents_per_recipe = (SELECT cast(round(sum(pe)) AS integer) FROM ingredient_values v WHERE v.recipe_id = recipes.recipe_id),
  calories_per_recipe = (SELECT round(sum(cal)) FROM ingredient_values v WHERE v.recipe_id = recipes.recipe_id);
UPDATE recipes SET phe_per_serving = round(phe_per_recipe / number_of_servings, 1), pro_per_serving = round(pro_per_recipe / number_of_servings, 2),
  pro_equivalents_per_serving = cast(round(1.0 * pro_equivalents_per_recipe / number_of_servings) AS integer), calories_per_serving = round(calories_per_recipe / number_of_servings);
UPDATE recipes SET
  phe_per_recipe = (SELECT round(sum(phe), 1) FROM ingredient_values v WHERE v.recipe_id = recipes.recipe_id),
  pro_per_recipe = (SELECT round(sum(pro), 2) FROM ingredient_values v WHERE v.recipe_id = recipes.recipe_id),
  pro_equivalents_per_recipe = (SELECT cast(round(sum(pe)) AS integer) FROM ingredient_values v WHERE v.recipe_id = recipes.recipe_id),
  calories_per_recipe = (SELECT round(sum(cal)) FROM ingredient_values v WHERE v.recipe_id = recipes.recipe_id);
UPDATE recipes SET phe_per_serving = round(phe_per_recipe / number_of_servings, 1), pro_per_serving = round(pro_per_recipe / number_of_servings, 2),
  pro_equivalents_per_serving = cast(round(1.0 * pro_equivalents_per_recipe / number_of_servings) AS integer), calories_per_serving = round(calories_per_recipe / number_of_servings);
DROP VIEW ingredient_values;

INSERT INTO meals (mealid, name, category, image_path, user_id, isfavorite) VALUES
(1,'Pancake Breakfast','Breakfast','meals_breakfast.png',0,'true'),
(2,'Toast and Banana','Breakfast','meals_breakfast.png',0,'false'),
(3,'Pasta Lunch','Lunch','meals_lunch.png',0,'false'),
(4,'Soup and Roll','Lunch','meals_lunch.png',0,'false'),
(5,'Pasta Salad Dinner','Dinner','meals_dinner.jpg',0,'false'),
(6,'Baked Potato Dinner','Dinner','meals_dinner.jpg',0,'false'),
(7,'Apple and Chips','Snack','meals_snacks.png',0,'false'),
(8,'Sorbet and Cookies','Snack','meals_snacks.png',0,'false');

-- Items in grams; a recipe as one serving (its grams are set below from the recipe).
INSERT INTO meal_ingredients (mealid, itemid, recipeid, amount, serving_size_desc, amount_gram, unit) VALUES
(1,0,1,1,'',0,'Serving'),(1,3,0,76,'g',76,'Gram or mL'),(1,57,0,250,'g',250,'Gram or mL'),
(2,43,0,60,'g',60,'Gram or mL'),(2,21,0,7,'g',7,'Gram or mL'),(2,2,0,118,'g',118,'Gram or mL'),(2,35,0,248,'g',248,'Gram or mL'),
(3,0,3,1,'',0,'Serving'),(3,9,0,52,'g',52,'Gram or mL'),(3,37,0,248,'g',248,'Gram or mL'),
(4,0,5,1,'',0,'Serving'),(4,0,6,1,'',0,'Serving'),(4,5,0,92,'g',92,'Gram or mL'),
(5,0,9,1,'',0,'Serving'),(5,11,0,72,'g',72,'Gram or mL'),(5,58,0,250,'g',250,'Gram or mL'),
(6,13,0,156,'g',156,'Gram or mL'),(6,21,0,14,'g',14,'Gram or mL'),(6,0,4,1,'',0,'Serving'),(6,55,0,33,'g',33,'Gram or mL'),
(7,1,0,138,'g',138,'Gram or mL'),(7,32,0,28,'g',28,'Gram or mL'),(7,35,0,248,'g',248,'Gram or mL'),
(8,41,0,93,'g',93,'Gram or mL'),(8,42,0,24,'g',24,'Gram or mL');

UPDATE meal_ingredients SET
  amount_gram = (SELECT r.serving_size_grams * meal_ingredients.amount FROM recipes r WHERE r.recipe_id = meal_ingredients.recipeid),
  serving_size_desc = (SELECT r.serving_size_desc FROM recipes r WHERE r.recipe_id = meal_ingredients.recipeid)
WHERE recipeid > 0;
-- as a saved meal: grams per serving is the sum of the ingredient grams, one serving
UPDATE meals SET grams_per_serving = (SELECT sum(amount_gram) FROM meal_ingredients mi WHERE mi.mealid = meals.mealid), servings_per_recipe = 1;

COMMIT;
