/*
 * Two walking bosses that differ only in the chase action given to the shared walking strategy:
 * HostileMeleeWalkingBoss chases with the melee boss action and HostileRangedWalkingBoss with the
 * ranged one.
 */
using WELDAZO.Terraria.Client;
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Strategies;

namespace WELDAZO.Terraria.Entities
{
    public class HostileMeleeWalkingBoss : HostileBoss
    {
        protected override ICreatureActionStrategy GetStrategy()
        {
            return new HostileWalkingStrategy<ChaseMeleeWalkingBossCreatureAction>(MainInstance, this, Settings);
        }
    }

    public class HostileRangedWalkingBoss : HostileBoss
    {
        protected override ICreatureActionStrategy GetStrategy()
        {
            return new HostileWalkingStrategy<ChaseRangedWalkingBossCreatureAction>(MainInstance, this, Settings);
        }
    }
}
