/*
 * Gives a new player, outside tutorial worlds, a starting pickaxe and sword one second after
 * construction, adding each only if the backpack holds none of it. Static getters turn fixed
 * item-id lists into item clones the first time they are called and afterwards return that same
 * cached list. The caches are static, so every instance and caller shares them.
 */
using System.Collections;
using System.Collections.Generic;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using Utilities;
using Task = Utilities.Task;

namespace WELDAZO.Terraria
{
    public class SurvivalBackpackFiller
    {        
        private readonly IMainInstance _mainInstance;

        /// <summary>
        /// Constructing the object is what schedules the grant; the Task is not kept, and if the
        /// player is not new or the world is a tutorial nothing is scheduled.
        /// </summary>
        public SurvivalBackpackFiller(IPlayer player, IMainInstance mainInstance)
        {
            _mainInstance = mainInstance;
            
            if (player.PlayerData.IsNew && !mainInstance.World.WorldData.IsTutorial)
                new Task(AddItems(player), true);
        }

        /// <summary>
        /// Coroutine handed to the Task; it works on the player passed to the constructor, reading
        /// that backpack as it stands once the delay ends.
        /// </summary>
        private IEnumerator AddItems(IPlayer player)
        {
            // Waits one second of scaled game time before looking at the backpack.
            yield return new WaitForSeconds(1f);

            // Each item is checked on its own: a backpack with the pickaxe but no sword gets only
            // the sword, and one holding both gets nothing.
            if (player.Backpack.GetItemCount(ItemId.CopperPickaxe) == 0)
                player.Backpack.AddItem(ItemSet.GetItemClone(ItemId.CopperPickaxe, 1), 1, OriginOfItem.Generated, -1);
            
            if (player.Backpack.GetItemCount(ItemId.WoodenSword) == 0)
                player.Backpack.AddItem(ItemSet.GetItemClone(ItemId.WoodenSword, 1), 1, OriginOfItem.Generated, -1);
        }

        /// <summary>
        /// Ids behind GetMainTiles, written as numeric casts; list order becomes the order of the
        /// cached clones.
        /// </summary>
        private static readonly List<ItemId> _mainTiles = new List<ItemId>()
        {
            (ItemId)1, (ItemId)2, (ItemId)3, (ItemId)4, (ItemId)5, (ItemId)6,
            (ItemId)8, (ItemId)9, (ItemId)10, (ItemId)11, (ItemId)12, (ItemId)13, (ItemId)14,
            (ItemId)38, (ItemId)18, (ItemId)38, (ItemId)50, (ItemId)52, (ItemId)54, (ItemId)56, (ItemId)57, (ItemId)58,
            (ItemId)76, (ItemId)77, (ItemId)78, (ItemId)79, (ItemId)80, (ItemId)81,
            (ItemId)92,
            (ItemId)100, (ItemId)101, (ItemId)102, (ItemId)103, (ItemId)104, (ItemId)105,
            (ItemId)200, (ItemId)220, (ItemId)221, (ItemId)223, (ItemId)224, (ItemId)225, (ItemId)226, (ItemId)227,
            (ItemId)228, (ItemId)229, (ItemId)231, (ItemId)232, (ItemId)238, (ItemId)244,
            (ItemId)356, (ItemId)357, (ItemId)358, (ItemId)359, (ItemId)360,
            (ItemId)1001, (ItemId)1015, (ItemId)1021, (ItemId)1026, (ItemId)1030, (ItemId)1040, (ItemId)1041, (ItemId)1070,
            (ItemId)2600
        };
        
