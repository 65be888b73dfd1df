/*
 * A consumable effect created with zero duration whose Tick does nothing, so it never counts
 * itself down or disposes itself; only Remove ends it.
 */
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Items;

namespace WELDAZO.Terraria.Effects
{
    public class BurningDebuff : Consumable
    {
        public BurningDebuff(ItemId itemId, ConsumableProperties consumableProperties) : base(itemId, consumableProperties, 0)
        {
        }

        public override void Tick(long tick)
        {
            
        }
    }
}
