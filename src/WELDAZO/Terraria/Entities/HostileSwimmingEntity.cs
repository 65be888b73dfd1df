/*
 * A swimming hostile whose only customisation is handing its action choices to a swimming
 * strategy.
 */
using WELDAZO.Terraria.Entities.Strategies;

namespace WELDAZO.Terraria.Entities
{
    public class HostileSwimmingEntity : HostileEntity
    {
        protected override ICreatureActionStrategy GetStrategy()
        {
            return new HostileSwimmingStrategy(MainInstance, this, Settings);
        }
    }
}
