/*
 * Runs a non-hostile creature through idling, roaming, fleeing lava or water, and panic.
 * ApplyStrategy is called each tick: the local idle step may replace the active action, then the
 * base class steps for roaming and hazard escape run. Damage events switch the creature to panic
 * between ticks. The roaming action type is supplied as the generic argument.
 */
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Settings;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;

namespace WELDAZO.Terraria.Entities.Strategies
{
    /// <summary>
    /// T must derive from RoamCreatureAction and have a parameterless constructor. ApplyIdle and
    /// ApplyWalkingRoam both use it, so the roam time limit only applies while the active action is
    /// a T.
    /// </summary>
    public class PeacefulWalkingStrategy<T> : CreatureActionStrategyBase where T : RoamCreatureAction, new()
    {
        // ===== FIELDS & PROPERTIES =====

        // -- public --

        // -- protected --

        // -- private --

        // ===== CONSTRUCTORS =====

        public PeacefulWalkingStrategy(IMainInstance mainInstance, LivingCreature entity, EntitySettings entitySettings) : base(mainInstance, entity, entitySettings)
        {
            // Hooks damage so panic can begin the moment a hit lands, outside the tick-driven
            // ApplyStrategy.
            entity.StatsController.DamageReceived += OnDamageReceived;
        }

        // ===== METHODS & FUNCTIONS =====

        // -- public --

        // -- protected --

        // -- private --

        private void OnDamageReceived(ILivingCreature attacker, global::Terraria.Enums.DamageType damageType, bool died)
        {
            // Panic is skipped in three cases: the creature's behaviour forbids it, the hit was
            // fatal, or the creature is already fleeing a hazard. In the last case, escaping lava
            // or water keeps priority over running from the attacker.
            if (Entity.Behaviour.CanPanic == false || died || Entity.ActiveAction is GoFromHazardAction)
                return;

            // The panic action is started against the attacker, and it replaces any idle or roam
            // action that was active.
            Entity.ActiveAction = CreatureAction.Get<PanicCreatureAction>();
            (Entity.ActiveAction as PanicCreatureAction).PlayOnCreature(Entity, attacker, MainInstance.UnityEvents.Time, MovementData);
        }

        public override void ApplyStrategy(long tick)
        {
            // A dead creature drops its action and skips every later step of the tick.
            if (!Entity.StatsController.IsAlive)
            {
                Entity.ActiveAction = null;
                return;
            }

            // The idle step runs first, so the roam and hazard steps that follow see any action it
            // has just set in this tick.
            ApplyIdle(tick);
            ApplyWalkingRoam<T>(tick);
            ApplyGoFromLava(tick);
            ApplyGoFromWater(tick);
        }

        /// <summary>
        /// Returns to idle in four cases: no action at all, a roam of type T running for at least
        /// RoamTick, a hazard escape that reports Break, or a panic running for at least PanicTick.
        /// Example: with a RoamTick of 300 and a roam started at tick 1000, the switch happens at
        /// tick 1300.
        /// </summary>
        protected void ApplyIdle(long tick)
        {
            if (Entity.ActiveAction == null)
            {
                Entity.ActiveAction = CreatureAction.Get<IdleCreatureAction>();
                Entity.ActiveAction.PlayOnCreature(Entity, tick, MovementData);

                // Every switch to idle is followed by RerollRoam from the base class.
                RerollRoam();
            }
            else if (Entity.ActiveAction is T && tick - Entity.ActiveAction.StartTick >= RoamTick)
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
            else if (Entity.ActiveAction is PanicCreatureAction && tick - Entity.ActiveAction.StartTick >= PanicTick)
            {
                Entity.ActiveAction = CreatureAction.Get<IdleCreatureAction>();
                Entity.ActiveAction.PlayOnCreature(Entity, tick, MovementData);

                RerollRoam();
            }
        }
    }
}