        /// <summary>
        /// Ids behind GetWallTiles, in cache order.
        /// </summary>
        private static readonly List<ItemId> _wallTiles = new List<ItemId>()
        {
            (ItemId)500, (ItemId)501, (ItemId)502, (ItemId)503, (ItemId)509, (ItemId)510, (ItemId)511, (ItemId)512,
            (ItemId)514, (ItemId)515, (ItemId)517, (ItemId)519, (ItemId)520, (ItemId)521, (ItemId)522, (ItemId)523,
            (ItemId)524, (ItemId)526, (ItemId)527, (ItemId)528, (ItemId)531, (ItemId)532, (ItemId)534, (ItemId)537,
            (ItemId)538, (ItemId)539, (ItemId)540, (ItemId)541, (ItemId)542, (ItemId)543, (ItemId)544, (ItemId)545,
            (ItemId)546, (ItemId)549, (ItemId)550, (ItemId)554, (ItemId)555, (ItemId)557, (ItemId)558, (ItemId)563
        };
        
        /// <summary>
        /// Ids behind GetTools, including both items AddItems grants.
        /// </summary>
        private static readonly List<ItemId> _tools = new List<ItemId>()
        {
            (ItemId)1319, (ItemId)2000, (ItemId)2001, (ItemId)2002, (ItemId)3115, (ItemId)284,
            (ItemId)3500, (ItemId)3900, (ItemId)3901, (ItemId)4000, (ItemId)4062, (ItemId)4068,
            
            (ItemId)92, (ItemId)2500, (ItemId)3020, (ItemId)3022, (ItemId)3024, (ItemId)3026, (ItemId)3027,
            ItemId.CopperPickaxe, (ItemId)3002, (ItemId)3004, (ItemId)3006, (ItemId)3007,
            ItemId.WoodenSword, (ItemId)3065, (ItemId)3067, (ItemId)3069, (ItemId)3071, (ItemId)3072,
            (ItemId)3100, (ItemId)3030, (ItemId)3032, (ItemId)3034, (ItemId)3036, (ItemId)3037,
            (ItemId)3073, (ItemId)3075, (ItemId)3077, (ItemId)3079, (ItemId)3080, (ItemId)3081,
            
            (ItemId)3039, (ItemId)4001, (ItemId)4002,
            (ItemId)3040, (ItemId)3048, (ItemId)3057,
            (ItemId)3042, (ItemId)3050, (ItemId)3059,
            (ItemId)3044, (ItemId)3052, (ItemId)3061,
            (ItemId)3046, (ItemId)3054, (ItemId)3063,
            (ItemId)3047, (ItemId)3055, (ItemId)3064,
            
            (ItemId)4250, (ItemId)4251, (ItemId)4252, (ItemId)4253, (ItemId)4254, (ItemId)4255, (ItemId)4256
        };
        
        /// <summary>
        /// Ids behind GetFurniture, in cache order.
        /// </summary>
        private static readonly List<ItemId> _furnitureTiles = new List<ItemId>()
        {
            (ItemId)201, (ItemId)202, (ItemId)203, (ItemId)206, (ItemId)210, (ItemId)211, (ItemId)213, (ItemId)214,
            (ItemId)250, (ItemId)300, (ItemId)4051, (ItemId)4053, (ItemId)4065, (ItemId)4100, (ItemId)4065, (ItemId)4069,
            (ItemId)4090, (ItemId)4091, (ItemId)4092
        };
        
