/*
 * Describes a 2-by-2 breakable pot whose drops depend on the world layer it sits in. Four loot
 * tables are built as instance fields. GetDrop picks one of them by layer and passes it, together
 * with a fresh list, to Helper.GetLoot, which produces the returned items. The pot can be broken
 * by swing attacks, cannot levitate and needs support beneath it.
 */
using System.Collections.Generic;
using Terraria.Enums;
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.Loot;
using WELDAZO.Terraria.WorldDatas;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Tiles
{
    public class PotTileSettings : BigTileSettings
    {
        public override byte SizeX => 2;
        public override byte SizeY => 2;
        public override bool IsCollider => false;
        public override bool IsColliderForBuild => true;
        /// <summary>
        /// Overridden to false here, as in the sunflower and closed door tiles; the other tiles
        /// keep the base value.
        /// </summary>
        public override bool CanLevitate => false;
        public override Color32 Color => new Color32(151, 79, 80, 0);
        public override bool IsTransparent => true;
        public override Pivot Pivot => Pivot.Bottom;
        public override bool NeedColliderUnder => true;
        public override SoundType SoundDuringDigging => SoundType.DigPot;
        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;
        /// <summary>
        /// Only this tile overrides DestroyBySwingAttack, so a swing attack can break a pot as well
        /// as digging can.
        /// </summary>
        public override bool DestroyBySwingAttack => true;

        /// <summary>
        /// The surface table has eight entries, each with probability 0.5, ranging from a single
        /// potion up to 50–150 golden coins. Entries that give only maxCount take their lower bound
        /// from the LootItem default.
        /// </summary>
        private LootData SurfacePot = new LootData(new LootItem[] {
            new LootItem(ItemId.LesserHealingPotion, LootType.Common, maxCount: 1, probability: 0.5f),
            new LootItem(ItemId.GoldenCoin, LootType.Common, maxCount: 150, minCount: 50, probability: 0.5f),
            new LootItem(ItemId.ObsidianSkinPotion, LootType.Common, maxCount: 1, probability: 0.5f),
            new LootItem(ItemId.WoodenArrow, LootType.Common, maxCount: 20, minCount: 10, probability: 0.5f),
            new LootItem(ItemId.Torch, LootType.Common, maxCount: 5, minCount: 2, probability: 0.5f),
            new LootItem(ItemId.Shuriken, LootType.Common, maxCount: 20, minCount: 10, probability: 0.5f),
            new LootItem(ItemId.Rope, LootType.Common, maxCount: 40, minCount: 20, probability: 0.5f),
            new LootItem(ItemId.RecallPotion, LootType.Common, maxCount: 1, probability: 0.5f),
        });

        /// <summary>
        /// These are the same entries as the surface table, except that RecallPotion rises to
        /// probability 0.6.
        /// </summary>
        private LootData UndergroundPot = new LootData(new LootItem[] {
            new LootItem(ItemId.LesserHealingPotion, LootType.Common, maxCount: 1, probability: 0.5f),
            new LootItem(ItemId.GoldenCoin, LootType.Common, maxCount: 150, minCount: 50, probability: 0.5f),
            new LootItem(ItemId.ObsidianSkinPotion, LootType.Common, maxCount: 1, probability: 0.5f),
            new LootItem(ItemId.WoodenArrow, LootType.Common, maxCount: 20, minCount: 10, probability: 0.5f),
            new LootItem(ItemId.Torch, LootType.Common, maxCount: 5, minCount: 2, probability: 0.5f),
            new LootItem(ItemId.Shuriken, LootType.Common, maxCount: 20, minCount: 10, probability: 0.5f),
            new LootItem(ItemId.Rope, LootType.Common, maxCount: 40, minCount: 20, probability: 0.5f),
            new LootItem(ItemId.RecallPotion, LootType.Common, maxCount: 1, probability: 0.6f),
        });

        /// <summary>
        /// The cavern table doubles the coin range to 100–300 and raises RecallPotion to 0.7. The
        /// other entries keep their surface values.
        /// </summary>
        private LootData CavernPot = new LootData(new LootItem[] {
            new LootItem(ItemId.LesserHealingPotion, LootType.Common, maxCount: 1, probability: 0.5f),
            new LootItem(ItemId.GoldenCoin, LootType.Common, maxCount: 300, minCount: 100, probability: 0.5f),
            new LootItem(ItemId.ObsidianSkinPotion, LootType.Common, maxCount: 1, probability: 0.5f),
            new LootItem(ItemId.WoodenArrow, LootType.Common, maxCount: 20, minCount: 10, probability: 0.5f),
            new LootItem(ItemId.Torch, LootType.Common, maxCount: 5, minCount: 2, probability: 0.5f),
            new LootItem(ItemId.Shuriken, LootType.Common, maxCount: 20, minCount: 10, probability: 0.5f),
            new LootItem(ItemId.RecallPotion, LootType.Common, maxCount: 1, probability: 0.7f),
            new LootItem(ItemId.Rope, LootType.Common, maxCount: 40, minCount: 20, probability: 0.5f),
        });

        /// <summary>
        /// The underworld table has five entries. HealingPotion replaces the lesser potion, and
        /// arrows, shuriken and rope are absent. Coins run from 125 to 378. RecallPotion rises to
        /// 0.8, completing the 0.5, 0.6, 0.7, 0.8 steps across the four layers.
        /// </summary>
        private LootData UnderworldPot = new LootData(new LootItem[] {
            new LootItem(ItemId.GoldenCoin, LootType.Common, maxCount: 378, minCount: 125, probability: 0.5f),
            new LootItem(ItemId.ObsidianSkinPotion, LootType.Common, maxCount: 1, probability: 0.5f),
            new LootItem(ItemId.HealingPotion, LootType.Common, maxCount: 1, probability: 0.5f),
            new LootItem(ItemId.Torch, LootType.Common, maxCount: 5, minCount: 2, probability: 0.5f),
            new LootItem(ItemId.RecallPotion, LootType.Common, maxCount: 1, probability: 0.8f),
        });

        /// <summary>
        /// itemId is never read, and only layer selects the table. Example: a pot in
        /// WorldLayer.Caverns is rolled against CavernPot. A layer with no case in the switch
        /// leaves drops empty, so that pot yields nothing.
        /// </summary>
        public override List<Item> GetDrop(ItemId itemId, WorldLayer layer)
        {
            // A new list is made on each call, so results from separate pots share no list.
            List<Item> drops = new List<Item>();

            switch (layer)
            {
                case WorldLayer.Surface:
                    // drops is passed by ref, so the helper may add to the list or replace it. The
                    // method returns whatever drops holds afterwards.
                    Helper.GetLoot(SurfacePot, ref drops);
                    break;
                case WorldLayer.Underground:
                    Helper.GetLoot(UndergroundPot, ref drops);
                    break;
                case WorldLayer.Caverns:
                    Helper.GetLoot(CavernPot, ref drops);
                    break;
                case WorldLayer.Underworld:
                    Helper.GetLoot(UnderworldPot, ref drops);
                    break;
            }
           
            return drops;
        }
    }
}
