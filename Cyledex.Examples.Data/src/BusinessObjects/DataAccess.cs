/*
 * Builds a fixed, in-memory sample dataset of product categories, products, customers, orders,
 * order lines and one store, and serves it through static getters and Id lookups. Static field
 * initializers run top to bottom. Categories therefore exist before products index into them, and
 * customers exist before orders do. The static constructor runs after all of them, builds the
 * order lines and fills the store's product collection. Product images are read from resources
 * embedded in this assembly during that setup, so one unreadable resource stops the whole type
 * from initializing. The getters return the shared lists and objects themselves, so a change one
 * caller makes is seen by every later caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Cyledex.Examples.Data.BusinessObjects.DataModel;

namespace Cyledex.Examples.Data.BusinessObjects
{
    /// <summary>
    /// Holds no instance state, and every public member returns data built during type
    /// initialization, so nothing has to be called first and nothing reloads the data. A type
    /// initializer runs at most once per application domain. If it throws, every later access to
    /// DataAccess throws TypeInitializationException as well, not only the first one.
    /// </summary>
    public static class DataAccess
    {
        /// <summary>
        /// Seven categories with Ids 1 to 7 in list order, so _productCategories[0] is Id 1 and
        /// _productCategories[6] is Id 7. Products below pick their category by list index, not by
        /// Id, so inserting or reordering entries here silently moves products into other
        /// categories. This field must stay declared above _products, because static initializers
        /// run in textual order and _products reads this list while it is being built. Declared
        /// below, it would still be null at that point and the indexer would throw.
        /// </summary>
        private static List<ProductCategory> _productCategories = new List<ProductCategory>()
        {
            new ProductCategory()
            {
                // Id equals list position plus one for all seven entries. Nothing enforces this;
                // it holds only because the literals are written in order.
                Id = 1,
                Name = "Baking Products"
            },
            new ProductCategory()
            {
                Id = 2,
                Name = "Beans & Grains"
            },
            new ProductCategory()
            {
                Id = 3,
                Name = "Beverages"
            },
            new ProductCategory()
            {
                Id = 4,
                Name = "Fruits & Sweeteners"
            },
            new ProductCategory()
            {
                Id = 5,
                Name = "Grocery Products"
            },
            new ProductCategory()
            {
                Id = 6,
                Name = "Seasonings"
            },
            new ProductCategory()
            {
                Id = 7,
                Name = "Snacks & Treats"
            }
        };

        /// <summary>
        /// Eighty products with Ids 1 to 80 in list order, so _products[i] has Id i+1; the static
        /// constructor refers to products by that index. Categories are assigned in contiguous
        /// runs: Ids 1–9 take index 0, 10–18 index 1, 19–30 index 2, 31–41 index 3, 42–52 index 4,
        /// 53–61 index 5 and 62–80 index 6 (9+9+12+11+11+9+19 = 80). Each entry loads its Image
        /// through GetEmbeddedResource while this initializer runs, so all eighty resources are
        /// read on first use of DataAccess, not on demand.
        /// </summary>
        private static List<Product> _products = new List<Product>()
        {
            new Product()
            {
                // Category comes from the list initialized just above, which is already complete
                // when this initializer runs. Code is the Id zero-padded to four digits, and Price
                // is a decimal literal. Image holds the whole embedded file as bytes; its string
                // must equal the manifest name exactly, including folder segments and extension,
                // or the entire type fails to load. Only five products set Description (Ids 1, 10,
                // 19, 20 and 33), and their texts contain carriage-return/line-feed pairs. The
                // rest leave it unset, which GetProductsWithDescription filters on.
                Category = _productCategories[0],
		        Id = 1,
		        Code = "0001",
		        Name = "Azure Farm Barley Flour, Org (Unifin),5 lbs.",
		        Price = 5.1M,
		        Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.BakingProducts.AzureFarmBarleyFlour.png"),
		        Description = "These flours are made using the Unifine Process. In the Unifine Process the grain enters a high speed rotor and is instantly shattered into fine flour - even the bran and germ are burst! Air goes through the rotor with the grain and blows the flour out, thus keeping it cool throughout the process, retaining many nutrients. With the Unifine Process the natural oils in the grain are kept intact and do not get hot like in regular grain milling and stoneground milling.\r\nThis mild-flavored flour made from barley grain contains some gluten. It is low in fat. Aside from being used in baked goods, barley flour can also be used as a thickener, much like flour, for people on a wheat-restricted diet."
	        },

	        new Product()
	        {
	            Category = _productCategories[0],
		        Id = 2,
		        Code = "0002",
		        Name = "Azure Farm Garbanzo (Chana Dal) Flour, 23 ozs.",
		        Price = 4.99M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.BakingProducts.AzureFarmGarbanzoFlour.png")
	        },

	        new Product()
	        {
		        Category = _productCategories[0],
		        Id = 3,
		        Code = "0003",
		        Name = "Cocoa Powder,1 lb.",
		        Price = 11.09M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.BakingProducts.CocoaPowder.png")
	        },

	        new Product()
	        {
		        Category = _productCategories[0],
		        Id = 4,
		        Code = "0004",
		        Name = "Olive Oil, Extra Virgin, Organic,16 ozs.",
		        Price = 12.59M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.BakingProducts.OliveOilExtraVirginOrganic.png")
	        },

	        new Product()
	        {
		        Category = _productCategories[0],
		        Id = 5,
		        Code = "0005",
		        Name = "Vegetable Glycerine (food grade),1 Qt.",
		        Price = 9.99M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.BakingProducts.VegetableGlycerine.png")
	        },

	        new Product()
	        {
		        Category = _productCategories[0],
		        Id = 6,
		        Code = "0006",
		        Name = "Milk Powder, Non-Instant, Non-Fat, Organic,5 lbs.",
		        Price = 35.49M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.BakingProducts.MilkPowderNonInstantNonFatOrganic.png")
	        },

	        new Product()
	        {
		        Category = _productCategories[0],
		        Id = 7,
		        Code = "0007",
		        Name = "Lecithin Granules,1 lb.",
		        Price = 8.39M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.BakingProducts.LecithinGranules.png")
	        },

	        new Product()
	        {
		        Category = _productCategories[0],
		        Id = 8,
		        Code = "0008",
		        Name = "Tapioca Granules, Organic,4 x 30 ozs.",
		        Price = 27.99M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.BakingProducts.TapiocaGranulesOrganic.png")
	        },

	        new Product()
	        {
		        Category = _productCategories[0],
		        Id = 9,
		        Code = "0009",
		        Name = "Tapioca Flour,16 ozs.",
		        Price = 3.29M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.BakingProducts.TapiocaFlour.png")
	        },

	        new Product()
	        {
	            Category = _productCategories[1],
		        Id = 10,
		        Code = "0010",
		        Name = "Alphabet Soup Mix, Organic,16.8 ozs.",
		        Price=8.29M,
		        Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.BeansAndGrains.AlphabetSoupMix.jpg"),
		        Description = "This organic alphabet soup with lentils contains two packets - one for organic seasonings, one for organic alphabet pasta. Add diced tomatoes for the perfect bowl.\r\nINGREDIENTS: Lentils, Split Green Peas, Split Yellow Peas, Barley, Rice, Pasta (Organic Golden Amber Durum Semolina, Beet, Spinach, Carrot), Onion, Carrot; RealSalt, Spices, Garlic, Onion."
	        },

	        new Product()
	        {
	            Category = _productCategories[1],
		        Id = 11,
		        Code = "0011",
		        Name = "Organic 4-Bean Chili Soup Seasoning,1 lb.",
		        Price = 28.69M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.BeansAndGrains.Organic4BeanChiliSoupSeasoning.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[1],
		        Id = 12,
		        Code = "0012",
		        Name = "Great Northern Beans, Organic,37 ozs.",
		        Price = 6.29M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.BeansAndGrains.GreatNorthernBeans.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[1],
		        Id = 13,
		        Code = "0013",
		        Name = "Black Beans, Organic - Canned,12 x 15 ozs.",
		        Price = 20.09M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.BeansAndGrains.BlackBeans.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[1],
		        Id = 14,
		        Code = "0014",
		        Name = "Pinto Beans, Organic - Canned,15 ozs.",
		        Price = 1.89M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.BeansAndGrains.PintoBeans.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[1],
		        Id = 15,
		        Code = "0015",
		        Name = "Lentils, Green, Organic,25 lbs.",
		        Price = 43.89M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.BeansAndGrains.LentilsGreen.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[1],
		        Id = 16,
		        Code = "0016",
		        Name = "Popcorn, Yellow, Organic,4 x 40 ozs.",
		        Price = 16.39M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.BeansAndGrains.Popcorn.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[1],
		        Id = 17,
		        Code = "0017",
		        Name = "Long Grain Brown Rice, Organic,2 lbs.",
		        Price = 5.09M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.BeansAndGrains.LongGrainBrownRice.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[1],
		        Id = 18,
		        Code = "0018",
		        Name = "Jubilee Rice, Gourmet,1 lb.",
		        Price = 3.99M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.BeansAndGrains.JubileeRice.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[2],
		        Id = 19,
		        Code = "0019",
		        Name = "Coconut Milk, Organic,12 x 13.5 ozs.",
		        Price = 31.99M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.Beverages.CoconutMilk.jpg"),
		        Description = "Native Forest Unsweetened Organic Coconut Milk, Classic. Vegan.\r\n\r\nIn a fertile coastal valley, devoted Thailand farmers have achieved organic certification of their traditional coconut crop. Organic coconuts are generally smaller than their conventional counterparts, but the organically managed trees are more drought-resistant, and their soil is more rich and moisture retentive. We press the meat of these fresh, organic coconuts, yielding an oil-rich extract that is mixed only with filtered water and a tiny amount (less than 1%) of guar gum from the seeds of the guar plant. A staple of Thai and many Asian cuisines, coconut milk lends rich and creamy goodness to classic regional dishes. Perfect in soups, curries, sauces, desserts, and beverages, Native Forest Organic Coconut Milk may be the most delicious coconut milk you have ever tasted.\r\n\r\nINGREDIENTS: Certified Organic Coconut Milk (Organic Coconut, Water, Guar Gum)."
	        },

	        new Product()
	        {
	            Category = _productCategories[2],
		        Id = 20,
		        Code = "0020",
		        Name = "Aloe Vera Juice,32 ozs.",
		        Price = 9.99M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.Beverages.AloeVeraJuice.jpg"),
		        Description = "The Only Real Aloe Vera. Organically Grown Real Aloe Vera Juice.\r\n\r\nReal Aloe History: Real Aloe has been in the Aloe vera Business since 1972. We use only fresh Aloe leaves grown in the U.S.A.; therefore, the Aloe vera used in our products has never been frozen, freeze-dried, or reconstituted from a powder. We believe the original method of 'hand filleting' the leaves, allows us to maintain the maximum biological activity and effectiveness from the aloe leaf.\r\n\r\nReal Aloe's Aloe Vera is one of the only Aloe vera products on the market today that is 100% grown and bottled in the U.S.A. If you are not drinking Real Aloe today, ask where your Aloe vera is grown, processed and bottled. Many Aloe vera products today are made in China, Korea, and Mexico."
	        },

	        new Product()
	        {
	            Category = _productCategories[2],
		        Id = 21,
		        Code = "0021",
		        Name = "Black Cherry Concentrate,12 x 8 ozs.",
		        Price = 55.49M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.Beverages.BlackCherryConcentrate.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[2],
		        Id = 22,
		        Code = "0022",
		        Name = "Young Coconut Juice w/ Pulp,12 x 17.5 ozs.",
		        Price = 29.99M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.Beverages.YoungCoconutJuice.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[2],
		        Id = 23,
		        Code = "0023",
		        Name = "100% Lemon Juice Organic,12 x 16 ozs.",
		        Price = 62.99M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.Beverages.LemonJuiceOrganic.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[2],
		        Id = 24,
		        Code = "0024",
		        Name = "GOATS Milk Evaporated,12 ozs.",
		        Price = 4.29M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.Beverages.GOATSMilkEvaporated.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[2],
		        Id = 25,
		        Code = "0025",
	            Name = "Bengal Spice Tea,1 box",
		        Price = 3.89M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.Beverages.BengalSpiceTea.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[2],
		        Id = 26,
		        Code = "0026",
	            Name = "Green Tea with Antioxidants,box",
		        Price = 3.89M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.Beverages.GreenTea.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[2],
		        Id = 27,
		        Code = "0027",
	            Name = "Draft Root Beer,4 x 12 ozs.",
		        Price = 6.49M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.Beverages.DraftRootBeer.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[2],
		        Id = 28,
		        Code = "0028",
	            Name = "Black Cherry Spritzer,4 x 10.5 ozs.",
		        Price = 5.59M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.Beverages.BlackCherrySpritzer.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[2],
		        Id = 29,
		        Code = "0029",
	            Name = "Jamaican Lemonade Spritzer,4 x 10.5 ozs.",
		        Price = 5.39M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.Beverages.JamaicanLemonadeSpritzer.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[2],
		        Id = 30,
		        Code = "0030",
	            Name = "Vegetable Cocktail Juice, Org,17 ozs.",
		        Price = 7.49M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.Beverages.VegetableCocktailJuice.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[3],
		        Id = 31,
		        Code = "0031",
	            Name = "Apple Sauce, Organic,23 ozs.",
		        Price = 5.49M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.FruitsAndSweeteners.AppleSauce.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[3],
		        Id = 32,
		        Code = "0032",
	            Name = "Almond Roll Dates, Organic,5 lbs.",
		        Price = 46.49M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.FruitsAndSweeteners.AlmondRollDates.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[3],
		        Id = 33,
                Code = "0033",
                Name = "Figs, Conadria-ORGANIC,5 lbs.",
                Price = 29.89M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.FruitsAndSweeteners.Figs.jpg"),
                Description = "These figs are noted for their delicious, nut-like flavor and tender, golden skin. A popular favorite for eating out of hand. May be used in fig bars and pastes. Preservative free."
	        },

	        new Product()
	        {
	            Category = _productCategories[3],
		        Id = 34,
		        Code = "0034",
	            Name = "Apple Butter,18 ozs.",
		        Price = 8.29M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.FruitsAndSweeteners.AppleButter.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[3],
		        Id = 35,
		        Code = "0035",
	            Name = "Diced Tomatoes, Organic,3 x 28 ozs.",
		        Price = 10.69M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.FruitsAndSweeteners.DicedTomatoes.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[3],
		        Id = 36,
		        Code = "0036",
	            Name = "Apple Chips, Fuji, Organic,3 ozs.",
		        Price = 3.29M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.FruitsAndSweeteners.AppleChips.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[3],
		        Id = 37,
		        Code = "0037",
	            Name = "Apricots Dried, Organic,5 lbs.",
		        Price = 59.29M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.FruitsAndSweeteners.ApricotsDried.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[3],
		        Id = 38,
		        Code = "0038",
	            Name = "Cranberries, Dried,5 lbs.",
		        Price = 26.49M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.FruitsAndSweeteners.CranberriesDried.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[3],
		        Id = 39,
		        Code = "0039",
	            Name = "Pineapple,1 lb.",
		        Price = 5.89M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.FruitsAndSweeteners.Pineapple.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[3],
		        Id = 40,
		        Code = "0040",
	            Name = "Raisins, Thompson,1 lb.",
		        Price = 3.89M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.FruitsAndSweeteners.Raisins.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[3],
		        Id = 41,
		        Code = "0041",
	            Name = "Maple Sugar, Organic,8 x 10 ozs.",
		        Price = 73.79M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.FruitsAndSweeteners.MapleSugar.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[4],
		        Id = 42,
		        Code = "0042",
	            Name = "Soy CURLS, Organic,8 ozs.",
		        Price = 4.49M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.GroseryProducts.SoyCURLS.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[4],
		        Id = 43,
		        Code = "0043",
	            Name = "Yellow Corn Taco Shells,12 x 5.5 ozs.",
		        Price = 43.79M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.GroseryProducts.YellowCornTacoShells.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[4],
		        Id = 44,
		        Code = "0044",
	            Name = "Florentine Risotto, Organic,3 x 5.75 ozs.",
		        Price = 11.39M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.GroseryProducts.FlorentineRisotto.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[4],
		        Id = 45,
		        Code = "0045",
	            Name = "Traditional Miso-Cup w/Tofu,1.3 ozs.",
		        Price = 4.79M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.GroseryProducts.TraditionalMisoCup.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[4],
		        Id = 46,
		        Code = "0046",
	            Name = "Pistol River Mixed Wild Mushrooms,0.75 ozs.",
		        Price = 4.29M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.GroseryProducts.PistolRiverMixedWildMushrooms.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[4],
		        Id = 47,
		        Code = "0047",
	            Name = "Ginger Chunks, Organic,1 lb.",
		        Price = 9.29M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.GroseryProducts.GingerChunks.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[4],
		        Id = 48,
		        Code = "0048",
	            Name = "Albacore Tuna, Salted,24 x 6 ozs.",
		        Price = 66.89M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.GroseryProducts.AlbacoreTuna.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[4],
		        Id = 49,
		        Code = "0049",
	            Name = "PINK Salmon,14.75 ozs. CAN",
		        Price = 4.19M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.GroseryProducts.PINKSalmon.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[4],
		        Id = 50,
		        Code = "0050",
	            Name = "Broth, Chicken Org.,4 x 8 ozs.",
		        Price = 4.19M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.GroseryProducts.BrothChickenOrg.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[4],
		        Id = 51,
		        Code = "0051",
	            Name = "Creamy Tomato Soup, Organic,12 x 16 ozs.",
		        Price = 32.69M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.GroseryProducts.CreamyTomatoSoup.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[4],
		        Id = 52,
		        Code = "0052",
	            Name = "French Onion Soup, Organic,12 x 16 ozs.",
		        Price = 32.69M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.GroseryProducts.FrenchOnionSoup.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[5],
		        Id = 53,
		        Code = "0053",
	            Name = "Yellow Mustard, Squeeze, Organic,12 x 9 ozs.",
		        Price = 36.19M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.Seasoning.YellowMustard.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[5],
		        Id = 54,
		        Code = "0054",
	            Name = "Lite Safflower Mayonnaise,12 x 24 ozs.",
		        Price = 80.87M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.Seasoning.LiteSafflowerMayonnaise.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[5],
		        Id = 55,
		        Code = "0055",
	            Name = "Dijon Mustard, Organic,12 x 8 ozs.",
		        Price = 25.39M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.Seasoning.DijonMustard.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[5],
		        Id = 56,
		        Code = "0056",
	            Name = "Tomato Ketchup, Organic,12 x 24 ozs.",
		        Price = 48.49M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.Seasoning.TomatoKetchup.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[5],
		        Id = 57,
		        Code = "0057",
	            Name = "Stuffed Green Olives w/Peppers Org,12 x 9 ozs.",
		        Price = 75.39M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.Seasoning.StuffedGreenOlives.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[5],
		        Id = 58,
		        Code = "0058",
	            Name = "Extract, Pure Chocolate, Organic,2 ozs.",
		        Price = 6.59M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.Seasoning.ExtractPureChocolate.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[5],
		        Id = 59,
		        Code = "0059",
	            Name = "San-J Tamari Soy Sauce, Black Label,6 x 20 ozs.",
		        Price = 28.27M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.Seasoning.San-JTamariSoySauce.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[5],
		        Id = 60,
		        Code = "0060",
	            Name = "OrganicVilHerbsDeProvenceVinaigrette,8 ozs.",
		        Price = 4.59M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.Seasoning.OrganicVilHerbsDeProvenceVinaigrette.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[5],
		        Id = 61,
		        Code = "0061",
	            Name = "Pistol RiverMushroom Parmesan Season,4 ozs.",
		        Price = 5.99M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.Seasoning.PistolRiverMushroomParmesan.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[6],
		        Id = 62,
		        Code = "0062",
	            Name = "Chewing Gum, Peppermint Blast,100 pcs.",
		        Price = 7.79M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.SnacksAndTreats.ChewingGum.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[6],
		        Id = 63,
		        Code = "0063",
	            Name = "Wheat Brushetta Veg Crackers, Org,6 x 6 ozs.",
		        Price = 24.99M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.SnacksAndTreats.WheatBrushettaVegCrackers.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[6],
		        Id = 64,
		        Code = "0064",
	            Name = "Wheatettes Baked Crackers,12 x 6 ozs.",
		        Price = 44.09M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.SnacksAndTreats.WheatettesBakedCrackers.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[6],
		        Id = 65,
		        Code = "0065",
	            Name = "BrownRice Crackers/Tamari,WheatFree,2.6 ozs.",
		        Price = 5.49M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.SnacksAndTreats.BrownRiceCrackers.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[6],
		        Id = 66,
		        Code = "0066",
	            Name = "Turkey Jerky, Regular,4 ozs.",
		        Price = 9.49M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.SnacksAndTreats.TurkeyJerky.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[6],
		        Id = 67,
		        Code = "0067",
	            Name = "Raspberry Bar,36 x 1 oz.",
		        Price = 28.29M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.SnacksAndTreats.RaspberryBar.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[6],
		        Id = 68,
		        Code = "0068",
	            Name = "Licorice Chews with Herbs,7 ozs.",
		        Price = 3.89M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.SnacksAndTreats.LicoriceChews.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[6],
		        Id = 69,
		        Code = "0069",
	            Name = "Pure Maple Candy Fancies,6 x 12 pcs.",
		        Price = 61.59M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.SnacksAndTreats.PureMapleCandy2.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[6],
		        Id = 70,
		        Code = "0070",
	            Name = "Pure Maple Candy Fancies,3 x 6 pcs.",
		        Price = 18.69M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.SnacksAndTreats.PureMapleCandy.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[6],
		        Id = 71,
		        Code = "0071",
	            Name = "Organic *Potato* Chips,3 x 5 ozs.",
		        Price = 9.99M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.SnacksAndTreats.OrganicPotatoChips.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[6],
		        Id = 72,
		        Code = "0072",
	            Name = "Rice Chips, Sesame & Seaweed,3 x 6 ozs.",
		        Price = 10.19M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.SnacksAndTreats.RiceChips.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[6],
		        Id = 73,
		        Code = "0073",
	            Name = "Rice Cakes, Brown, Unsalted, Organic,12 x 8.5 ozs.",
		        Price = 42.19M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.SnacksAndTreats.RiceCakes.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[6],
		        Id = 74,
		        Code = "0074",
	            Name = "HAZELNUT Nut Thins,3 x 4.25 ozs.",
		        Price = 10.89M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.SnacksAndTreats.HAZELNUTNutThins.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[6],
		        Id = 75,
		        Code = "0075",
	            Name = "Blue Corn Tortilla Chips, Salted,3 x 9 ozs.",
		        Price = 11.29M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.SnacksAndTreats.BlueCornTortillaChips.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[6],
		        Id = 76,
		        Code = "0076",
	            Name = "Mini Yellow Tortilla Chips,3 x 7.5 ozs.",
		        Price = 7.29M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.SnacksAndTreats.MiniYellowTortillaChips.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[6],
		        Id = 77,
		        Code = "0077",
	            Name = "Vanilla Pudding & Pie Mix,3 x 3.75 ozs.",
		        Price = 8.19M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.SnacksAndTreats.VanillaPuddingPieMix.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[6],
		        Id = 78,
		        Code = "0078",
	            Name = "Healthy Hazel,24 x 1.7 ozs.",
		        Price = 48.69M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.SnacksAndTreats.HealthyHazel.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[6],
		        Id = 79,
		        Code = "0079",
	            Name = "Perfect Pumpkin,24 x 1.7 ozs.",
		        Price = 48.69M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.SnacksAndTreats.PerfectPumpkin.jpg")
	        },

	        new Product()
	        {
	            Category = _productCategories[6],
		        Id = 80,
		        Code = "0080",
	            Name = "Bar Chai with Almonds, Organic,15 x 1.6 ozs.",
		        Price = 30.99M,
                Image = GetEmbeddedResource("Cyledex.Examples.Data.BusinessObjects.ProductImages.SnacksAndTreats.BarChaiWithAlmonds.jpg")
	        }
        };

        /// <summary>
        /// Twenty customers with Ids 1 to 20 in list order, so _customers[i] has Id i+1. _orders
        /// picks its customers by that index, so this field must be declared before _orders. Each
        /// customer gets its own Address instance. All twenty share the same BusinessPhone,
        /// FaxNumber and PostalCode values, so none of those fields can tell customers apart.
        /// </summary>
        private static List<Customer> _customers = new List<Customer>()
        {
            new Customer()
	        {
		        // EmailAddress is not always a usable address. Ids 15 and 18 hold empty strings,
		        // and Id 19 holds a single word with no at sign, so code that sends mail or
		        // validates addresses must handle those cases. Company runs from Company A to
		        // Company T in step with Ids 1 to 20.
		        Id = 1,
		        Company = "Company A",
		        LastName = "Fenwick",
		        FirstName = "Laura",
		        EmailAddress = "laura.fenwick@mail.example",
		        JobTitle = "Owner",
		        BusinessPhone = "(123)555-0100",
		        FaxNumber = "(123)555-0101",
		        Address = new Address()
		        {
			        StreetNumber = "123 1st Street",
			        City = "Seattle",
			        Province = "WA",
			        PostalCode = "99999",
			        Country = "USA"
		        }
	        },

	        new Customer()
	        {
		        Id = 2,
		        Company = "Company B",
		        LastName = "Delvane Ortiz",
		        FirstName = "Marco",
		        EmailAddress = "marco.delvane@mail.example",
		        JobTitle = "Owner",
                BusinessPhone = "(123)555-0100",
                FaxNumber = "(123)555-0101",
        		Address = new Address()
		        {
			        StreetNumber = "123 2nd Street",
			        City = "Boston",
			        Province = "MA",
			        PostalCode = "99999",
			        Country = "USA"
		        }
	        },

	        new Customer()
	        {
		        Id = 3,
		        Company = "Company C",
		        LastName = "Harlow",
		        FirstName = "Oliver",
		        EmailAddress = "oliver.harlow@mail.example",
		        JobTitle = "Purchasing Representative",
                BusinessPhone = "(123)555-0100",
                FaxNumber = "(123)555-0101",
		        Address = new Address()
		        {
			        StreetNumber = "123 3rd Street",
			        City = "Los Angelas",
			        Province = "CA",
			        PostalCode = "99999",
			        Country = "USA"
		        }
	        },

	        new Customer()
	        {
		        Id = 4,
		        Company = "Company D",
		        LastName = "Quill",
		        FirstName = "Nadia",
		        EmailAddress = "nadia.quill@mail.example",
		        JobTitle = "Purchasing Manager",
                BusinessPhone = "(123)555-0100",
                FaxNumber = "(123)555-0101",
                Address = new Address()
		        {
			        StreetNumber = "123 4th Street",
			        City = "New York",
			        Province = "NY",
			        PostalCode = "99999",
			        Country = "USA"
		        }
	        },

	        new Customer()
	        {
		        Id = 5,
		        Company = "Company E",
		        LastName = "O’Carrick",
		        FirstName = "Simon",
		        EmailAddress = "simon.ocarrick@mail.example",
		        JobTitle = "Owner",
                BusinessPhone = "(123)555-0100",
                FaxNumber = "(123)555-0101",
                Address = new Address()
		        {
			        StreetNumber = "123 5th Street",
			        City = "Minneapolis",
			        Province = "MN",
			        PostalCode = "99999",
			        Country = "USA"
		        }
	        },

	        new Customer()
	        {
		        Id = 6,
		        Company = "Company F",
		        LastName = "Ibarra-Montes",
		        FirstName = "Rafael",
		        EmailAddress = "rafael.montes@mail.example",
		        JobTitle = "Purchasing Manager",
                BusinessPhone = "(123)555-0100",
                FaxNumber = "(123)555-0101",
                Address = new Address()
		        {
			        StreetNumber = "123 6th Street",
			        City = "Milwaukee",
			        Province = "WI",
			        PostalCode = "99999",
			        Country = "USA"
		        }
	        },

	        new Customer()
	        {
		        Id = 7,
		        Company = "Company G",
		        LastName = "Tao",
		        FirstName = "Wei-Lun",
		        EmailAddress = "weilun@mail.example",
		        JobTitle = "Owner",
                BusinessPhone = "(123)555-0100",
                FaxNumber = "(123)555-0101",
                Address = new Address()
		        {
			        StreetNumber = "123 7th Street",
			        City = "Boise",
			        Province = "ID",
			        PostalCode = "99999",
			        Country = "USA"
		        }
	        },

	        new Customer()
	        {
		        Id = 8,
		        Company = "Company H",
		        LastName = "Holmgren",
		        FirstName = "Grace",
		        EmailAddress = "grace.holmgren@mail.example",
		        JobTitle = "Purchasing Representative",
                BusinessPhone = "(123)555-0100",
                FaxNumber = "(123)555-0101",
                Address = new Address()
		        {
			        StreetNumber = "123 8th Street",
			        City = "Portland",
			        Province = "OR",
			        PostalCode = "99999",
			        Country = "USA"
		        }
	        },

	        new Customer()
	        {
		        Id = 9,
		        Company = "Company I",
		        LastName = "Eklund",
		        FirstName = "Lars",
		        EmailAddress = "lars.eklund@mail.example",
		        JobTitle = "Purchasing Manager",
                BusinessPhone = "(123)555-0100",
                FaxNumber = "(123)555-0101",
                Address = new Address()
		        {
			        StreetNumber = "123 9th Street",
			        City = "Salt Lake City",
			        Province = "UT",
			        PostalCode = "99999",
			        Country = "USA"
		        }
	        },

	        new Customer()
	        {
		        Id = 10,
		        Company = "Company J",
		        LastName = "Brenner",
		        FirstName = "Dieter",
		        EmailAddress = "Dieter.Brenner@mail.example",
		        JobTitle = "Purchasing Manager",
                BusinessPhone = "(123)555-0100",
                FaxNumber = "(123)555-0101",
                Address = new Address()
		        {
			        StreetNumber = "123 10th Street",
			        City = "Chicago",
			        Province = "IL",
			        PostalCode = "99999",
			        Country = "USA"
		        }
	        },

	        new Customer()
	        {
		        Id = 11,
		        Company = "Company K",
		        LastName = "Varga",
		        FirstName = "Felix",
		        EmailAddress = "Felix.Varga@mail.example",
		        JobTitle = "Purchasing Manager",
                BusinessPhone = "(123)555-0100",
                FaxNumber = "(123)555-0101",
                Address = new Address()
		        {
			        StreetNumber = "123 11th Street",
			        City = "Miami",
			        Province = "FL",
			        PostalCode = "99999",
			        Country = "USA"
		        }
	        },

	        new Customer()
	        {
		        Id = 12,
		        Company = "Company L",
		        LastName = "Caldwell",
		        FirstName = "Henry",
		        EmailAddress = "Henry.Caldwell@mail.example",
		        JobTitle = "Accounting Manager",
                BusinessPhone = "(123)555-0100",
                FaxNumber = "(123)555-0101",
                Address = new Address()
		        {
			        StreetNumber = "123 12th Street",
			        City = "Las Vegas",
			        Province = "NV",
			        PostalCode = "99999",
			        Country = "USA"
		        }
	        },

	        new Customer()
	        {
		        Id = 13,
		        Company = "Company M",
		        LastName = "Marais",
		        FirstName = "Ruben",
		        EmailAddress = "Ruben.Marais@mail.example",
		        JobTitle = "Purchasing Representative",
                BusinessPhone = "(123)555-0100",
                FaxNumber = "(123)555-0101",
                Address = new Address()
		        {
			        StreetNumber = "123 13th Street",
			        City = "Memphis",
			        Province = "TN",
			        PostalCode = "99999",
			        Country = "USA"
		        }
	        },

	        new Customer()
	        {
		        Id = 14,
		        Company = "Company N",
		        LastName = "Fontes",
		        FirstName = "Diego",
		        EmailAddress = "Ruben.Fontes@mail.example",
		        JobTitle = "Purchasing Representative",
                BusinessPhone = "(123)555-0100",
                FaxNumber = "(123)555-0101",
                Address = new Address()
		        {
			        StreetNumber = "123 14th Street",
			        City = "Denver",
			        Province = "CO",
			        PostalCode = "99999",
			        Country = "USA"
		        }
	        },

	        new Customer()
	        {
		        Id = 15,
		        Company = "Company O",
		        LastName = "Novotna",
		        FirstName = "Irena",
		        EmailAddress = "",
		        JobTitle = "Purchasing Manager",
                BusinessPhone = "(123)555-0100",
                FaxNumber = "(123)555-0101",
                Address = new Address()
		        {
			        StreetNumber = "123 15th Street",
			        City = "Honolulu",
			        Province = "HI",
			        PostalCode = "99999",
			        Country = "USA"
		        }
	        },

	        new Customer()
	        {
		        Id = 16,
		        Company = "Company P",
		        LastName = "Weissmann",
		        FirstName = "Tobias",
		        EmailAddress = "Tobias.Weissmann@mail.example",
		        JobTitle = "Purchasing Manager",
                BusinessPhone = "(123)555-0100",
                FaxNumber = "(123)555-0101",
                Address = new Address()
		        {
			        StreetNumber = "123 16th Street",
			        City = "San Francisco",
			        Province = "CA",
			        PostalCode = "99999",
			        Country = "USA"
		        }
	        },

	        new Customer()
	        {
		        Id = 17,
		        Company = "Company Q",
		        LastName = "Mercier",
		        FirstName = "Luc Antoine",
		        EmailAddress = "LucAntoine.Mercier@mail.example",
		        JobTitle = "Accounting Manager",
                BusinessPhone = "(123)555-0100",
                FaxNumber = "(123)555-0101",
                Address = new Address()
		        {
			        StreetNumber = "123 17th Street",
			        City = "Seattle",
			        Province = "WA",
			        PostalCode = "99999",
			        Country = "USA"
		        }
	        },

	        new Customer()
	        {
		        Id = 18,
		        Company = "Company R",
		        LastName = "Lambert Rossi",
		        FirstName = "Sophie",
                EmailAddress = "",
		        JobTitle = "Purchasing Assistant",
                BusinessPhone = "(123)555-0100",
                FaxNumber = "(123)555-0101",
                Address = new Address()
		        {
			        StreetNumber = "123 18th Street",
			        City = "Boston",
			        Province = "MA",
			        PostalCode = "99999",
			        Country = "USA"
		        }
	        },

	        new Customer()
	        {
		        Id = 19,
		        Company = "Company S",
		        LastName = "Huber",
		        FirstName = "Maximilian",
		        EmailAddress = "Huber",
		        JobTitle = "Accounting Assistant",
                BusinessPhone = "(123)555-0100",
                FaxNumber = "(123)555-0101",
                Address = new Address()
		        {
			        StreetNumber = "123 19th Street",
			        City = "Los Angelas",
			        Province = "CA",
			        PostalCode = "99999",
			        Country = "USA"
		        }
	        },

	        new Customer()
	        {
		        Id = 20,
		        Company = "Company T",
		        LastName = "Lindqvist",
		        FirstName = "Erik",
		        EmailAddress = "Erik.Lindqvist@mail.example",
		        JobTitle = "Accounting Assistant",
                BusinessPhone = "(123)555-0100",
                FaxNumber = "(123)555-0101",
                Address = new Address()
		        {
			        StreetNumber = "123 20th Street",
			        City = "New York",
			        Province = "NY",
			        PostalCode = "99999",
			        Country = "USA"
		        }
	        }
        };

        /// <summary>
        /// Eight orders with Ids 1 to 8. Each picks its customer by index into _customers, so
        /// _customers[10] is customer Id 11, not 10. The customers used are Ids 1, 11, 13, 16, 17,
        /// 19, 20 and 19 again, so customer Id 19 has two orders. ShipName and ShipAddress are set
        /// on their own, not derived from Customer, so nothing ties them to the customer record.
        /// The static constructor builds order lines that refer to these orders by index too.
        /// </summary>
        private static List<Order> _orders = new List<Order>()
        {
            new Order()
            {
                // ShippedDate and PaidDate accept null: order 4 has no PaidDate, and order 7 has
                // neither date. Status is assigned separately from the dates and cannot be
                // inferred from them; order 6 is New yet carries both dates, and order 4 is
                // Shipped with no PaidDate. Taxes and TaxRate are 0 on all eight orders, and
                // ShippingFee ranges from 30 to 200.
                Id = 1,
		        Customer = _customers[0],
		        OrderDate = new DateTime(2011,1,15),
		        ShippedDate = new DateTime(2011,1,22),
		        ShipName = "Mei Tan",
		        ShipAddress = new Address()
		        {
			        StreetNumber = "789 27th Street",
			        City = "Las Vegas",
			        Province = "NV",
			        PostalCode = "99999",
			        Country = "USA"
		        },
		        ShippingFee = 200,
		        Taxes = 0,
		        PaymentType = "Check",
		        PaidDate = new DateTime(2011,1,15),
		        TaxRate = 0,
		        Status = OrderStatus.Closed
            },

            new Order()
            {
                Id = 2,
		        Customer = _customers[10],
		        OrderDate = new DateTime(2011,1,1),
		        ShippedDate = new DateTime(2011,1,10),
		        ShipName = "Nadia Quill",
		        ShipAddress = new Address()
		        {
			        StreetNumber = "123 4th Street",
			        City = "New York",
			        Province = "NY",
			        PostalCode = "99999",
			        Country = "USA"
		        },
		        ShippingFee = 100,
		        Taxes = 0,
		        PaymentType = "Check",
		        PaidDate = new DateTime(2011,1,3),
		        TaxRate = 0,
		        Status = OrderStatus.Closed
            },

            new Order()
            {
                Id = 3,
		        Customer = _customers[12],
		        OrderDate = new DateTime(2011,2,10),
		        ShippedDate = new DateTime(2011,2,15),
		        ShipName = "Henry Caldwell",
		        ShipAddress = new Address()
		        {
			        StreetNumber = "123 12th Street",
			        City = "Portland",
			        Province = "OR",
			        PostalCode = "99999",
			        Country = "USA"
		        },
		        ShippingFee = 40,
		        Taxes = 0,
		        PaymentType = "Check",
		        PaidDate = new DateTime(2011,2,10),
		        TaxRate = 0,
		        Status = OrderStatus.Closed
            },

            new Order()
            {
                Id = 4,
		        Customer = _customers[15],
		        OrderDate = new DateTime(2011,2,3),
		        ShippedDate = new DateTime(2011,2,10),
		        ShipName = "Grace Holmgren",
		        ShipAddress = new Address()
		        {
			        StreetNumber = "123 8th Street",
			        City = "Chicago",
			        Province = "IL",
			        PostalCode = "99999",
			        Country = "USA"
		        },
		        ShippingFee = 30,
		        Taxes = 0,
		        PaymentType = "Check",
		        PaidDate = null,
		        TaxRate = 0,
		        Status = OrderStatus.Shipped
            },

            new Order()
            {
                Id = 5,
		        Customer = _customers[16],
		        OrderDate = new DateTime(2011,3,7),
		        ShippedDate = new DateTime(2011,3,10),
		        ShipName = "Ji Hye Park",
		        ShipAddress = new Address()
		        {
			        StreetNumber = "123 4th Street",
			        City = "Boise",
			        Province = "ID",
			        PostalCode = "99999",
			        Country = "USA"
		        },
		        ShippingFee = 200,
		        Taxes = 0,
		        PaymentType = "Check",
		        PaidDate = new DateTime(2011,3,7),
		        TaxRate = 0,
		        Status = OrderStatus.Shipped
            },

            new Order()
            {
                Id = 6,
		        Customer = _customers[18],
		        OrderDate = new DateTime(2011,3,8),
		        ShippedDate = new DateTime(2011,3,15),
		        ShipName = "Oliver Harlow",
		        ShipAddress = new Address()
		        {
			        StreetNumber = "789 29th Street",
			        City = "Seattle",
			        Province = "WA",
			        PostalCode = "99999",
			        Country = "USA"
		        },
		        ShippingFee = 30,
		        Taxes = 0,
		        PaymentType = "Check",
		        PaidDate = new DateTime(2011,3,8),
		        TaxRate = 0,
		        Status = OrderStatus.New
            },

            new Order()
            {
                Id = 7,
		        Customer = _customers[19],
		        OrderDate = new DateTime(2011,3,16),
		        ShippedDate = null,
		        ShipName = "Rohan Mehta",
		        ShipAddress = new Address()
		        {
			        StreetNumber = "123 3rd Street",
			        City = "Miami",
			        Province = "FL",
			        PostalCode = "99999",
			        Country = "USA"
		        },
		        ShippingFee = 100,
		        Taxes = 0,
		        PaymentType = "Check",
		        PaidDate = null,
		        TaxRate = 0,
		        Status = OrderStatus.New
            },

            new Order()
            {
                Id = 8,
		        Customer = _customers[18],
		        OrderDate = new DateTime(2011,3,21),
		        ShippedDate = new DateTime(2011,3,27),
		        ShipName = "Mei Tan",
		        ShipAddress = new Address()
		        {
			        StreetNumber = "123 6th Street",
			        City = "Denver",
			        Province = "CO",
			        PostalCode = "99999",
			        Country = "USA"
		        },
		        ShippingFee = 40,
		        Taxes = 0,
		        PaymentType = "Check",
		        PaidDate = new DateTime(2011,3,21),
		        TaxRate = 0,
		        Status = OrderStatus.Closed
            }
        };

        /// <summary>
        /// The single store instance, with only Address set here. Its Products collection is filled
        /// by the static constructor, which runs after this initializer. Store must therefore
        /// create a non-null Products collection itself, or the AddRange call there would throw.
        /// </summary>
        private static Store _store = new Store()
        {
            Address = new Address()
            {
                StreetNumber = "123 2nd Street",
                City = "Boston",
                Province = "MA",
                PostalCode = "99999",
                Country = "USA"
            },
        };

        /// <summary>
        /// Runs once, after every static field initializer above has finished, so _orders,
        /// _products and _store are all populated before any statement here reads them. It builds
        /// thirty OrderDetail objects with Ids 1 to 30, grouped by order in Id order, then fills
        /// the store's product collection. UnitPrice on each detail is read from the product's
        /// Price at this moment. If any statement here throws, DataAccess fails to initialize, and
        /// every later access throws TypeInitializationException.
        /// </summary>
        static DataAccess()
        {
            // Details 1 to 3 belong to order Id 1 (_orders[0]). Each detail pairs an order and a
            // product by list index and sets UnitPrice from that product's Price.
            new OrderDetail()
            {
                // _products[0] is product Id 1, priced 5.1, so UnitPrice is 5.1. With Quantity 30,
                // quantity times UnitPrice is 153, and Discount is 0.
                Id = 1,
		        Order = _orders[0],
		        Product = _products[0],
                Discount = 0,
                Quantity = 30,
                UnitPrice = _products[0].Price
            };
		
		    // This order draws from three categories. Index 0 falls in the first category run,
		    // index 10 (Id 11) in category index 1, and index 20 (Id 21) in category index 2.
		    new OrderDetail()
            {
                // _products[10] is Id 11, so UnitPrice becomes 28.69. With Quantity 50, quantity
                // times UnitPrice is 1434.5.
                Id = 2,
		        Order = _orders[0],
		        Product = _products[10],
                Discount = 0,
                Quantity = 50,
                UnitPrice = _products[10].Price
            };
		
		    // The first detail with a nonzero Discount. The Discount literals in this constructor
		    // have no M suffix, so they are double literals, unlike the decimal prices.
		    new OrderDetail()
            {
                // _products[20] is Id 21 at 55.49, so quantity times UnitPrice is 20 × 55.49 =
                // 1109.8, with Discount 0.10. Only details 3, 6, 7, 16 and 26 carry a nonzero
                // Discount.
                Id = 3,
		        Order = _orders[0],
		        Product = _products[20],
                Discount = 0.10,
                Quantity = 20,
                UnitPrice = _products[20].Price
            };

            // Details 4 to 7 belong to order Id 2 (_orders[1]). They use four consecutive
            // products, indexes 1 to 4, all in the first category run.
            new OrderDetail()
            {
                // _products[1] is Id 2 at 4.99. With Quantity 50, quantity times UnitPrice is
                // 249.5.
                Id = 4,
		        Order = _orders[1],
		        Product = _products[1],
                Discount = 0,
                Quantity = 50,
                UnitPrice = _products[1].Price
            };
		
		    // These indexes are consecutive with the previous detail's. Adding or removing a
		    // product near the top of _products would shift every one of these references to a
		    // different product.
		    new OrderDetail()
            {
                // _products[2] is Id 3 at 11.09. With Quantity 40, quantity times UnitPrice is
                // 443.6.
                Id = 5,
		        Order = _orders[1],
		        Product = _products[2],
                Discount = 0,
                Quantity = 40,
                UnitPrice = _products[2].Price
            };
		
		    // Discount 0.1 here and 0.10 in detail 3 are the same double value written two ways.
		    new OrderDetail()
            {
                // _products[3] is Id 4 at 12.59, ordered 130 times with Discount 0.1. Quantity
                // times UnitPrice is 1636.7.
                Id = 6,
		        Order = _orders[1],
		        Product = _products[3],
                Discount = 0.1,
                Quantity = 130,
                UnitPrice = _products[3].Price
            };
		
		    // The largest Discount in the data, 0.5, paired with the largest Quantity, 200.
		    new OrderDetail()
            {
                // _products[4] is Id 5 at 9.99, so quantity times UnitPrice is 200 × 9.99 = 1998.
                // This is the last detail for order Id 2.
                Id = 7,
		        Order = _orders[1],
		        Product = _products[4],
                Discount = 0.5,
                Quantity = 200,
                UnitPrice = _products[4].Price
            };

            // Details 8 and 9 belong to order Id 3 (_orders[2]). Indexes 15 and 16 are products
            // Ids 16 and 17, both in category index 1.
            new OrderDetail()
            {
                // _products[15] is Id 16 at 16.39. With Quantity 20 and no Discount, quantity
                // times UnitPrice is 327.8.
                Id = 8,
		        Order = _orders[2],
		        Product = _products[15],
                Discount = 0,
                Quantity = 20,
                UnitPrice = _products[15].Price
            };

            // Still order Id 3, which is Closed and has both dates set.
            new OrderDetail()
            {
                // _products[16] is Id 17 at 5.09. With 50 units, quantity times UnitPrice is
                // 254.5.
                Id = 9,
		        Order = _orders[2],
		        Product = _products[16],
                Discount = 0,
                Quantity = 50,
                UnitPrice = _products[16].Price
            };

            // Details 10 to 13 belong to order Id 4 (_orders[3]), which is Shipped with no
            // PaidDate. They use indexes 21 to 24, products Ids 22 to 25 in category index 2.
            new OrderDetail()
            {
                // _products[21] is Id 22 at 29.99. With Quantity 10, quantity times UnitPrice is
                // 299.9.
                Id = 10,
		        Order = _orders[3],
		        Product = _products[21],
                Discount = 0,
                Quantity = 10,
                UnitPrice = _products[21].Price
            };

            // Second detail of order Id 4; like every detail of this order, it has no Discount.
            new OrderDetail()
            {
                // _products[22] is Id 23 at 62.99. With Quantity 10, quantity times UnitPrice is
                // 629.9.
                Id = 11,
		        Order = _orders[3],
		        Product = _products[22],
                Discount = 0,
                Quantity = 10,
                UnitPrice = _products[22].Price
            };

            // Third detail of order Id 4, continuing the consecutive run of product indexes.
            new OrderDetail()
            {
                // _products[23] is Id 24 at 4.29. With Quantity 20, quantity times UnitPrice is
                // 85.8.
                Id = 12,
		        Order = _orders[3],
		        Product = _products[23],
                Discount = 0,
                Quantity = 20,
                UnitPrice = _products[23].Price
            };

            // Last detail of order Id 4.
            new OrderDetail()
            {
                // _products[24] is Id 25 at 3.89. With Quantity 5, quantity times UnitPrice is
                // 19.45.
                Id = 13,
		        Order = _orders[3],
		        Product = _products[24],
                Discount = 0,
                Quantity = 5,
                UnitPrice = _products[24].Price
            };

            // Details 14 to 16 belong to order Id 5 (_orders[4]). They use indexes 31 to 33,
            // products Ids 32 to 34 in category index 3.
            new OrderDetail()
            {
                // _products[31] is Id 32 at 46.49. With Quantity 30, quantity times UnitPrice is
                // 1394.7.
                Id = 14,
		        Order = _orders[4],
		        Product = _products[31],
                Discount = 0,
                Quantity = 30,
                UnitPrice = _products[31].Price
            };
		
		    // Second detail of order Id 5.
		    new OrderDetail()
            {
                // _products[32] is Id 33 at 29.89, one of the five products with a Description.
                // With Quantity 10, quantity times UnitPrice is 298.9.
                Id = 15,
		        Order = _orders[4],
		        Product = _products[32],
                Discount = 0,
                Quantity = 10,
                UnitPrice = _products[32].Price
            };
		
		    // The only detail of order Id 5 with a nonzero Discount.
		    new OrderDetail()
            {
                // _products[33] is Id 34 at 8.29, ordered 50 times with Discount 0.1. Quantity
                // times UnitPrice is 414.5.
                Id = 16,
		        Order = _orders[4],
		        Product = _products[33],
                Discount = 0.1,
                Quantity = 50,
                UnitPrice = _products[33].Price
            };

            // Details 17 and 18 belong to order Id 6 (_orders[5]). Indexes 42 and 43 are products
            // Ids 43 and 44 in category index 4.
            new OrderDetail()
            {
                // _products[42] is Id 43 at 43.79. With Quantity 10, quantity times UnitPrice is
                // 437.9.
                Id = 17,
		        Order = _orders[5],
		        Product = _products[42],
                Discount = 0,
                Quantity = 10,
                UnitPrice = _products[42].Price
            };
		
		    // Last detail of order Id 6.
		    new OrderDetail()
            {
                // _products[43] is Id 44 at 11.39. With Quantity 5, quantity times UnitPrice is
                // 56.95.
                Id = 18,
		        Order = _orders[5],
		        Product = _products[43],
                Discount = 0,
                Quantity = 5,
                UnitPrice = _products[43].Price
            };

            // Details 19 to 26 all belong to order Id 7 (_orders[6]), the order with neither
            // ShippedDate nor PaidDate. They use indexes 61 to 68, products Ids 62 to 69, all in
            // category index 6.
            new OrderDetail()
            {
                // _products[61] is Id 62 at 7.79. With Quantity 20, quantity times UnitPrice is
                // 155.8.
                Id = 19,
		        Order = _orders[6],
		        Product = _products[61],
                Discount = 0,
                Quantity = 20,
                UnitPrice = _products[61].Price
            };
		
		    // Order Id 7 has eight details, the most of any order.
		    new OrderDetail()
            {
                // _products[62] is Id 63 at 24.99. With Quantity 20, quantity times UnitPrice is
                // 499.8.
                Id = 20,
		        Order = _orders[6],
		        Product = _products[62],
                Discount = 0,
                Quantity = 20,
                UnitPrice = _products[62].Price
            };
		
		    // Third detail of order Id 7.
		    new OrderDetail()
            {
                // _products[63] is Id 64 at 44.09. With Quantity 10, quantity times UnitPrice is
                // 440.9.
                Id = 21,
		        Order = _orders[6],
		        Product = _products[63],
                Discount = 0,
                Quantity = 10,
                UnitPrice = _products[63].Price
            };
		
		    new OrderDetail()
            {
                // _products[64] is Id 65 at 5.49. With Quantity 10, quantity times UnitPrice is
                // 54.9.
                Id = 22,
		        Order = _orders[6],
		        Product = _products[64],
                Discount = 0,
                Quantity = 10,
                UnitPrice = _products[64].Price
            };
		
		    new OrderDetail()
            {
                // _products[65] is Id 66 at 9.49. With Quantity 10, quantity times UnitPrice is
                // 94.9.
                Id = 23,
		        Order = _orders[6],
		        Product = _products[65],
                Discount = 0,
                Quantity = 10,
                UnitPrice = _products[65].Price
            };
		
		    new OrderDetail()
            {
                // _products[66] is Id 67 at 28.29. With Quantity 20, quantity times UnitPrice is
                // 565.8.
                Id = 24,
		        Order = _orders[6],
		        Product = _products[66],
                Discount = 0,
                Quantity = 20,
                UnitPrice = _products[66].Price
            };
		
		    new OrderDetail()
            {
                // _products[67] is Id 68 at 3.89. With Quantity 10, quantity times UnitPrice is
                // 38.9.
                Id = 25,
		        Order = _orders[6],
		        Product = _products[67],
                Discount = 0,
                Quantity = 10,
                UnitPrice = _products[67].Price
            };
		
		    // The last detail of order Id 7, and the only one of its eight with a Discount.
		    new OrderDetail()
            {
                // _products[68] is Id 69 at 61.59, ordered 30 times with Discount 0.2. Quantity
                // times UnitPrice is 1847.7.
                Id = 26,
		        Order = _orders[6],
		        Product = _products[68],
                Discount = 0.2,
                Quantity = 30,
                UnitPrice = _products[68].Price
            };

            // Details 27 to 30 belong to order Id 8 (_orders[7]), the second order of customer Id
            // 19. Indexes 72 to 75 are products Ids 73 to 76 in category index 6.
            new OrderDetail()
            {
                // _products[72] is Id 73 at 42.19. With Quantity 20, quantity times UnitPrice is
                // 843.8.
                Id = 27,
		        Order = _orders[7],
		        Product = _products[72],
                Discount = 0,
                Quantity = 20,
                UnitPrice = _products[72].Price
            };
		
		    new OrderDetail()
            {
                // _products[73] is Id 74 at 10.89. Quantity 1 is the smallest in the data, so
                // quantity times UnitPrice equals the price.
                Id = 28,
		        Order = _orders[7],
		        Product = _products[73],
                Discount = 0,
                Quantity = 1,
                UnitPrice = _products[73].Price
            };
		
		    new OrderDetail()
            {
                // _products[74] is Id 75 at 11.29. With Quantity 10, quantity times UnitPrice is
                // 112.9.
                Id = 29,
		        Order = _orders[7],
		        Product = _products[74],
                Discount = 0,
                Quantity = 10,
                UnitPrice = _products[74].Price
            };
		
		    new OrderDetail()
            {
                // _products[75] is Id 76 at 7.29. With Quantity 50, quantity times UnitPrice is
                // 364.5. No detail refers to products Ids 77 to 80.
                Id = 30,
		        Order = _orders[7],
		        Product = _products[75],
                Discount = 0,
                Quantity = 50,
                UnitPrice = _products[75].Price
            };

            // All static fields are initialized by this point, so _products already holds its
            // eighty entries. They are added after whatever the new Store already held. Products
            // is touched nowhere else in this class.
            _store.Products.AddRange(_products);
        }

        /// <summary>
        /// Reads a resource embedded in the executing assembly, the one that contains DataAccess,
        /// and returns its full contents as a byte array. It is called from the _products
        /// initializer, so it runs during type initialization. A name that matches no resource
        /// makes GetManifestResourceStream return null, and the BinaryReader constructor then
        /// throws ArgumentNullException. That surfaces as TypeInitializationException on any later
        /// use of DataAccess.
        /// </summary>
        private static byte[] GetEmbeddedResource(string resourceName)
        {
            // The strings passed in from _products spell out the full manifest name: namespace,
            // folder path and file name joined by dots. A renamed or moved image needs its string
            // there changed to the exact new name.
            var stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
            // BinaryReader is used only for ReadBytes, which returns fewer bytes than requested
            // only when the stream ends first.
            var reader = new System.IO.BinaryReader(stream);

            // Stream.Length is the resource size in bytes, so one call returns the whole file. The
            // length is cast because ReadBytes takes an int count.
            return reader.ReadBytes((int) stream.Length);
        }

        /// <summary>
        /// Returns the one shared Store built during initialization. Repeated calls give the same
        /// instance, so changes made through it last as long as the static field does.
        /// </summary>
        public static Store GetStore()
        {
            return _store;
        }

        /// <summary>
        /// Returns the backing list itself, not a copy. Adding, removing or reordering through it
        /// changes what GetProductById, GetProductsWithDescription and later GetProducts calls see.
        /// Order details and categories were resolved by index during initialization, so later
        /// reordering does not change which product a detail holds.
        /// </summary>
        public static List<Product> GetProducts()
        {
            return _products;
        }

        /// <summary>
        /// Returns the backing list itself. Products took their Category from it by index during
        /// initialization, so reordering or replacing entries here later does not change any
        /// product's Category.
        /// </summary>
        public static List<ProductCategory> GetProductCategories()
        {
            return _productCategories;
        }

        /// <summary>
        /// Filters lazily with LINQ Where, so nothing is evaluated until the result is enumerated,
        /// and each enumeration rescans _products. Products added or edited in between are
        /// therefore included. A product passes only if Description is neither null nor empty, so
        /// whitespace-only text still passes. With the seeded data this yields Ids 1, 10, 19, 20
        /// and 33, in list order.
        /// </summary>
        public static IEnumerable<Product> GetProductsWithDescription()
        {
            return _products.Where(p => !string.IsNullOrEmpty(p.Description));
        }

        /// <summary>
        /// Linear scan by Id using SingleOrDefault. It returns default(Product) when no Id matches,
        /// for example 0 or 81 with the seeded data. It throws InvalidOperationException if two
        /// products share the Id; the seeded Ids 1 to 80 are distinct, but entries added through
        /// GetProducts are not checked.
        /// </summary>
        public static Product GetProductById(long id)
        {
            // SingleOrDefault keeps scanning after a match to rule out a second one, so every
            // lookup visits the whole list.
            return _products.SingleOrDefault(p => p.Id == id);
        }

        /// <summary>
        /// Returns the backing list of eight orders itself; any change made through it is what
        /// GetOrderById then searches.
        /// </summary>
        public static List<Order> GetOrders()
        {
            return _orders;
        }

        /// <summary>
        /// Same lookup rule as GetProductById, over _orders. It returns the default when no order
        /// has the Id, so GetOrderById(9) returns it with the seeded Ids 1 to 8. It throws
        /// InvalidOperationException when more than one order matches.
        /// </summary>
        public static Order GetOrderById(long id)
        {
            return _orders.SingleOrDefault(c => c.Id == id);
        }

        /// <summary>
        /// Matches on Id, not list position, so GetCustomerById(11) returns _customers[10], the
        /// customer of order Id 2. It returns the default when nothing matches and throws
        /// InvalidOperationException on duplicate Ids.
        /// </summary>
        public static Customer GetCustomerById(long id)
        {
            return _customers.SingleOrDefault(c => c.Id == id);
        }

        /// <summary>
        /// Returns the backing list of twenty customers itself. Orders keep the Customer assigned
        /// at initialization, so removing a customer from this list does not change any order's
        /// Customer.
        /// </summary>
        public static List<Customer> GetCustomers()
        {
            return _customers;
        }
    }
}