        /// <summary>
        /// Public and kept by hand rather than built from the four private lists, whose contents
        /// differ from it; adding an id to a category list does not add it here, and the getters
        /// below read only the private lists. readonly fixes only the reference, so callers can
        /// still change the contents.
        /// </summary>
        public static readonly List<ItemId> AllItemIds = new List<ItemId>()
        {
            (ItemId)201, (ItemId)202, (ItemId)204, (ItemId)206, (ItemId)210, (ItemId)211, (ItemId)213, (ItemId)214,
            (ItemId)250, (ItemId)300, (ItemId)4051, (ItemId)4053, (ItemId)4065, (ItemId)4100, (ItemId)4065, (ItemId)4069,
            (ItemId)4090, (ItemId)4091, (ItemId)4092,
            
            (ItemId)1319, (ItemId)2000, (ItemId)2001, (ItemId)2002, (ItemId)3115, (ItemId)284,
            (ItemId)3500, (ItemId)3501, (ItemId)3900, (ItemId)3901, (ItemId)4000,
            (ItemId)3914, (ItemId)3910, (ItemId)3913, (ItemId)3911, (ItemId)3912,
            (ItemId)4062, (ItemId)4068,
            
            (ItemId)92, (ItemId)2500, (ItemId)3020, (ItemId)3022, (ItemId)3024, (ItemId)3026, (ItemId)3027,
            (ItemId)3115, (ItemId)3110, (ItemId)3111, (ItemId)3112, (ItemId)3113, (ItemId)3114,
            ItemId.CopperPickaxe, (ItemId)3002, (ItemId)3004, (ItemId)3006, (ItemId)3007,
            ItemId.WoodenSword, (ItemId)3065, (ItemId)3067, (ItemId)3069, (ItemId)3071, (ItemId)3072,
            (ItemId)3100, (ItemId)3030, (ItemId)3032, (ItemId)3034, (ItemId)3036, (ItemId)3037,
            (ItemId)3073, (ItemId)3075, (ItemId)3077, (ItemId)3079, (ItemId)3080, (ItemId)3081,
            
            (ItemId)3039, (ItemId)4001, (ItemId)4002,
            (ItemId)3040, (ItemId)3048, (ItemId)3057,
            (ItemId)3042, (ItemId)3050, (ItemId)3059,
            (ItemId)3044, (ItemId)3052, (ItemId)3061,
            (ItemId)3046, (ItemId)3054, (ItemId)3063,
            (ItemId)3047, (ItemId)3055, (ItemId)3064,
            
            (ItemId)4250, (ItemId)4251, (ItemId)4252, (ItemId)4253, (ItemId)4254, (ItemId)4255, (ItemId)4256,
            
            (ItemId)4272, (ItemId)4283, (ItemId)4257, (ItemId)4262, (ItemId)4267, (ItemId)4278,
            (ItemId)4288, (ItemId)4273, (ItemId)4284, (ItemId)4258, (ItemId)4263, (ItemId)4268,
            (ItemId)4279, (ItemId)4289, (ItemId)4274, (ItemId)4285, (ItemId)4259, (ItemId)4264,
            (ItemId)4269, (ItemId)4280, (ItemId)4290, (ItemId)4275, (ItemId)4286, (ItemId)4260,
            (ItemId)4265, (ItemId)4270, (ItemId)4281, (ItemId)4291, (ItemId)4276, (ItemId)4287,
            (ItemId)4261, (ItemId)4266, (ItemId)4271, (ItemId)4282, (ItemId)4292, (ItemId)4277,
            
            (ItemId)500, (ItemId)501, (ItemId)502, (ItemId)503, (ItemId)509, (ItemId)510, (ItemId)511, (ItemId)512,
            (ItemId)514, (ItemId)515, (ItemId)517, (ItemId)519, (ItemId)520, (ItemId)521, (ItemId)522, (ItemId)523,
            (ItemId)524, (ItemId)526, (ItemId)527, (ItemId)531, (ItemId)532, (ItemId)534, (ItemId)537,
            (ItemId)538, (ItemId)539, (ItemId)540, (ItemId)541, (ItemId)542, (ItemId)543, (ItemId)544, (ItemId)545,
            (ItemId)546, (ItemId)549, (ItemId)550, (ItemId)554, (ItemId)555, (ItemId)557, (ItemId)558, (ItemId)563,
            
            (ItemId)1, (ItemId)2, (ItemId)3, (ItemId)4, (ItemId)5, (ItemId)6,
            (ItemId)8, (ItemId)9, (ItemId)10, (ItemId)11, (ItemId)12, (ItemId)13, (ItemId)14,
            (ItemId)38, (ItemId)18, (ItemId)38, (ItemId)50, (ItemId)52, (ItemId)54, (ItemId)56, (ItemId)57, (ItemId)58,
            (ItemId)76, (ItemId)77, (ItemId)78, (ItemId)79, (ItemId)80, (ItemId)81,
            (ItemId)100, (ItemId)101, (ItemId)102, (ItemId)103, (ItemId)104, (ItemId)105,
            (ItemId)200, (ItemId)220, (ItemId)221, (ItemId)223, (ItemId)224, (ItemId)225, (ItemId)226, (ItemId)227,
            (ItemId)228, (ItemId)229, (ItemId)230, (ItemId)231, (ItemId)232, (ItemId)244,
            (ItemId)356, (ItemId)357, (ItemId)358, (ItemId)359, (ItemId)360,
            (ItemId)1001, (ItemId)1015, (ItemId)1021, (ItemId)1026, (ItemId)1030, (ItemId)1040, (ItemId)1041, (ItemId)1070,
            (ItemId)2600,
            
            (ItemId)3502, (ItemId)23, (ItemId)1010, (ItemId)110, (ItemId)3503, (ItemId)39, (ItemId)3600, (ItemId)3601
        };


