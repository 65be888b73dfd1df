/*
 * Bundles the per-category property sets of an item (tile, armor, tool, weapon, projectile,
 * consumable, accessory) together with a use time. Each set left null is replaced by a default
 * instance, so callers can read for example Tool.ToolType without a null check. Damage and
 * Knockback take their value from the tool first, then the weapon. Clone rebuilds the bundle from
 * each set's own Clone.
 */
using System;
using Enums = Terraria.Enums;

namespace WELDAZO.Terraria.Items
{
    public class ItemProperties : ICloneable
    {
        /// <summary>
        /// useTime is 30 when not given; every other argument may be omitted and gets a fresh
        /// default set.
        /// </summary>
        public ItemProperties(TileProperties tile = null, ArmorProperties armor = null, ToolProperties tool = null,
            WeaponProperties weapon = null, ProjectileProperties projectile = null, ConsumableProperties consumable = null,
            AccessoryProperties accessory = null, float useTime = 30f)
        {
            Tile = tile ?? new TileProperties();
            Armor = armor ?? new ArmorProperties();
            Tool = tool ?? new ToolProperties();
            Weapon = weapon ?? new WeaponProperties();
            Projectile = projectile ?? new ProjectileProperties();
            ConsumableProperties = consumable ?? new ConsumableProperties();
            Accessory = accessory ?? new AccessoryProperties();
            UseTime = useTime;
        }

        public TileProperties Tile { get; }

        public ArmorProperties Armor { get; }

        public WeaponProperties Weapon { get; }

        public ToolProperties Tool { get; }

        public ProjectileProperties Projectile { get; }

        public ConsumableProperties ConsumableProperties { get; }

        public AccessoryProperties Accessory { get; }

        public float UseTime { get; }

        /// <summary>
        /// A tool wins over a weapon. An item with both a tool type and a weapon type reports the
        /// tool's damage, and an item with neither reports 0.
        /// </summary>
        public float Damage
        {
            get
            {
                if (Tool.ToolType != Enums.ToolType.None)
                {
                    return Tool.Damage;
                }

                if (Weapon.WeaponType != Enums.WeaponType.None)
                {
                    return Weapon.Damage;
                }

                return 0f;
            }
        }

        /// <summary>
        /// Same priority as Damage: tool first, then weapon, else 0.
        /// </summary>
        public float Knockback
        {
            get
            {
                if (Tool.ToolType != Enums.ToolType.None)
                {
                    return Tool.Knockback;
                }

                if (Weapon.WeaponType != Enums.WeaponType.None)
                {
                    return Weapon.Knockback;
                }

                return 0f;
            }
        }

        /// <summary>
        /// Each sub-object is replaced by its own Clone result rather than shared by reference, and
        /// UseTime is copied as is.
        /// </summary>
        public object Clone()
        {
            var clone = new ItemProperties((TileProperties)Tile.Clone(), (ArmorProperties)Armor.Clone(),
                (ToolProperties)Tool.Clone(), (WeaponProperties)Weapon.Clone(),
                (ProjectileProperties)Projectile.Clone(), (ConsumableProperties)ConsumableProperties.Clone(),
                (AccessoryProperties)Accessory.Clone(), UseTime);
            return clone;
        }
    }
}
