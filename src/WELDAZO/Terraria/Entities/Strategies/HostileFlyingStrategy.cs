/*
 * Runs a hostile flyer on each tick. A dead entity loses its action. Otherwise the entity looks
 * for a target, flees water and lava, and cycles between roam, idle and
 * ChaseBirdTerrariaCreatureAction through ApplyRoamWithChase before ApplyChase may start a chase.
 * A chase that gets stuck or cannot reach its target, or a hazard flight that ends with Break,
 * sets a cooldown that delays the next chase.
 */
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Settings;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.Entities.Strategies
{
    public class HostileFlyingStrategy : CreatureActionStrategyBase
    {
        /// <summary>
        /// Counted in ApplyChase calls that would otherwise start a chase, not in units of time.
        /// </summary>
        private const int CHASE_COOLDOWN = 200;
        
        private int _chaseCooldown;
        
        public HostileFlyingStrategy(IMainInstance mainInstance, HostileEntity entity, EntitySettings entitySettings) : base(mainInstance, entity, entitySettings)
        {
        }

        public override void ApplyStrategy(long tick)
        {
            if (!Entity.StatsController.IsAlive)
            {
                Entity.ActiveAction = null;
                return;
            }
            
            SearchTarget();

            ApplyGoFromWater(tick);
            ApplyGoFromLava(tick);
            
            if (Entity.ActiveAction is ChaseBirdTerrariaCreatureAction)
            {
                // Only arms the cooldown here. ApplyRoamWithChase below sees the non-Yield result,
                // swaps the chase for roaming and drops the target.
                if (Entity.ActiveAction.TickResult == TickResult.Stuck || Entity.ActiveAction.TickResult == TickResult.CanNotReachTarget)
                {
                    _chaseCooldown = CHASE_COOLDOWN;
                }
            }

            if (Entity.ActiveAction is GoFromHazardAction && Entity.ActiveAction.TickResult == TickResult.Break)
            {
                _chaseCooldown = CHASE_COOLDOWN;
                    
                // Clearing the action lets ApplyRoamWithChase start roaming within this same call.
                Entity.ActiveAction = null;
            }
            
            // The action clock here is MainInstance.UnityEvents.Time rather than the tick
            // argument.
            ApplyRoamWithChase<RoamFlyingCreatureAction, ChaseBirdTerrariaCreatureAction>(MainInstance.UnityEvents.Time, LostTarget);
            ApplyChase();
        }

        protected virtual void ApplyChase()
        {
            // No chase is started toward a target under water, and a running chase or hazard
            // flight is never replaced.
            if (Target != null && Target.StatsController.IsAlive && !Target.LivingCreatureController.SurroundingController.IsUnderWater
                && !(Entity.ActiveAction is ChaseBirdTerrariaCreatureAction) && !(Entity.ActiveAction is GoFromHazardAction))
            {
                if (_chaseCooldown > 0)
                {
                    _chaseCooldown--;
                    return;
                }
                
                ChaseBirdTerrariaCreatureAction action = CreatureAction.Get<ChaseBirdTerrariaCreatureAction>();
                
                Entity.ActiveAction = action;
                // MovementData is passed by ref, so the action can assign the strategy's field.
                action.PlayOnCreature(Entity, Target, MainInstance.UnityEvents.Time, ref MovementData);
            }
        }
    }
}