        /// <summary>
        /// Static cache shared by all callers; an empty list means it has not been built.
        /// </summary>
        private static List<Item> _mainTileItems = new List<Item>();
        public static List<Item> GetMainTiles()
        {
            // If every clone comes back null the cache stays empty and the next call walks the
            // whole id list again.
            if (_mainTileItems.Count == 0)
            {
                for (int i = 0; i < _mainTiles.Count; i++)
                {
                    // One clone per list entry, so an id listed twice yields two items; ids for
                    // which ItemSet returns null are skipped, leaving the cache shorter than its
                    // id list.
                    Item item = ItemSet.GetItemClone(_mainTiles[i], 1);
                    if(item != null)
                    {
                        _mainTileItems.Add(item);
                    }
                }
            }
            // Returns the cache itself, not a copy: a caller that clears it makes the next call
            // rebuild, and one that adds or removes items changes what every later caller sees.
            return _mainTileItems;
        }

        private static List<Item> _wallTileItems = new List<Item>();
        /// <summary>
        /// Same lazy build as GetMainTiles, over the wall ids.
        /// </summary>
        public static List<Item> GetWallTiles()
        {
            if (_wallTileItems.Count == 0)
            {
                for (int i = 0; i < _wallTiles.Count; i++)
                {
                    Item item = ItemSet.GetItemClone(_wallTiles[i],1); 
                    if (item != null)
                    {
                        _wallTileItems.Add(item);
                    }
                }
            }
            return _wallTileItems;
        }

        private static List<Item> _toolItems = new List<Item>();
        /// <summary>
        /// Same lazy build over the tool ids; callers share the cached item instances rather than
        /// getting new ones per call.
        /// </summary>
        public static List<Item> GetTools()
        {
            if (_toolItems.Count == 0)
            {
                for (int i = 0; i < _tools.Count; i++)
                {
                    Item item = ItemSet.GetItemClone(_tools[i], 1);
                    if (item != null)
                    {
                        _toolItems.Add(item);
                    }
                }
            }
            return _toolItems;
        }

        private static List<Item> _furnitureItems = new List<Item>();
        /// <summary>
        /// Same lazy build over the furniture ids, with the same empty-means-unbuilt rule and
        /// shared returned list.
        /// </summary>
        public static List<Item> GetFurniture()
        {
            if (_furnitureItems.Count == 0)
            {
                for (int i = 0; i < _furnitureTiles.Count; i++)
                {
                    Item item = ItemSet.GetItemClone(_furnitureTiles[i], 1);
                    if (item != null)
                    {
                        _furnitureItems.Add(item);
                    }
                }
            }
            return _furnitureItems;
        }
    }
}
