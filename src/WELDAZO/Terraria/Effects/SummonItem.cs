/*
 * Consumable that summons a boss above the user: SpiritInBottle summons DarkSpirit, and every
 * other item id summons Wyvern.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using Utilities;

namespace WELDAZO.Terraria.Effects
{
    public class SummonItem : Consumable
    {
        private static readonly Vector2i SpawnOffset = new Vector2i(0, 20);

        public SummonItem(ItemId itemId, ConsumableProperties consumableProperties, int duration) : base(itemId,
            consumableProperties, duration)
        {
        }

        public override bool Apply(ILivingCreature target, IMainInstance mainInstance)
        {
            var boss = ItemId == ItemId.SpiritInBottle ? EntityId.DarkSpirit : EntityId.Wyvern;
            if (mainInstance.World.ContainsEntity(boss) > 0)
            {
                // Returns false before base.Apply while that boss already exists, so a second one
                // is not summoned this way.
                return false;
            }

            base.Apply(target, mainInstance);
            // Spawns the boss 20 units above the user's world position.
            mainInstance.SpawnManager.SpawnEntity(boss, target.CurrentPosWorld + SpawnOffset, false);
            return true;
        }
    }
}
