/*
 * Drives a slime's choice of action each tick, with aggression switched by time of day and depth.
 * The constructor subscribes SetBehaviour to the day and night events and runs it once, so
 * `_embracesAggression` starts out matching the current state. ApplyStrategy then runs target
 * search, ApplyIdle's state machine, the base roam/chase step and lava avoidance, in that order. A
 * non-fatal hit from a player starts a chase at once, even when the slime is passive.
 */
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Settings;
using WELDAZO.Terraria.ServiceLocator;
using Terraria.Entities;
using Terraria.Enums;

namespace WELDAZO.Terraria.Entities.Strategies
{
    public class SlimeStrategy : CreatureActionStrategyBase
    {
        // ===== FIELDS & PROPERTIES =====

        // -- public --

        // -- protected --

        // -- private --
        private const float ChaseCooldown = 200;

        /// <summary>
        /// Counts down by one per ApplyChase call that has a live target. After being set to 200,
        /// the 201st such call starts the chase.
        /// </summary>
        private float _chaseCooldown;
        /// <summary>
        /// False only outside the tutorial, in daytime, on the Surface or Space layer. Otherwise
        /// true.
        /// </summary>
        private bool _embracesAggression;

        // ===== CONSTRUCTORS =====

        public SlimeStrategy(IMainInstance mainInstance, LivingCreature entity, EntitySettings entitySettings) : base(mainInstance, entity, entitySettings)
        {
            MainInstance.DayNightManager.DayHasStarted += SetBehaviour;
            MainInstance.DayNightManager.NightHasStarted += SetBehaviour;
            Entity.StatsController.DamageReceived += OnDamageReceived;
            SetBehaviour();
        }

        ~SlimeStrategy()
        {
            Dispose();
        }

        public void Dispose()
        {
            // Unsubscribes only when the day/night manager is still reachable.
            if (MainInstance?.DayNightManager != null)
            {
                MainInstance.DayNightManager.DayHasStarted -= SetBehaviour;
                MainInstance.DayNightManager.NightHasStarted -= SetBehaviour;
                Entity.StatsController.DamageReceived -= OnDamageReceived;
            }
        }


        // ===== METHODS & FUNCTIONS =====

        // -- public --

        // -- protected --

        // -- private --

        private void SetBehaviour()
        {
            var worldLayer = MainInstance.World.WorldPosToLayer(Entity.CurrentPosWorld.y);
            if (MainInstance.World.WorldData.IsTutorial == false && MainInstance.DayNightManager.IsNight == false)
            {
                if (worldLayer == WorldLayer.Surface || worldLayer == WorldLayer.Space)
                {
                    // Turning passive also drops the current action and target, so no chase
                    // carries over.
                    Entity.ActiveAction = null;
                    LostTarget();
                    _embracesAggression = false;
                    return;
                }
            }
            _embracesAggression = true;
        }


        public override void ApplyStrategy(long tick)
        {
            if (!Entity.StatsController.IsAlive)
            {
                Entity.ActiveAction = null;
                LostTarget();
                return;
            }

            // A passive slime that is already chasing, such as one provoked by damage, keeps
            // looking for its target.
            if (_embracesAggression || Entity.ActiveAction is ChaseSlimeAction)
                SearchTarget();

            ApplyIdle(tick);
            ApplyRoamWithChase<RoamSlimeAction, ChaseSlimeAction>(tick, LostTarget);
            ApplyGoFromLava(tick);
        }

