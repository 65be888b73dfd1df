/*
 * Runs a hostile walker on each tick in a fixed order. It drops the action if the entity is dead,
 * updates the target, settles finished phases in ApplyIdle, turns a finished idle into roaming,
 * and starts a chase with T when a target is held. It flees lava last, so the lava check can
 * replace a chase begun in the same tick. After a failed chase, a cooldown holds back the next
 * chase while the entity roams.
 */
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Settings;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.Entities.Strategies
{
    public class HostileWalkingStrategy<T> : CreatureActionStrategyBase where T : ChaseMeleeCreatureAction, new()
    {
        /// <summary>
        /// Spent one unit per ApplyChase call that would otherwise start a chase.
        /// </summary>
        private const float ChaseCooldown = 200;
        
        private float _chaseCooldown;
        
        public HostileWalkingStrategy(IMainInstance mainInstance, HostileEntity entity, EntitySettings entitySettings) : base(mainInstance, entity, entitySettings)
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
            
            ApplyIdle(tick);
            ApplyWalkingRoam<RoamCreatureAction>(tick);
            ApplyChase();
            ApplyGoFromLava(tick);
        }
        
        /// <summary>
        /// Takes at most one transition per call. No action, roaming past RoamTick, a hazard flight
        /// ending with Break, and panic past PanicTick each lead to idle with a freshly drawn
        /// RoamTick.
        /// </summary>
        protected void ApplyIdle(long tick)
        {
            if (Entity.ActiveAction == null)
            {
                Entity.ActiveAction = CreatureAction.Get<IdleCreatureAction>();
                Entity.ActiveAction.PlayOnCreature(Entity, tick, MovementData);

                RerollRoam();
                
                return;
            }
            
            if (Entity.ActiveAction is RoamCreatureAction && tick - Entity.ActiveAction.StartTick >= RoamTick)
            {
                Entity.ActiveAction = CreatureAction.Get<IdleCreatureAction>();
                Entity.ActiveAction.PlayOnCreature(Entity, tick, MovementData);
                
                RerollRoam();
                
                return;
            }

            if (Entity.ActiveAction is GoFromHazardAction && Entity.ActiveAction.TickResult == TickResult.Break)
            {
                Entity.ActiveAction = CreatureAction.Get<IdleCreatureAction>();
                Entity.ActiveAction.PlayOnCreature(Entity, tick, MovementData);
                
                RerollRoam();
                
                return;
            }
            
            if (Entity.ActiveAction is PanicCreatureAction && tick - Entity.ActiveAction.StartTick >= PanicTick)
            {
                Entity.ActiveAction = CreatureAction.Get<IdleCreatureAction>();
                Entity.ActiveAction.PlayOnCreature(Entity, tick, MovementData);
                
                RerollRoam();
                
                return;
            }
            
            // A chase that is stuck or cannot reach its target switches to roaming and arms the
            // cooldown, but keeps the target. With the cooldown at 200, the ApplyChase call in
            // this same tick already spends one unit, so the chase restarts on the 201st eligible
            // call. A chase that ends with Break goes idle and drops the target.
            if (Entity.ActiveAction is T)
            {
                if (Entity.ActiveAction.TickResult == TickResult.Stuck || Entity.ActiveAction.TickResult == TickResult.CanNotReachTarget)
                {
                    _chaseCooldown = ChaseCooldown;
                    
                    Entity.ActiveAction = CreatureAction.Get<RoamCreatureAction>();
                    Entity.ActiveAction.PlayOnCreature(Entity, tick, MovementData);

                    RerollIdle();
                }
                else if (Entity.ActiveAction.TickResult == TickResult.Break)
                {
                    Entity.ActiveAction = CreatureAction.Get<IdleCreatureAction>();
                    Entity.ActiveAction.PlayOnCreature(Entity, tick, MovementData);
                
                    RerollRoam();
                
                    LostTarget();
                }
            }
        }
        
        protected void ApplyChase()
        {
            // Does not restart while a chase of type T or a hazard flight is running. Otherwise it
            // overrides idle, roam or panic.
            if (Target != null && Target.StatsController.IsAlive && !(Entity.ActiveAction is T)
                && !(Entity.ActiveAction is GoFromHazardAction))
            {
                if (_chaseCooldown > 0)
                {
                    _chaseCooldown--;
                    return;
                }

                T action = CreatureAction.Get<T>();
                
                Entity.ActiveAction = action;
                // The start time comes from MainInstance.UnityEvents.Time, while the other
                // transitions in this class use the tick argument.
                action.PlayOnCreature(Entity, Target, MainInstance.UnityEvents.Time, MovementData);
            }
        }
    }
}
