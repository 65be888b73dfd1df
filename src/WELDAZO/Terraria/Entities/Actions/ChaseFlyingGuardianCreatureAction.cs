/*
 * Simplest flying chase: it ends only when the target dies, with no distance or stuck checks, and
 * each tick it steers straight at the target. Subclasses override PlayOnCreature and Tick.
 */
using Terraria.Entities.Movement;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.Entities.Actions
{
    public class ChaseFlyingGuardianCreatureAction : BaseMovingCreatureAction
    {
        public virtual void PlayOnCreature(IMainInstance mainInstance, LivingCreature creature, ILivingCreature target, long tick,
            MovementUpdateData movementUpdateData)
        {
            StartChase(creature, target, tick, movementUpdateData);
        }

        public override void Tick()
        {
            if (!Target.StatsController.IsAlive)
            {
                TickResult = TickResult.Break;
                return;
            }

            MoveFreely(TargetDirection);
            TickResult = TickResult.Yield;
        }
    }
}
