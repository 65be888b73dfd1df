/*
 * Registers chest tile entities at world positions through the base tile-entity manager and builds
 * random chest contents for each world layer. Registration creates a Chest from a position and
 * tile id, passes it to the base manager, and reports failure when the entity is not a Chest.
 * Loading from a save goes to the base manager directly and skips that check. GetLoot chooses a
 * common table and a rare table by layer. It fills one new list from the common table through
 * Helper.GetLoot and then appends one rare item. The eight loot tables are static, so every
 * ChestManager instance reads the same data.
 */
using System.Collections.Generic;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.WorldDatas;
using Terraria.Enums;
using UnityEngine;
using Utilities;
using WELDAZO.Terraria.Loot;

namespace WELDAZO.Terraria.Entities.Tiles
{
    /// <summary>
    /// Adds chest creation, the Chest type check and loot generation on top of the base tile-entity
    /// manager. Registering and unregistering are forwarded to the base class.
    /// </summary>
    public class ChestManager : BaseTileEntityManager
    {
        /// <summary>
        /// The main instance goes only to the base constructor; this class keeps no field of its
        /// own for it.
        /// </summary>
        public ChestManager(IMainInstance mainInstance) : base(mainInstance)
        {
        }

        /// <summary>
        /// Builds a new Chest from the position and tile id and sends it through the checked
        /// overload below. The result is the one that overload returns, which for a Chest is the
        /// base registration result.
        /// </summary>
        public override bool RegisterEntity(Vector2i worldPos, ItemId tileId)
        {
            var chest = new Chest(worldPos, tileId);
            return RegisterEntity(chest, worldPos);
        }

        public override bool RegisterEntity(ITileEntity entity, Vector2i worldPos)
        {
            // The base registration runs before the type check. A non-Chest entity has therefore
            // already been handed to the base manager by the time this method logs the error and
            // returns false.
            var result = base.RegisterEntity(entity, worldPos);
            var chest = entity as Chest;
            if (chest == null)
            {
                Debug.LogError($"RegisterChest: entity is not a chest, entity type - {entity.GetType()}");
                return false;
            }

            // For a Chest, the value passed back is whatever the base reported, so a failed base
            // registration still returns false here.
            return result;
        }

        /// <summary>
        /// Restores a chest from saved data. The new Chest goes straight to base.RegisterEntity and
        /// does not pass through this class's override, so no type check or error log runs on this
        /// path. The entity is always a Chest here anyway.
        /// </summary>
        public override bool RegisterFromSave(IChunk chunk, Vector2i worldPos, ItemId tileId)
        {
            var chest = new Chest(worldPos, tileId);
            return base.RegisterEntity(chest, worldPos);
        }

        /// <summary>
        /// Removes whatever the base manager holds at worldPos and narrows the result to a Chest.
        /// </summary>
        public override ITileEntity UnregisterEntity(Vector2i worldPos)
        {
            // The pattern match fails both when the base returns null and when it returns an
            // entity that is not a Chest. Callers get null in either case, and only a Chest
            // instance is ever returned.
            if (!(base.UnregisterEntity(worldPos) is Chest chest))
            {
                return null;
            }

            return chest;
        }

        /// <summary>
        /// Produces the contents for one chest in the given layer. Each call creates a new list, so
        /// callers own the result and the static tables are never handed out.
        /// </summary>
        public List<Item> GetLoot(WorldLayer layer)
        {
            var list = new List<Item>();
            // Every layer case pairs one common table with one rare table in the same two steps. A
            // new layer needs both tables and a case here, or it falls through to default.
            switch (layer)
            {
                case WorldLayer.Surface:
                    {
                        // Common items are added to the same list through Helper.GetLoot. How many
                        // entries it adds, and how it uses each entry's Probability, is decided
                        // there and not here.
                        Helper.GetLoot(SurfaceCommonChest, ref list);
                        // GetRareLoot is the last call to touch the list, and it appends with Add.
                        // The rare item is therefore the final element of the returned list for
                        // these four layers.
                        GetRareLoot(SurfaceRareChest, ref list);
                    }
                    break;
                case WorldLayer.Underground:
                    {
                        Helper.GetLoot(UndergroundCommonChest, ref list);
                        GetRareLoot(UndergroundRareChest, ref list);
                    }
                    break;
                case WorldLayer.Caverns:
                    {
                        Helper.GetLoot(CavernsCommonChest, ref list);
                        GetRareLoot(CavernsRareChest, ref list);
                    }
                    break;
                case WorldLayer.Underworld:
                    {
                        Helper.GetLoot(UnderworldCommonChest, ref list);
                        GetRareLoot(UnderworldRareChest, ref list);
                    }
                    break;
                // Any WorldLayer value without a case gets no loot, and the caller receives an
                // empty list.
                default:
                    break;
            }

            return list;
        }