        private void ApplyIdle(long tick)
        {
            // An aggressive slime that isn't chasing skips the rest of this state machine and only
            // tries to start a chase.
            if (_embracesAggression && (Entity.ActiveAction is ChaseSlimeAction) == false)
            {
                ApplyChase();
                return;
            }

            if (Entity.LivingCreatureController.SurroundingController.IsSwim)
            {
                // `&&` binds tighter than `||`, so a yielding chase or any roam is left running.
                if (Entity.ActiveAction is ChaseSlimeAction && Entity.ActiveAction.TickResult == TickResult.Yield
                    || Entity.ActiveAction is RoamSlimeAction)
                    return;

                // Leaving the water-driven roam sets the cooldown, so a chase cannot restart
                // straight away.
                _chaseCooldown = ChaseCooldown;
                Entity.ActiveAction = CreatureAction.Get<RoamSlimeAction>();
                Entity.ActiveAction.PlayOnCreature(Entity, tick, MovementData);
            }
            else if (Entity.ActiveAction == null)
            {
                Entity.ActiveAction = CreatureAction.Get<IdleCreatureAction>();
                Entity.ActiveAction.PlayOnCreature(Entity, tick, MovementData);

                RerollRoam();
            }
            else if (Entity.ActiveAction is RoamSlimeAction && tick - Entity.ActiveAction.StartTick >= RoamTick)
            {
                Entity.ActiveAction = CreatureAction.Get<IdleCreatureAction>();
                Entity.ActiveAction.PlayOnCreature(Entity, tick, MovementData);

                RerollRoam();
            }
            else if (Entity.ActiveAction is GoFromHazardAction && Entity.ActiveAction.TickResult == TickResult.Break)
            {
                Entity.ActiveAction = CreatureAction.Get<IdleCreatureAction>();
                Entity.ActiveAction.PlayOnCreature(Entity, tick, MovementData);

                RerollRoam();
            }
            else if (Entity.ActiveAction is ChaseSlimeAction)
            {
                if (Entity.ActiveAction.TickResult == TickResult.Stuck || 
                    Entity.ActiveAction.TickResult == TickResult.CanNotReachTarget)
                {
                    // A chase that gets stuck or cannot reach its target turns into roaming, and
                    // chases stay blocked for the cooldown.
                    _chaseCooldown = ChaseCooldown;
                    Entity.ActiveAction = CreatureAction.Get<RoamSlimeAction>();
                    Entity.ActiveAction.PlayOnCreature(Entity, tick, MovementData);

                    RerollIdle();
                }
                else if (Entity.ActiveAction.TickResult == TickResult.Break)
                {
                    Entity.ActiveAction = CreatureAction.Get<IdleCreatureAction>();
                    Entity.ActiveAction.PlayOnCreature(Entity, tick, MovementData);

                    RerollRoam();
                    // A chase that breaks off also clears the target, so the slime goes back to
                    // idling.
                    LostTarget();
                }
            }
        }

        protected void ApplyChase()
        {
            if (Target != null 
                && Target.StatsController.IsAlive
                && (Entity.ActiveAction is ChaseSlimeAction) == false
                && (Entity.ActiveAction is GoFromHazardAction) == false)
            {
                // The cooldown is spent only while a live target exists and no chase or hazard
                // escape is running.
                if (_chaseCooldown > 0)
                {
                    _chaseCooldown--;
                    return;
                }

                var chaseAction = CreatureAction.Get<ChaseSlimeAction>();
                Entity.ActiveAction = chaseAction;
                // The chase is started with Unity time, not the strategy tick.
                chaseAction.PlayOnCreature(Entity, Target, MainInstance.UnityEvents.Time, MovementData);
            }
        }

        void OnDamageReceived(ILivingCreature attacker, global::Terraria.Enums.DamageType arg2, bool died)
        {
            // Fatal hits and non-player attackers are ignored, and a running chase is never
            // replaced. The cooldown and passive state are not checked here.
            if (died == false && (attacker is IPlayer) == true && (Entity.ActiveAction is ChaseSlimeAction) == false)
            {
                Entity.ActiveAction = CreatureAction.Get<ChaseSlimeAction>();
                (Entity.ActiveAction as ChaseSlimeAction).PlayOnCreature(Entity, attacker, MainInstance.UnityEvents.Time, MovementData);
            }
        }
    }
}
