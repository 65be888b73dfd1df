/*
 * Boss chase that reuses the flying-guardian approach, then keeps its distance and fires an
 * ultimate ray when the cooldown, the boss, the range and line of sight all allow it. While the
 * ray is active, the creature holds still and the base checks are skipped. This lasts until the
 * ray's completion callback clears the flag and restarts the cooldown.
 */
using Terraria.Entities.Movement;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;

namespace WELDAZO.Terraria.Entities.Actions
{
    public class ChaseDarkSpiritCreatureAction : ChaseFlyingGuardianCreatureAction
    {
        private const float HoverDistance = 8f;
        private const float HoverHeight = 4f;

        private HostileBoss _boss;
        private int _ultimateCooldown;
        private bool _rayActive;

        public override void PlayOnCreature(IMainInstance mainInstance, LivingCreature creature, ILivingCreature target, long tick,
            MovementUpdateData movementUpdateData)
        {
            base.PlayOnCreature(mainInstance, creature, target, tick, movementUpdateData);

            _boss = creature as HostileBoss;
            // Starts on full cooldown, so the first ray waits UltimateCooldown ticks.
            _ultimateCooldown = Creature.AttackSettings.UltimateCooldown;
        }

        public override void Tick()
        {
            if (_rayActive)
            {
                MovementUpdateData.Position = Creature.TrPosition;
                MovementUpdateData.HorizontalInput = 0f;
                MovementUpdateData.VerticalInput = 0f;
                TickResult = TickResult.Yield;
                return;
            }

            base.Tick();
            // Only a Yield from the base chase goes on to the attack and hover logic, while a
            // Break ends the tick here.
            if (TickResult != TickResult.Yield)
            {
                return;
            }

            if (_ultimateCooldown > 0)
            {
                _ultimateCooldown--;
            }

            var offset = Target.Bounds.center - Creature.Bounds.center;
            if (_ultimateCooldown <= 0 && _boss.CanUltimateAttack() && offset.magnitude <= Creature.AttackSettings.EffectiveAttackRange &&
                Creature.CanSeeTarget(Target))
            {
                _rayActive = true;
                MovementUpdateData.HorizontalInput = 0f;
                MovementUpdateData.VerticalInput = 0f;

                _boss.UltimateAttack(Target, Target.Bounds.center, () =>
                {
                    _rayActive = false;
                    // The null checks cover a callback that arrives when Creature is null; in that
                    // case the cooldown becomes 0.
                    _ultimateCooldown = Creature?.AttackSettings.UltimateCooldown ?? 0;
                });
                return;
            }

            if (Mathf.Abs(offset.x) < HoverDistance)
            {
                // Within 8 units horizontally it backs away at half speed; farther out it keeps
                // the base direction toward the target.
                MovementUpdateData.HorizontalInput = -Mathf.Sign(offset.x) * 0.5f;
            }

            // Holds about 4 units above the target. With the target 10 below, offset.y is -10 and
            // the input clamps to -1. At 2 below, -2 + 4 = 2 clamps to 1, so it rises.
            MovementUpdateData.VerticalInput = Mathf.Clamp(offset.y + HoverHeight, -1f, 1f);
        }

        protected override void Reset()
        {
            _boss = null;
            _ultimateCooldown = 0;
            _rayActive = false;

            base.Reset();
        }
    }
}
