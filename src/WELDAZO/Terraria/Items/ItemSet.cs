/*
 * Static catalogue of item templates keyed by ItemId, built from an ItemBox. LoadItems clears the
 * catalogue and adds rows table by table, turning each row's integer columns into enum values and
 * category-specific ItemProperties. GetItem returns the stored template and GetItemClone returns a
 * copy with a chosen stack count. Until LoadItems has run, every lookup returns null.
 */
using System.Collections.Generic;
using Terraria.Enums;
using WELDAZO.Terraria.Client.Particles;
using WELDAZO.Terraria.Tiles;
using Utilities;

namespace WELDAZO.Terraria.Items
{
    public static class ItemSet
    {
        /// <summary>
        /// A single static map shared by all callers.
        /// </summary>
        private static readonly Dictionary<ItemId, Item> _items = new Dictionary<ItemId, Item>();

        public static void LoadItems(ItemBox itemBox, IUnityEvents unityEvents)
        {
            // Clearing first makes a reload replace the catalogue instead of merging with entries
            // from the previous load.
            _items.Clear();

            // Tile items carry only their tile type and use time.
            foreach (var row in itemBox.Tiles.DataArray)
                Add(row.Id, row.MaxStackCount, row.ItemCategory, row.Price, row.Rarity,
                    new ItemProperties(tile: new TileProperties((TileType)row.TileType), useTime: row.UseTime));

            foreach (var row in itemBox.Tools.DataArray)
                Add(row.Id, row.MaxStackCount, row.ItemCategory, row.Price, row.Rarity,
                    new ItemProperties(tool: new ToolProperties((ToolType)row.ToolType, row.Damage, row.Power,
                        row.Knockback, row.MiningSpeed), useTime: row.UseTime));

            foreach (var row in itemBox.Weapons.DataArray)
                Add(row.Id, row.MaxStackCount, row.ItemCategory, row.Price, row.Rarity,
                    new ItemProperties(weapon: new WeaponProperties((WeaponType)row.WeaponType, row.Damage,
                        row.Knockback, row.Velocity), useTime: row.UseTime));

            foreach (var row in itemBox.Projectiles.DataArray)
                Add(row.Id, row.MaxStackCount, row.ItemCategory, row.Price, row.Rarity,
                    new ItemProperties(projectile: new ProjectileProperties((ProjectileType)row.ProjectileType,
                        (ParticleType)row.ParticleType, (ProjectileTrajectory)row.ProjectileTrajectory, row.Damage,
                        row.Knockback, row.CanThrow, row.Velocity, row.Drop, row.Gravity, row.MaxEnemyPass,
                        row.IgnoreCollision, row.BoundX, row.BoundY), useTime: row.UseTime));

            // Armor and accessory properties are built without a useTime argument.
            foreach (var row in itemBox.Armors.DataArray)
                Add(row.Id, row.MaxStackCount, row.ItemCategory, row.Price, row.Rarity,
                    new ItemProperties(armor: new ArmorProperties((ArmorType)row.ArmorType, (ArmorSet)row.ArmorSet,
                        row.DefensePoints, row.SetBonus)));

            foreach (var row in itemBox.Accessories.DataArray)
                Add(row.Id, row.MaxStackCount, row.ItemCategory, row.Price, row.Rarity,
                    new ItemProperties(accessory: new AccessoryProperties((AccessoryType)row.AccessoryType,
                        row.DefencePoints, row.Movespeed, row.HealthRegeneration, row.AttackPoints, row.JumpHeight,
                        row.HealthPoints, row.ChaseRangeMultiplier)));

            // Both tables are passed as ConsumableDataImport arrays, so one helper adds
            // consumables and potions alike.
            AddConsumables(itemBox.Consumables.DataArray);
            AddConsumables(itemBox.Potions.DataArray);
        }

        public static Item GetItem(ItemId itemId)
        {
            // Returns the stored template itself, not a copy, or null for an unknown id.
            return _items.TryGetValue(itemId, out var item) ? item : null;
        }

        public static Item GetItemClone(ItemId itemId, int count = 1)
        {
            var item = GetItem(itemId);
            if (item == null)
                return null;

            var clone = (Item)item.Clone();
            // For example, GetItemClone(id, 10) yields a copy with StackCount 10, while the
            // template keeps its count of 1.
            clone.StackCount = count;
            return clone;
        }

        private static void AddConsumables(ConsumableDataImport[] rows)
        {
            foreach (var row in rows)
                Add(row.Id, row.MaxStackCount, row.ItemCategory, row.Price, row.Rarity,
                    new ItemProperties(consumable: new ConsumableProperties((ConsumableType)row.ConsumableType,
                        (BuffId)row.BuffId, row.TotalDuration, row.CanReset != 0)));
        }

        private static void Add(int id, int maxStackCount, int category, int price, int rarity,
            ItemProperties properties)
        {
            // Because this is an indexer assignment, a later row with the same id, even from
            // another table, overwrites the earlier one without warning. Every template starts
            // with a stack count of 1.
            _items[(ItemId)id] = new Item((ItemId)id, 1, maxStackCount, properties, (ItemCategory)category, price,
                (Rarity)rarity);
        }
    }
}