        /// <summary>
        /// Draws one entry from lootData by random index and appends it with a random stack size.
        /// Probability is not read here, so the choice depends only on the index drawn. LootItems
        /// must contain at least one entry, because an empty array leaves no valid index for the
        /// lookup.
        /// </summary>
        private void GetRareLoot(LootData lootData, ref List<Item> items)
        {
            // The table length is passed as the upper bound, the same exclusive-bound pattern as
            // the MaxCount + 1 call below. With the 9 entries of SurfaceRareChest, the index falls
            // in 0..8.
            int index = RandomManager.Next(0, lootData.LootItems.Length);
            Item item = ItemSet.GetItem(lootData.LootItems[index].ItemId);
            // Adding 1 to MaxCount makes MaxCount itself reachable. Every rare entry has MinCount
            // = MaxCount = 1, so the call becomes Next(1, 2) and the stack is always 1.
            int count = RandomManager.Next(lootData.LootItems[index].MinCount, lootData.LootItems[index].MaxCount + 1);
            // The drawn count overwrites whatever StackCount the item had when ItemSet.GetItem
            // returned it.
            item.StackCount = count;
            items.Add(item);
        }
        
        /// <summary>
        /// Each entry calls the constructor with ItemId.Air and LootType.Common, and the object
        /// initializer then runs and sets its own values. The ItemId, LootType, MinCount, MaxCount
        /// and Probability written in braces are the ones that take effect. The surface common
        /// table has 11 entries, including ore and coins 100–290.
        /// </summary>
        private static LootData SurfaceCommonChest = new LootData(new LootItem[]
        {
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.CopperOre, LootType = LootType.Common, MaxCount = 10, MinCount = 3, Probability = 0.5f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.IronOre, LootType = LootType.Common, MaxCount = 10, MinCount = 3, Probability = 0.5f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.Rope, LootType = LootType.Common, MaxCount = 100, MinCount = 50, Probability = 0.5f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.WoodenArrow, LootType = LootType.Common, MaxCount = 25, MinCount = 10, Probability = 0.67f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.Shuriken, LootType = LootType.Common, MaxCount = 10, MinCount = 3, Probability = 0.67f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.ThrowingKnife, LootType = LootType.Common, MaxCount = 7, MinCount = 3, Probability = 0.67f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.LesserHealingPotion, LootType = LootType.Common, MaxCount = 5, MinCount = 3, Probability = 0.5f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.Torch, LootType = LootType.Common, MaxCount = 20, MinCount = 10, Probability = 0.5f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.Bottle, LootType = LootType.Common, MaxCount = 20, MinCount = 10, Probability = 0.5f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.RecallPotion, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.5f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.GoldenCoin, LootType = LootType.Common, MaxCount = 290, MinCount = 100, Probability = 0.5f },
        });
        
