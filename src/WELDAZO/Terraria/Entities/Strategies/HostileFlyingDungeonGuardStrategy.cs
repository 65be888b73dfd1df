/*
 * Drives a flying guard that roams near its spawn point until SearchTarget finds a player, then
 * chases that player with action T. LostTarget is overridden to drop only a dead target, so a
 * living target that moves past the chase distance is kept and the chase lasts until the target
 * dies. On the next call after that, SearchTarget clears the target and roaming resumes.
 */
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Settings;
using WELDAZO.Terraria.ServiceLocator;
using Utilities;

namespace WELDAZO.Terraria.Entities.Strategies
{
    public class HostileFlyingDungeonGuardStrategy<T> : CreatureActionStrategyBase 
        where T : ChaseFlyingGuardianCreatureAction, new()
    {
        /// <summary>
        /// Position handed to RoamNearDungeonCreatureAction each time roaming restarts.
        /// </summary>
        private readonly Vector2i _spawnPosition;
        
        public HostileFlyingDungeonGuardStrategy(IMainInstance mainInstance, LivingCreature entity,
            EntitySettings entitySettings, Vector2i spawn) : base(mainInstance, entity, entitySettings)
        {
            _spawnPosition = spawn;
        }

        public override void ApplyStrategy(long tick)
        {
            SearchTarget();
            
            if (Target != null)
            {
                ApplyChase();
            }
            else
            {
                ApplyRoam(tick);
            }
        }
        
        private void ApplyIdle(long tick)
        {
            Entity.ActiveAction = CreatureAction.Get<IdleCreatureAction>();
            Entity.ActiveAction.PlayOnCreature(Entity, tick, MovementData);
        }
        
        private void ApplyRoam(long tick)
        {
            // Restarts roaming only when some other action is running, such as a chase that has
            // just ended.
            if (!(Entity.ActiveAction is RoamNearDungeonCreatureAction))
            {
                RoamNearDungeonCreatureAction roamAction = CreatureAction.Get<RoamNearDungeonCreatureAction>();
                
                Entity.ActiveAction = roamAction;
                roamAction.PlayOnCreature(Entity, tick, _spawnPosition, MovementData);

                LostTarget();
            }
        }

        private void ApplyChase()
        {
            // Starts T only when no chase of that type is running, so a running chase is not
            // restarted on every tick. Its start time is MainInstance.UnityEvents.Time, not the
            // tick passed to ApplyStrategy.
            if (Target != null && Target.StatsController.IsAlive && !(Entity.ActiveAction is T))
            {
                T action = CreatureAction.Get<T>();
                
                Entity.ActiveAction = action;
                action.PlayOnCreature(MainInstance, Entity, Target, MainInstance.UnityEvents.Time, MovementData);
            }
        }

        /// <summary>
        /// SearchTarget's out-of-range case also lands here, and it is ignored while the target is
        /// alive.
        /// </summary>
        protected override void LostTarget()
        {
            if (Target != null && !Target.StatsController.IsAlive)
            {
                base.LostTarget();
            }
        }
    }
}
