/*
 * A consumable effect created with zero duration whose Tick does nothing, so it never counts down
 * or disposes itself; only Remove ends it.
 */
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.Effects
{
    public class CozyFireBuff : Consumable
    {
        public CozyFireBuff(ItemId itemId, ConsumableProperties consumableProperties) : base(itemId, consumableProperties, 0)
        {
        }

        public override void Tick(long tick)
        {
            
        }
    }
}
