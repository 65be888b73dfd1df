/*
 * Holds the game's crafting recipes grouped by crafting station, numbers them, and carries out
 * crafting against a player's backpack. The constructor runs each station list through LoadRecipes
 * in a fixed order, which stamps sequential ids and builds the combined list that GetRecipes
 * returns for CraftingStation.All. GetRecipe searches the station lists in that same order.
 * AllResourcesAvailable, AnyComponentAvailable and CheckOutputCount inspect the backpack without
 * changing it. Craft re-checks the inputs, consumes them in ProcessCraft, delivers the result
 * through GetResultItem and reports the outcome through OnCraft. Wood inputs built with the extra
 * true argument can be paid with any item whose id counts as a wood resource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using Terraria.Enums;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Crafting
{
    /// <summary>
    /// Each instance builds its own Recipe objects from the field initializers below and numbers
    /// them from zero in its constructor, so an id only identifies a recipe within the instance
    /// that assigned it.
    /// </summary>
    public class CraftManager
    {
        /// <summary>
        /// Raised by Craft after every attempt, with the recipe and whether it succeeded. It starts
        /// with an empty handler, so RaiseOnCraftResult can invoke it without a null check even
        /// when nobody has subscribed.
        /// </summary>
        public event Action<IRecipe, bool> OnCraft = (a, b) => { };

        /// <summary>
        /// Next id to hand out. LoadRecipes reads and increments it once per recipe, so ids run 0,
        /// 1, 2 and so on across all station lists, in the order the constructor loads them.
        /// </summary>
        private int _idCounter;

        #region Recipes

        /// <summary>
        /// Recipes that need no station. Each Recipe takes its input array, its result and its
        /// station. The optional third RecipeItem argument, true on the Wood inputs of the torch
        /// and campfire recipes here, lets any wood-resource item stand in for that input when
        /// checking and consuming. This list is loaded first, so its five recipes receive ids 0
        /// through 4.
        /// </summary>
        private List<IRecipe> _byHandRecipes = new List<IRecipe>()
        {
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),10)}, new RecipeItem(ItemSet.GetItem(ItemId.Workbench)), CraftingStation.ByHand),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Snow),1)}, new RecipeItem(ItemSet.GetItem(ItemId.Snowball),10), CraftingStation.ByHand),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),1)}, new RecipeItem(ItemSet.GetItem(ItemId.WoodenPlatform),2), CraftingStation.ByHand),

            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),1,true),new RecipeItem(ItemSet.GetItem(ItemId.Fat),1)}, new RecipeItem(ItemSet.GetItem(ItemId.Torch),3), CraftingStation.ByHand),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),10,true),new RecipeItem(ItemSet.GetItem(ItemId.Torch),5)}, new RecipeItem(ItemSet.GetItem(ItemId.Campfire)), CraftingStation.ByHand),
        };
        /// <summary>
        /// Workbench recipes, loaded second, so the first of them gets id 5. Most of the list is
        /// wall conversions in pairs: one block makes four walls and four walls turn back into one
        /// block, so a round trip returns the same amount, e.g. 1 Stone to 4 StoneWall back to 1
        /// Stone. Only the arrow, furnace and sawmill recipes here accept any wood resource for
        /// their Wood input.
        /// </summary>
        private List<IRecipe> _workbenchRecipes = new List<IRecipe>()
        {
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),10)}, new RecipeItem(ItemSet.GetItem(ItemId.WoodenSword)), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),12)}, new RecipeItem(ItemSet.GetItem(ItemId.WoodenSpear)), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),7)}, new RecipeItem(ItemSet.GetItem(ItemId.WoodenShortsword)), CraftingStation.Workbench),

            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),12)}, new RecipeItem(ItemSet.GetItem(ItemId.WoodenPickaxe)), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),8)}, new RecipeItem(ItemSet.GetItem(ItemId.WoodenHammer)), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),10)}, new RecipeItem(ItemSet.GetItem(ItemId.WoodenBow)), CraftingStation.Workbench),

            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),20)}, new RecipeItem(ItemSet.GetItem(ItemId.WoodenHelmet)), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),30)}, new RecipeItem(ItemSet.GetItem(ItemId.WoodenChestplate)), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),25)}, new RecipeItem(ItemSet.GetItem(ItemId.WoodenBoots)), CraftingStation.Workbench),

            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),1,true),new RecipeItem(ItemSet.GetItem(ItemId.Stone),1)}, new RecipeItem(ItemSet.GetItem(ItemId.WoodenArrow),25), CraftingStation.Workbench),

            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),6)}, new RecipeItem(ItemSet.GetItem(ItemId.WoodenDoorOpened)), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),4)}, new RecipeItem(ItemSet.GetItem(ItemId.WoodenChair)), CraftingStation.Workbench),

            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),8),new RecipeItem(ItemSet.GetItem(ItemId.IronBar),2)}, new RecipeItem(ItemSet.GetItem(ItemId.Chest_forest_1)), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),8)}, new RecipeItem(ItemSet.GetItem(ItemId.WoodenTable)), CraftingStation.Workbench),

            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Stone),20),new RecipeItem(ItemSet.GetItem(ItemId.Wood),4,true),new RecipeItem(ItemSet.GetItem(ItemId.Torch),3)}, new RecipeItem(ItemSet.GetItem(ItemId.Furnace)), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Snow),2)}, new RecipeItem(ItemSet.GetItem(ItemId.SnowBrick)), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Ice),2)}, new RecipeItem(ItemSet.GetItem(ItemId.IceBrick)), CraftingStation.Workbench),

            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.IronBar),5)}, new RecipeItem(ItemSet.GetItem(ItemId.IronAnvil)), CraftingStation.Workbench),

            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Dirt),1)}, new RecipeItem(ItemSet.GetItem(ItemId.DirtWall),4), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.DirtWall),4)}, new RecipeItem(ItemSet.GetItem(ItemId.Dirt),1), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Stone),1)}, new RecipeItem(ItemSet.GetItem(ItemId.StoneWall),4), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.StoneWall),4)}, new RecipeItem(ItemSet.GetItem(ItemId.Stone),1), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),1)}, new RecipeItem(ItemSet.GetItem(ItemId.WoodWall),4), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.WoodWall),4)}, new RecipeItem(ItemSet.GetItem(ItemId.Wood),1), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Granite),1)}, new RecipeItem(ItemSet.GetItem(ItemId.GraniteWall),4), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.GraniteWall),4)}, new RecipeItem(ItemSet.GetItem(ItemId.Granite),1), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Marble),1)}, new RecipeItem(ItemSet.GetItem(ItemId.MarbleWall),4), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.MarbleWall),4)}, new RecipeItem(ItemSet.GetItem(ItemId.Marble),1), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.PumpkinBlock),1)}, new RecipeItem(ItemSet.GetItem(ItemId.PumpkinWall),4), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.PumpkinWall),4)}, new RecipeItem(ItemSet.GetItem(ItemId.PumpkinBlock),1), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Glass),1)}, new RecipeItem(ItemSet.GetItem(ItemId.GlassWall),4), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.GlassWall),4)}, new RecipeItem(ItemSet.GetItem(ItemId.Glass),1), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.SandstoneBrick),1)}, new RecipeItem(ItemSet.GetItem(ItemId.SandstoneBrickWall),4), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.SandstoneBrickWall),4)}, new RecipeItem(ItemSet.GetItem(ItemId.SandstoneBrick),1), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.CopperBrick),1)}, new RecipeItem(ItemSet.GetItem(ItemId.CopperBrickWall),4), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.CopperBrickWall),4)}, new RecipeItem(ItemSet.GetItem(ItemId.CopperBrick),1), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.SilverBrick),1)}, new RecipeItem(ItemSet.GetItem(ItemId.SilverBrickWall),4), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.SilverBrickWall),4)}, new RecipeItem(ItemSet.GetItem(ItemId.SilverBrick),1), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.GoldBrick),1)}, new RecipeItem(ItemSet.GetItem(ItemId.GoldBrickWall),4), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.GoldBrickWall),4)}, new RecipeItem(ItemSet.GetItem(ItemId.GoldBrick),1), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.PlatinumBrick),1)}, new RecipeItem(ItemSet.GetItem(ItemId.PlatinumBrickWall),4), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.PlatinumBrickWall),4)}, new RecipeItem(ItemSet.GetItem(ItemId.PlatinumBrick),1), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.ObsidianBrick),1)}, new RecipeItem(ItemSet.GetItem(ItemId.ObsidianBrickWall),4), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.ObsidianBrickWall),4)}, new RecipeItem(ItemSet.GetItem(ItemId.ObsidianBrick),1), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.SnowBrick),1)}, new RecipeItem(ItemSet.GetItem(ItemId.SnowBrickWall),4), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.SnowBrickWall),4)}, new RecipeItem(ItemSet.GetItem(ItemId.SnowBrick),1), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.IceBrick),1)}, new RecipeItem(ItemSet.GetItem(ItemId.IceBrickWall),4), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.IceBrickWall),4)}, new RecipeItem(ItemSet.GetItem(ItemId.IceBrick),1), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.GrayBrick),1)}, new RecipeItem(ItemSet.GetItem(ItemId.GrayBrickWall),4), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.GrayBrickWall),4)}, new RecipeItem(ItemSet.GetItem(ItemId.GrayBrick),1), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.RedBrick),1)}, new RecipeItem(ItemSet.GetItem(ItemId.RedBrickWall),4), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.RedBrickWall),4)}, new RecipeItem(ItemSet.GetItem(ItemId.RedBrick),1), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.MudstoneBrick),1)}, new RecipeItem(ItemSet.GetItem(ItemId.MudstoneBrickWall),4), CraftingStation.Workbench),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.MudstoneBrickWall),4)}, new RecipeItem(ItemSet.GetItem(ItemId.MudstoneBrick),1), CraftingStation.Workbench),

            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),10,true),new RecipeItem(ItemSet.GetItem(ItemId.IronBar),2),new RecipeItem(ItemSet.GetItem(ItemId.Chain),1)}, new RecipeItem(ItemSet.GetItem(ItemId.Sawmill)), CraftingStation.Workbench),
        };
        /// <summary>
        /// Furnace recipes, which are also the table GetCookedItem searches. Two recipes take the
        /// same input, 2 Sand, and yield Glass and SandstoneBrick, so list order decides which one
        /// GetCookedItem returns. The ring entries form tiers per gem, each tier costing more of
        /// the same gem: 10, 30, 100, 200, 400 and 1000.
        /// </summary>
        private List<IRecipe> _furnaceRecipes = new List<IRecipe>()
        {
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.CopperOre),3)}, new RecipeItem(ItemSet.GetItem(ItemId.CopperBar)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.IronOre),3)}, new RecipeItem(ItemSet.GetItem(ItemId.IronBar)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.SilverOre),4)}, new RecipeItem(ItemSet.GetItem(ItemId.SilverBar)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.GoldOre),4)}, new RecipeItem(ItemSet.GetItem(ItemId.GoldBar)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.PlatinumOre),4)}, new RecipeItem(ItemSet.GetItem(ItemId.PlatinumBar)), CraftingStation.Furnace),

            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.CopperOre),1),new RecipeItem(ItemSet.GetItem(ItemId.Stone),1)}, new RecipeItem(ItemSet.GetItem(ItemId.CopperBrick)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.SilverOre),1),new RecipeItem(ItemSet.GetItem(ItemId.Stone),1)}, new RecipeItem(ItemSet.GetItem(ItemId.SilverBrick)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.GoldOre),1),new RecipeItem(ItemSet.GetItem(ItemId.Stone),1)}, new RecipeItem(ItemSet.GetItem(ItemId.GoldBrick)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.PlatinumOre),1),new RecipeItem(ItemSet.GetItem(ItemId.Stone),1)}, new RecipeItem(ItemSet.GetItem(ItemId.PlatinumBrick)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.ObsidianOre),2)}, new RecipeItem(ItemSet.GetItem(ItemId.ObsidianBrick)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Stone),2)}, new RecipeItem(ItemSet.GetItem(ItemId.GrayBrick)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Stone),1),new RecipeItem(ItemSet.GetItem(ItemId.Mud),1)}, new RecipeItem(ItemSet.GetItem(ItemId.MudstoneBrick)), CraftingStation.Furnace),

            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Sand),2)}, new RecipeItem(ItemSet.GetItem(ItemId.Glass)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Sand),2)}, new RecipeItem(ItemSet.GetItem(ItemId.SandstoneBrick)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Clay),2)}, new RecipeItem(ItemSet.GetItem(ItemId.RedBrick)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Glass),1)}, new RecipeItem(ItemSet.GetItem(ItemId.Bottle),2), CraftingStation.Furnace),

            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Sapphire),10)}, new RecipeItem(ItemSet.GetItem(ItemId.RegenerationRingCommon)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Sapphire),30)}, new RecipeItem(ItemSet.GetItem(ItemId.RegenerationRingUncommon)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Sapphire),100)}, new RecipeItem(ItemSet.GetItem(ItemId.RegenerationRingRare)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Sapphire),200)}, new RecipeItem(ItemSet.GetItem(ItemId.RegenerationRingAncient)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Sapphire),400)}, new RecipeItem(ItemSet.GetItem(ItemId.RegenerationRingEpic)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Sapphire),1000)}, new RecipeItem(ItemSet.GetItem(ItemId.RegenerationRingLegendary)), CraftingStation.Furnace),

            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Topaz),10)}, new RecipeItem(ItemSet.GetItem(ItemId.DefenceRingCommon)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Topaz),30)}, new RecipeItem(ItemSet.GetItem(ItemId.DefenceRingUncommon)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Topaz),100)}, new RecipeItem(ItemSet.GetItem(ItemId.DefenceRingRare)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Topaz),200)}, new RecipeItem(ItemSet.GetItem(ItemId.DefenceRingAncient)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Topaz),400)}, new RecipeItem(ItemSet.GetItem(ItemId.DefenceRingEpic)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Topaz),1000)}, new RecipeItem(ItemSet.GetItem(ItemId.DefenceRingLegendary)), CraftingStation.Furnace),

            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Emerald),10)}, new RecipeItem(ItemSet.GetItem(ItemId.AttackRingCommon)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Emerald),30)}, new RecipeItem(ItemSet.GetItem(ItemId.AttackRingUncommon)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Emerald),100)}, new RecipeItem(ItemSet.GetItem(ItemId.AttackRingRare)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Emerald),200)}, new RecipeItem(ItemSet.GetItem(ItemId.AttackRingAncient)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Emerald),400)}, new RecipeItem(ItemSet.GetItem(ItemId.AttackRingEpic)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Emerald),1000)}, new RecipeItem(ItemSet.GetItem(ItemId.AttackRingLegendary)), CraftingStation.Furnace),

            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Ruby),10)}, new RecipeItem(ItemSet.GetItem(ItemId.HealthRingCommon)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Ruby),30)}, new RecipeItem(ItemSet.GetItem(ItemId.HealthRingUncommon)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Ruby),100)}, new RecipeItem(ItemSet.GetItem(ItemId.HealthRingRare)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Ruby),200)}, new RecipeItem(ItemSet.GetItem(ItemId.HealthRingAncient)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Ruby),400)}, new RecipeItem(ItemSet.GetItem(ItemId.HealthRingEpic)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Ruby),1000)}, new RecipeItem(ItemSet.GetItem(ItemId.HealthRingLegendary)), CraftingStation.Furnace),

            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Amethyst),10)}, new RecipeItem(ItemSet.GetItem(ItemId.DoubleJumpRingCommon)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Amethyst),30)}, new RecipeItem(ItemSet.GetItem(ItemId.DoubleJumpRingUncommon)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Amethyst),100)}, new RecipeItem(ItemSet.GetItem(ItemId.DoubleJumpRingRare)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Amethyst),200)}, new RecipeItem(ItemSet.GetItem(ItemId.DoubleJumpRingAncient)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Amethyst),400)}, new RecipeItem(ItemSet.GetItem(ItemId.DoubleJumpRingEpic)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Amethyst),1000)}, new RecipeItem(ItemSet.GetItem(ItemId.DoubleJumpRingLegendary)), CraftingStation.Furnace),

            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Diamond),10)}, new RecipeItem(ItemSet.GetItem(ItemId.InvisibleRingCommon)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Diamond),30)}, new RecipeItem(ItemSet.GetItem(ItemId.InvisibleRingUncommon)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Diamond),100)}, new RecipeItem(ItemSet.GetItem(ItemId.InvisibleRingRare)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Diamond),200)}, new RecipeItem(ItemSet.GetItem(ItemId.InvisibleRingAncient)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Diamond),400)}, new RecipeItem(ItemSet.GetItem(ItemId.InvisibleRingEpic)), CraftingStation.Furnace),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Diamond),1000)}, new RecipeItem(ItemSet.GetItem(ItemId.InvisibleRingLegendary)), CraftingStation.Furnace),


        };
        /// <summary>
        /// Anvil recipes. Pickaxes, hammers and arrows take a flagged Wood input and so accept any
        /// wood resource. In the arrow recipes the wood comes second in the input array, which is
        /// also the order in which ProcessCraft consumes the inputs.
        /// </summary>
        private List<IRecipe> _anvilRecipes = new List<IRecipe>()
        {
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.IronBar),1)}, new RecipeItem(ItemSet.GetItem(ItemId.Chain),10), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.IronBar),3)}, new RecipeItem(ItemSet.GetItem(ItemId.Bucket)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Torch),4),new RecipeItem(ItemSet.GetItem(ItemId.CopperBar),4),new RecipeItem(ItemSet.GetItem(ItemId.Chain),1)}, new RecipeItem(ItemSet.GetItem(ItemId.CopperChandelier)), CraftingStation.Anvil),

            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),4,true),new RecipeItem(ItemSet.GetItem(ItemId.CopperBar),12)}, new RecipeItem(ItemSet.GetItem(ItemId.CopperPickaxe)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),3,true),new RecipeItem(ItemSet.GetItem(ItemId.CopperBar),10)}, new RecipeItem(ItemSet.GetItem(ItemId.CopperHammer)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.CopperBar),8)}, new RecipeItem(ItemSet.GetItem(ItemId.CopperBroadsword)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.CopperBar),7)}, new RecipeItem(ItemSet.GetItem(ItemId.CopperShortSword)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.CopperBar),12)}, new RecipeItem(ItemSet.GetItem(ItemId.CopperSpear)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.CopperBar),7)}, new RecipeItem(ItemSet.GetItem(ItemId.CopperBow)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.CopperBar),1),new RecipeItem(ItemSet.GetItem(ItemId.Wood),1,true)}, new RecipeItem(ItemSet.GetItem(ItemId.CopperArrow),25), CraftingStation.Anvil),

            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),4,true),new RecipeItem(ItemSet.GetItem(ItemId.IronBar),12)}, new RecipeItem(ItemSet.GetItem(ItemId.IronPickaxe)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),3,true),new RecipeItem(ItemSet.GetItem(ItemId.IronBar),10)}, new RecipeItem(ItemSet.GetItem(ItemId.IronHammer)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.IronBar),8)}, new RecipeItem(ItemSet.GetItem(ItemId.IronBroadsword)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.IronBar),7)}, new RecipeItem(ItemSet.GetItem(ItemId.IronShortSword)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.IronBar),12)}, new RecipeItem(ItemSet.GetItem(ItemId.IronSpear)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.IronBar),7)}, new RecipeItem(ItemSet.GetItem(ItemId.IronBow)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.IronBar),1),new RecipeItem(ItemSet.GetItem(ItemId.Wood),1,true)}, new RecipeItem(ItemSet.GetItem(ItemId.IronArrow),25), CraftingStation.Anvil),

            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),4,true),new RecipeItem(ItemSet.GetItem(ItemId.SilverBar),12)}, new RecipeItem(ItemSet.GetItem(ItemId.SilverPickaxe)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),3,true),new RecipeItem(ItemSet.GetItem(ItemId.SilverBar),10)}, new RecipeItem(ItemSet.GetItem(ItemId.SilverHammer)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.SilverBar),8)}, new RecipeItem(ItemSet.GetItem(ItemId.SilverBroadsword)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.SilverBar),7)}, new RecipeItem(ItemSet.GetItem(ItemId.SilverShortSword)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.SilverBar),12)}, new RecipeItem(ItemSet.GetItem(ItemId.SilverSpear)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.SilverBar),7)}, new RecipeItem(ItemSet.GetItem(ItemId.SilverBow)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.SilverBar),1),new RecipeItem(ItemSet.GetItem(ItemId.Wood),1,true)}, new RecipeItem(ItemSet.GetItem(ItemId.SilverArrow),25), CraftingStation.Anvil),

            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),4,true),new RecipeItem(ItemSet.GetItem(ItemId.GoldBar),12)}, new RecipeItem(ItemSet.GetItem(ItemId.GoldPickaxe)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),3,true),new RecipeItem(ItemSet.GetItem(ItemId.GoldBar),10)}, new RecipeItem(ItemSet.GetItem(ItemId.GoldHammer)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.GoldBar),8)}, new RecipeItem(ItemSet.GetItem(ItemId.GoldBroadsword)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.GoldBar),7)}, new RecipeItem(ItemSet.GetItem(ItemId.GoldShortSword)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.GoldBar),12)}, new RecipeItem(ItemSet.GetItem(ItemId.GoldSpear)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.GoldBar),7)}, new RecipeItem(ItemSet.GetItem(ItemId.GoldBow)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.GoldBar),1),new RecipeItem(ItemSet.GetItem(ItemId.Wood),1,true)}, new RecipeItem(ItemSet.GetItem(ItemId.GoldArrow),25), CraftingStation.Anvil),

            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),4,true),new RecipeItem(ItemSet.GetItem(ItemId.PlatinumBar),12)}, new RecipeItem(ItemSet.GetItem(ItemId.PlatinumPickaxe)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),3,true),new RecipeItem(ItemSet.GetItem(ItemId.PlatinumBar),10)}, new RecipeItem(ItemSet.GetItem(ItemId.PlatinumHammer)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.PlatinumBar),8)}, new RecipeItem(ItemSet.GetItem(ItemId.PlatinumBroadsword)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.PlatinumBar),7)}, new RecipeItem(ItemSet.GetItem(ItemId.PlatinumShortSword)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.PlatinumBar),12)}, new RecipeItem(ItemSet.GetItem(ItemId.PlatinumSpear)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.PlatinumBar),7)}, new RecipeItem(ItemSet.GetItem(ItemId.PlatinumBow)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.PlatinumBar),1),new RecipeItem(ItemSet.GetItem(ItemId.Wood),1,true)}, new RecipeItem(ItemSet.GetItem(ItemId.PlatinumArrow),25), CraftingStation.Anvil),

            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.CopperBar),15)}, new RecipeItem(ItemSet.GetItem(ItemId.CopperHelmet)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.CopperBar),25)}, new RecipeItem(ItemSet.GetItem(ItemId.CopperChestplate)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.CopperBar),20)}, new RecipeItem(ItemSet.GetItem(ItemId.CopperBoots)), CraftingStation.Anvil),

            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.IronBar),20)}, new RecipeItem(ItemSet.GetItem(ItemId.IronHelmet)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.IronBar),30)}, new RecipeItem(ItemSet.GetItem(ItemId.IronChestplate)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.IronBar),25)}, new RecipeItem(ItemSet.GetItem(ItemId.IronBoots)), CraftingStation.Anvil),

            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.SilverBar),20)}, new RecipeItem(ItemSet.GetItem(ItemId.SilverHelmet)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.SilverBar),30)}, new RecipeItem(ItemSet.GetItem(ItemId.SilverChestplate)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.SilverBar),25)}, new RecipeItem(ItemSet.GetItem(ItemId.SilverBoots)), CraftingStation.Anvil),

            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.GoldBar),25)}, new RecipeItem(ItemSet.GetItem(ItemId.GoldHelmet)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.GoldBar),35)}, new RecipeItem(ItemSet.GetItem(ItemId.GoldChestplate)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.GoldBar),30)}, new RecipeItem(ItemSet.GetItem(ItemId.GoldBoots)), CraftingStation.Anvil),

            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.PlatinumBar),25)}, new RecipeItem(ItemSet.GetItem(ItemId.PlatinumHelmet)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.PlatinumBar),35)}, new RecipeItem(ItemSet.GetItem(ItemId.PlatinumChestplate)), CraftingStation.Anvil),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.PlatinumBar),30)}, new RecipeItem(ItemSet.GetItem(ItemId.PlatinumBoots)), CraftingStation.Anvil),

        };
        /// <summary>
        /// Sawmill recipes. The Loom itself is made here, and the Bed needs Silk, which among these
        /// lists only the loom recipes produce.
        /// </summary>
        private List<IRecipe> _sawmillRecipes = new List<IRecipe>()
        {
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),12)}, new RecipeItem(ItemSet.GetItem(ItemId.Loom)), CraftingStation.Sawmill),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),20),new RecipeItem(ItemSet.GetItem(ItemId.Book),10)}, new RecipeItem(ItemSet.GetItem(ItemId.Bookcase)), CraftingStation.Sawmill),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),10),new RecipeItem(ItemSet.GetItem(ItemId.Glass),6),new RecipeItem(ItemSet.GetItem(ItemId.IronBar),3)}, new RecipeItem(ItemSet.GetItem(ItemId.GrandfatherClock)), CraftingStation.Sawmill),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),1)}, new RecipeItem(ItemSet.GetItem(ItemId.WoodenBeam),2), CraftingStation.Sawmill),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),1),new RecipeItem(ItemSet.GetItem(ItemId.Stone),1)}, new RecipeItem(ItemSet.GetItem(ItemId.PlankedWall),4), CraftingStation.Sawmill),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Wood),15),new RecipeItem(ItemSet.GetItem(ItemId.Silk),5)}, new RecipeItem(ItemSet.GetItem(ItemId.Bed)), CraftingStation.Sawmill),
        };
        /// <summary>
        /// Loom recipes: Cobweb becomes Silk, and Silk in turn becomes Banner.
        /// </summary>
        private List<IRecipe> _loomRecipes = new List<IRecipe>()
        {
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Cobweb),7)}, new RecipeItem(ItemSet.GetItem(ItemId.Silk)), CraftingStation.Loom),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Silk),3)}, new RecipeItem(ItemSet.GetItem(ItemId.Banner)), CraftingStation.Loom)
        };
        /// <summary>
        /// Empty, so loading it assigns no ids and GetRecipes(CraftingStation.AlchemyTable) returns
        /// an empty list. Craft still applies a 0.33 keep chance to any recipe whose station is
        /// AlchemyTable.
        /// </summary>
        private List<IRecipe> _alchemyTableRecipes = new List<IRecipe>()
        {
           
        };
        /// <summary>
        /// Potion recipes. The second consumes two LesserHealingPotion made by the first, so one
        /// run of the second recipe costs 2 Mushroom, 2 Fat and 2 Bottle across both crafts.
        /// </summary>
        private List<IRecipe> _placedBottleRecipes = new List<IRecipe>()
        {
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Mushroom),1),new RecipeItem(ItemSet.GetItem(ItemId.Fat),2), new RecipeItem(ItemSet.GetItem(ItemId.Bottle),2) }, new RecipeItem(ItemSet.GetItem(ItemId.LesserHealingPotion),2), CraftingStation.PlacedBottle),
            new Recipe(new[] {new RecipeItem(ItemSet.GetItem(ItemId.Mushroom),1),new RecipeItem(ItemSet.GetItem(ItemId.LesserHealingPotion),2) }, new RecipeItem(ItemSet.GetItem(ItemId.HealingPotion)), CraftingStation.PlacedBottle),
        };
        
        #endregion

        /// <summary>
        /// Every recipe from all station lists, in load order, filled only by LoadRecipes. It holds
        /// the same Recipe objects as the station lists rather than copies, so both views show the
        /// same ids.
        /// </summary>
        private List<IRecipe> _allRecipes = new List<IRecipe>();
        
        /// <summary>
        /// Field initializers, including every recipe list and _allRecipes, have already run before
        /// this body, so LoadRecipes sees the full lists.
        /// </summary>
        public CraftManager()
        {
            // The call order fixes the ids. Inserting a recipe into an earlier list, or reordering
            // these calls, shifts the id of every recipe loaded after it, so any stored id would
            // then name a different recipe.
            LoadRecipes(_byHandRecipes);
            LoadRecipes(_workbenchRecipes);
            LoadRecipes(_furnaceRecipes);
            LoadRecipes(_anvilRecipes);
            LoadRecipes(_sawmillRecipes);
            LoadRecipes(_loomRecipes);
            LoadRecipes(_alchemyTableRecipes);
            LoadRecipes(_placedBottleRecipes);
        }

        /// <summary>
        /// Returns the manager's own list for the station, not a copy, so a caller that adds or
        /// removes entries changes what later calls see. A recipe added that way also skips
        /// LoadRecipes, so it is neither numbered nor put into _allRecipes.
        /// </summary>
        public List<IRecipe> GetRecipes(CraftingStation craftingStation)
        {
            // Each station value maps to exactly one backing list, the same one the constructor
            // loaded.
            switch (craftingStation)
            {
                case CraftingStation.ByHand:
                    return _byHandRecipes;

                case CraftingStation.Workbench:
                    return _workbenchRecipes;

                case CraftingStation.Furnace:
                    return _furnaceRecipes;

                case CraftingStation.Anvil:
                    return _anvilRecipes;

                case CraftingStation.Sawmill:
                    return _sawmillRecipes;

                case CraftingStation.Loom:
                    return _loomRecipes;

                case CraftingStation.AlchemyTable:
                    return _alchemyTableRecipes;

                case CraftingStation.PlacedBottle:
                    return _placedBottleRecipes;

                // All yields the combined list in load order: by-hand, workbench, furnace, anvil,
                // sawmill, loom, alchemy table, placed bottle.
                case CraftingStation.All:
                    return _allRecipes;
            }

            // A station without a case here gets a fresh empty list, so callers never receive
            // null. Changes to that list are lost.
            return new List<IRecipe>();
        }
        /// <summary>
        /// Searches the station lists in the same order the constructor loaded them and returns the
        /// first recipe whose Id matches. For example, id 0 finds the first by-hand entry, the
        /// Workbench recipe. The search is linear in the total number of recipes.
        /// </summary>
        public IRecipe GetRecipe(int id)
        {
            // Each loop returns on its first match, so later lists are never scanned once the id
            // is found.
            foreach (var iRecipe in _byHandRecipes)
                if (iRecipe.Id == id)
                    return iRecipe;
            foreach (var iRecipe in _workbenchRecipes)
                if (iRecipe.Id == id)
                    return iRecipe;
            foreach (var iRecipe in _furnaceRecipes)
                if (iRecipe.Id == id)
                    return iRecipe;
            foreach (var iRecipe in _anvilRecipes)
                if (iRecipe.Id == id)
                    return iRecipe;
            foreach (var iRecipe in _sawmillRecipes)
                if (iRecipe.Id == id)
                    return iRecipe;
            foreach (var iRecipe in _loomRecipes)
                if (iRecipe.Id == id)
                    return iRecipe;
            foreach (var iRecipe in _alchemyTableRecipes)
                if (iRecipe.Id == id)
                    return iRecipe;
            foreach (var iRecipe in _placedBottleRecipes)
                if (iRecipe.Id == id)
                    return iRecipe;
            // Null when no recipe in these lists has the id, so callers must handle a missing
            // result.
            return null;
        }
        /// <summary>
        /// Maps a raw furnace ingredient to the item it cooks into, using the furnace list only.
        /// </summary>
        public Item GetCookedItem(Item input)
        {
            // Picks the first furnace recipe that lists the input's ItemId among its inputs,
            // whatever the count. With CopperOre that is the CopperBar recipe, which comes before
            // the CopperBrick one. With Sand it is Glass rather than SandstoneBrick.
            var recipe = _furnaceRecipes.FirstOrDefault(r => r.InputItems.FirstOrDefault(i => i.Item.ItemId == input.ItemId) != null);

            // If no furnace recipe uses the item, recipe is null and this line throws, so the
            // input must be a furnace ingredient. Only the item type is returned; the recipe's
            // output count is dropped.
            return recipe.ResultItem.Item;
        }
        /// <summary>
        /// Returns true and changes the backpack only when every input is covered. In either case
        /// it raises OnCraft with the same outcome it returns.
        /// </summary>
        public bool Craft(IPlayer player, IRecipe recipe, IMainInstance mainInstance)
        {
            // The check runs here again even if a caller already asked, so Craft never consumes
            // inputs that the backpack cannot cover.
            if (AllResourcesAvailable(player, recipe.InputItems))
            {
                // Zero means every input is consumed.
                var chanceToKeepResource = 0f;
                // Alchemy table recipes get a 0.33 chance per input for that input to be kept
                // instead of consumed. Every other station consumes all inputs.
                if (recipe.CraftingStation == CraftingStation.AlchemyTable)
                    chanceToKeepResource = 0.33f;
                // Inputs are consumed and the result is delivered before the event fires, so
                // OnCraft handlers see the updated backpack.
                ProcessCraft(player, recipe, mainInstance, chanceToKeepResource);
                RaiseOnCraftResult(recipe, true);
                return true;
            }

            // Failure still raises OnCraft, with false, and leaves the backpack untouched.
            RaiseOnCraftResult(recipe, false);
            return false;
        }
        /// <summary>
        /// Public, so code outside this class can fire OnCraft with its own recipe and outcome.
        /// </summary>
        public void RaiseOnCraftResult(IRecipe recipe, bool success)
        {
            OnCraft(recipe, success);
        }
        /// <summary>
        /// Checks each component on its own. It sums StackCount over every backpack entry the
        /// component accepts and fails as soon as one component's total is below its Count. An
        /// empty component collection passes.
        /// </summary>
        public bool AllResourcesAvailable(IPlayer player, IReadOnlyCollection<RecipeItem> craftComponents)
        {
            // Components are tested in recipe order, and the first shortfall ends the check.
            foreach (var comp in craftComponents)
            {
                // Reset for each component, so totals never carry over between components.
                var available = 0;
                foreach (var item in player.Backpack.Items)
                {
                    // Items may hold null entries; those are skipped.
                    if (item == null)
                        continue;

                    // && binds tighter than ||, so an entry counts if it is the exact item, or if
                    // the component is flagged, the component's item is a wood resource and the
                    // entry is a wood resource too. Example: the torch recipe wants 1 flagged
                    // Wood, and a backpack with no Wood but a stack of another wood-resource item
                    // passes.
                    if (item.ItemId == comp.Item.ItemId || comp.UseSameComponents && comp.Item.ItemId.IsWoodResource() && item.ItemId.IsWoodResource())
                        available += item.StackCount;
                }

                // Example: Campfire needs 10 flagged Wood. Stacks of 6 Wood and 3 of another wood
                // resource total 9, so this returns false.
                if (available < comp.Count)
                    return false;
            }

            return true;
        }
        /// <summary>
        /// Answers whether the backpack holds any entry for any component, ignoring counts. It
        /// returns true on the first hit and false for an empty collection or a backpack with no
        /// matching entry. The matching rule is the same as in AllResourcesAvailable, written as
        /// two separate tests.
        /// </summary>
        public bool AnyComponentAvailable(IPlayer player, IReadOnlyCollection<RecipeItem> craftComponents)
        {
            foreach (var comp in craftComponents)
            {
                foreach (var item in player.Backpack.Items)
                {
                    if (item == null)
                        continue;

                    // An exact ItemId match suffices, even for a single item against a component
                    // needing many.
                    if (item.ItemId == comp.Item.ItemId)
                    {
                        return true;
                    }

                    // A flagged wood component is satisfied by any wood-resource entry, as in
                    // AllResourcesAvailable.
                    if (comp.UseSameComponents && comp.Item.ItemId.IsWoodResource() && item.ItemId.IsWoodResource())
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Computes how many times the recipe can be crafted from the current backpack. The result
        /// is the smallest whole quotient of each component's backpack total divided by its Count.
        /// It counts crafts, not produced items: the torch recipe yields 3 torches per craft but
        /// still counts once per craft. Nothing is reserved or removed.
        /// </summary>
        public int CheckOutputCount(IPlayer player, IReadOnlyCollection<RecipeItem> craftComponents)
        {
            // Holds the running minimum. 0 means no component has been measured yet.
            var res = 0;

            // Returning early here guarantees that every quotient below is at least 1, which is
            // what lets 0 serve as the not-yet-set marker for res.
            if (!AllResourcesAvailable(player, craftComponents))
                return 0;

            var sameItemsAmount = 0;
            foreach (var comp in craftComponents)
            {
                // Reset per component. Declaring it outside the loop carries no value between
                // components.
                sameItemsAmount = 0;
                foreach (var item in player.Backpack.Items)
                {
                    if (item == null)
                        continue;

                    // Same matching rule as AllResourcesAvailable. The continue statements end the
                    // tests for an entry once it has been counted.
                    if (item.ItemId == comp.Item.ItemId)
                    {
                        sameItemsAmount += item.StackCount;
                        continue;
                    }

                    if (comp.UseSameComponents && comp.Item.ItemId.IsWoodResource() && item.ItemId.IsWoodResource())
                    {
                        sameItemsAmount += item.StackCount;
                        continue;
                    }
                }

                // Integer division floors each quotient, and res keeps the minimum. Example: Torch
                // needs 1 flagged Wood and 1 Fat; with 5 wood-resource items and 3 Fat the
                // quotients are 5 and 3, giving 3. The furnace recipe, needing 20 Stone, 4 flagged
                // Wood and 3 Torch, with 45, 9 and 10 in the backpack gives quotients 2, 2 and 3,
                // so 2.
                if (res == 0 || res > sameItemsAmount / comp.Count)
                    res = sameItemsAmount / comp.Count;
            }

            // Stays 0 for an empty collection, since the loop never runs.
            return res;
        }

        /// <summary>
        /// Removes each input from the backpack in recipe order, rolling chanceToKeep once per
        /// input, then creates the result. An unflagged input is removed with one RemoveItem call
        /// for the recipe's item. A flagged input is taken stack by stack from the accepted
        /// entries, in slot order. It assumes the caller has already confirmed that the inputs are
        /// available.
        /// </summary>
        private void ProcessCraft(IPlayer player, IRecipe recipe, IMainInstance mainInstance, float chanceToKeep)
        {
            foreach (var item in recipe.InputItems)
            {
                // A roll below chanceToKeep skips this input entirely, keeping its whole Count
                // rather than part of it. Craft passes 0 for every station except AlchemyTable.
                if (RandomManager.NextFloat() < chanceToKeep)
                {
                    Debug.Log($"Saved item {item.Item.ItemId}, Count {item.Count}");
                    continue;
                }

                if (item == null)
                    continue;

                // An unflagged input accepts only its exact item, so one Backpack.RemoveItem call
                // with the recipe item and Count covers it.
                if (!item.UseSameComponents)
                {
                    player.Backpack.RemoveItem(item.Item, item.Count);
                }
                else
                {
                    // Holds the amount still owed for this input.
                    var count = item.Count;
                    // Items.Count is read on every pass, so the bound follows the list if removals
                    // change its size.
                    for (int i = 0; i < player.Backpack.Items.Count; i++)
                    {
                        var bItem = player.Backpack.Items[i];

                        if (bItem == null)
                            continue;

                        // Same acceptance rule as AllResourcesAvailable, so the stacks taken here
                        // are the ones that were counted there.
                        if (bItem.ItemId == item.Item.ItemId || item.UseSameComponents && item.Item.ItemId.IsWoodResource() && bItem.ItemId.IsWoodResource())
                        {
                            // This stack covers what is still owed, so only that amount is removed
                            // and the search for this input ends. For example, owing 4 against a
                            // stack of 7 removes 4.
                            if (bItem.StackCount >= count)
                            {
                                // An exact match is removed through the recipe's item, and a
                                // substitute through the backpack's own entry bItem. That way the
                                // removal targets the wood type actually held rather than the
                                // recipe's Wood.
                                if (bItem.ItemId == item.Item.ItemId)
                                {
                                    player.Backpack.RemoveItem(item.Item, count);
                                }
                                else
                                {
                                    player.Backpack.RemoveItem(bItem, count);
                                }

                                break;
                            }

                            // Otherwise the whole stack is removed, using the same
                            // exact-or-substitute split.
                            if (bItem.ItemId == item.Item.ItemId)
                            {
                                player.Backpack.RemoveItem(item.Item, player.Backpack.Items[i].StackCount);
                            }
                            else
                            {
                                player.Backpack.RemoveItem(bItem, bItem.StackCount);
                            }
                            count -= bItem.StackCount;
                            // Stepping i back makes the loop look at the same index again. If
                            // emptying the stack removed its entry and later entries shifted down,
                            // the next entry is therefore not skipped; a slot left null is skipped
                            // on the revisit.
                            i--;
                            continue;
                        }
                    }
                }
            }

            // Inputs are removed before the result is made, so the space check in GetResultItem
            // runs against the backpack after consumption.
            var resultId = recipe.ResultItem;
            GetResultItem(player, resultId.Item.ItemId, resultId.Count, mainInstance);
        }

        /// <summary>
        /// Delivers the crafted result in one piece, either into the backpack or out into the
        /// world.
        /// </summary>
        private void GetResultItem(IPlayer player, ItemId itemId, int count, IMainInstance mainInstance)
        {
            // A fresh clone with the recipe's output count, so the recipe's own RecipeItem is
            // never handed out.
            var item = ItemSet.GetItemClone(itemId, count);

            // Only when Helper.CanSwapCount reports room for the full stack is it added to the
            // backpack, tagged OriginOfItem.Craft. Otherwise the whole stack goes to
            // Helper.ThrowItem, and none of it is added here.
            if (Helper.CanSwapCount(item, player.Backpack) >= item.StackCount)
                player.Backpack.AddItem(item, item.StackCount, OriginOfItem.Craft);
            else
                Helper.ThrowItem(player, item, mainInstance, 0);
        }

        /// <summary>
        /// Stamps each recipe with the next id and appends it to _allRecipes. Calling it twice on
        /// the same list would renumber those recipes and add them to _allRecipes a second time.
        /// </summary>
        private void LoadRecipes(List<IRecipe> recipes)
        {
            foreach (var recipe in recipes)
            {
                // SetId comes before the increment, so the first recipe loaded gets 0 and each
                // later one gets the previous id plus one.
                recipe.SetId(_idCounter);
                _idCounter++;
                // Appending in load order keeps _allRecipes sorted by the ids just assigned.
                _allRecipes.Add(recipe);
            }
        }
    }
}
