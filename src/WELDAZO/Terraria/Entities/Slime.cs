/*
 * Slime builds a SlimeStrategy from its own settings, and on disposal releases that strategy
 * before the base entity's cleanup.
 */
using WELDAZO.Terraria.Entities.Strategies;

namespace WELDAZO.Terraria.Entities
{
    public class Slime : HostileEntity
    {
        protected override ICreatureActionStrategy GetStrategy()
        {
            return new SlimeStrategy(MainInstance, this, Settings);
        }

        public override void Dispose()
        {
            (ActionStrategy as SlimeStrategy)?.Dispose();
            // Reached even when ActionStrategy is not a SlimeStrategy, since the null-conditional
            // cast then skips the strategy disposal.
            base.Dispose();
        }
    }
}
