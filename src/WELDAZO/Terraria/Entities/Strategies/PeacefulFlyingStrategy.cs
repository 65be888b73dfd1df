/*
 * Keeps a peaceful flyer roaming. A dead entity loses its action. Otherwise
 * RoamFlyingCreatureAction starts when there is no action, when a panic has run for PanicTick
 * ticks, or when a hazard flight has ended with Break. There is no idle phase, so roaming
 * continues until a hazard action or other code replaces it. Lava is checked before water, so when
 * both apply, the lava flight starts and the water check sees it already running.
 */
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Settings;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.Entities.Strategies
{
    public class PeacefulFlyingStrategy : CreatureActionStrategyBase
    {
        public PeacefulFlyingStrategy(IMainInstance mainInstance, LivingCreature entity, EntitySettings entitySettings) : base(mainInstance, entity, entitySettings)
        {
        }

        public override void ApplyStrategy(long tick)
        {
            if (!Entity.StatsController.IsAlive)
            {
                Entity.ActiveAction = null;
                
                return;
            }
            
            ApplyRoam(tick);
            ApplyGoFromLava(tick);
            ApplyGoFromWater(tick);
        }

        protected void ApplyRoam(long tick)
        {
            if (Entity.ActiveAction == null || (Entity.ActiveAction is PanicCreatureAction && tick - Entity.ActiveAction.StartTick >= PanicTick)
                                            || (Entity.ActiveAction is GoFromHazardAction && Entity.ActiveAction.TickResult == TickResult.Break))
            {
                Entity.ActiveAction = CreatureAction.Get<RoamFlyingCreatureAction>();
                Entity.ActiveAction.PlayOnCreature(Entity, tick, MovementData);
            }
        }
    }
}