        /// <summary>
        /// Holds the same 11 item kinds as the surface table, with these changes: copper and iron
        /// bars replace ore, Rope drops to 0.33, arrows rise to 25–50, RecallPotion rises to 0.6
        /// and coins become 500–890.
        /// </summary>
        private static LootData UndergroundCommonChest = new LootData(new LootItem[]
        {
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.CopperBar, LootType = LootType.Common, MaxCount = 10, MinCount = 3, Probability = 0.5f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.IronBar, LootType = LootType.Common, MaxCount = 10, MinCount = 3, Probability = 0.5f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.Rope, LootType = LootType.Common, MaxCount = 100, MinCount = 50, Probability = 0.33f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.WoodenArrow, LootType = LootType.Common, MaxCount = 50, MinCount = 25, Probability = 0.67f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.Shuriken, LootType = LootType.Common, MaxCount = 10, MinCount = 3, Probability = 0.67f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.ThrowingKnife, LootType = LootType.Common, MaxCount = 7, MinCount = 3, Probability = 0.67f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.LesserHealingPotion, LootType = LootType.Common, MaxCount = 5, MinCount = 3, Probability = 0.5f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.Torch, LootType = LootType.Common, MaxCount = 20, MinCount = 10, Probability = 0.5f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.Bottle, LootType = LootType.Common, MaxCount = 20, MinCount = 10, Probability = 0.5f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.RecallPotion, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.6f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.GoldenCoin, LootType = LootType.Common, MaxCount = 890, MinCount = 500, Probability = 0.5f },
        });

        /// <summary>
        /// This table has no Rope entry, which leaves 10 entries. It has larger stacks (shuriken
        /// 10–20, knives 8–16, potions 5–10, torches 20–40), RecallPotion at 0.7 and coins
        /// 1000–2000.
        /// </summary>
        private static LootData CavernsCommonChest = new LootData(new LootItem[]
        {
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.CopperBar, LootType = LootType.Common, MaxCount = 10, MinCount = 3, Probability = 0.5f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.IronBar, LootType = LootType.Common, MaxCount = 10, MinCount = 3, Probability = 0.5f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.WoodenArrow, LootType = LootType.Common, MaxCount = 50, MinCount = 25, Probability = 0.67f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.Shuriken, LootType = LootType.Common, MaxCount = 20, MinCount = 10, Probability = 0.67f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.ThrowingKnife, LootType = LootType.Common, MaxCount = 16, MinCount = 8, Probability = 0.67f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.LesserHealingPotion, LootType = LootType.Common, MaxCount = 10, MinCount = 5, Probability = 0.5f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.Torch, LootType = LootType.Common, MaxCount = 40, MinCount = 20, Probability = 0.5f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.Bottle, LootType = LootType.Common, MaxCount = 20, MinCount = 10, Probability = 0.5f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.RecallPotion, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.7f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.GoldenCoin, LootType = LootType.Common, MaxCount = 2000, MinCount = 1000, Probability = 0.5f },
        });

        /// <summary>
        /// Silver, gold and platinum bars replace the copper and iron bars. There is no Rope or
        /// GoldenCoin entry, which leaves 10 entries, and RecallPotion is at 0.8.
        /// </summary>
        private static LootData UnderworldCommonChest = new LootData(new LootItem[]
        {
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.SilverBar, LootType = LootType.Common, MaxCount = 10, MinCount = 3, Probability = 0.5f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.GoldBar, LootType = LootType.Common, MaxCount = 10, MinCount = 3, Probability = 0.5f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.PlatinumBar, LootType = LootType.Common, MaxCount = 10, MinCount = 3, Probability = 0.5f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.WoodenArrow, LootType = LootType.Common, MaxCount = 50, MinCount = 25, Probability = 0.67f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.Shuriken, LootType = LootType.Common, MaxCount = 20, MinCount = 10, Probability = 0.67f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.ThrowingKnife, LootType = LootType.Common, MaxCount = 16, MinCount = 8, Probability = 0.67f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.LesserHealingPotion, LootType = LootType.Common, MaxCount = 10, MinCount = 5, Probability = 0.5f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.Torch, LootType = LootType.Common, MaxCount = 40, MinCount = 20, Probability = 0.5f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.Bottle, LootType = LootType.Common, MaxCount = 20, MinCount = 10, Probability = 0.5f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.RecallPotion, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.8f },
        });

        /// <summary>
        /// Every entry in the rare tables has MinCount = MaxCount = 1 and Probability 0.1.
        /// GetRareLoot picks exactly one entry from this table of 9.
        /// </summary>
        private static LootData SurfaceRareChest = new LootData(new LootItem[]
        {
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.WoodenSpear, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.WoodenBoomerang, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.Bed, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.IronAnvil, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.SnowballCannon, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.CopperBow, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.CopperChestplate, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.CopperHelmet, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.CopperBoots, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
        });

        /// <summary>
        /// Holds 11 entries. Iron gear replaces the copper items, and IronAnvil is absent; with an
        /// exclusive bound the index is 0..10.
        /// </summary>
        private static LootData UndergroundRareChest = new LootData(new LootItem[]
        {
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.IronSpear, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.WoodenBoomerang, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.Bed, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.SnowballCannon, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.IronBroadsword, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.IronShortSword, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.IronHammer, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.IronBow, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.IronChestplate, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.IronHelmet, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.IronBoots, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
        });

        /// <summary>
        /// Holds 11 entries, matching the underground layout with silver gear in place of iron.
        /// </summary>
        private static LootData CavernsRareChest = new LootData(new LootItem[]
        {
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.SilverSpear, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.WoodenBoomerang, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.Bed, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f},
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.SnowballCannon, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.SilverBroadsword, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.SilverShortSword, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.SilverHammer, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f},
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.SilverBow, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.SilverChestplate, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.SilverHelmet, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.SilverBoots, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
        });

        /// <summary>
        /// Holds 10 entries with gold gear. Bed is absent, so an underworld chest never gets a Bed
        /// as its rare item.
        /// </summary>
        private static LootData UnderworldRareChest = new LootData(new LootItem[]
        {
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.GoldSpear, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.WoodenBoomerang, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.SnowballCannon, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.GoldBroadsword, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.GoldShortSword, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.GoldHammer, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.GoldBow, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.GoldChestplate, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.GoldHelmet, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
            new LootItem(ItemId.Air, LootType.Common) { ItemId = ItemId.GoldBoots, LootType = LootType.Common, MaxCount = 1, MinCount = 1, Probability = 0.1f },
        });
    }
}
