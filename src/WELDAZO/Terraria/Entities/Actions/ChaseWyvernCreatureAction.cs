/*
 * Flying wyvern chase with two special attacks on separate cooldowns: a bomb ultimate and a
 * straight rush. Each Tick first runs the base guardian chase, then advances its own tick counter
 * and cooldowns. It then waits out the 10-tick wind-up, starts the special, holds while the bomb
 * plays, steers the rush, or flies straight at the target. Within squared distance 100, that is 10
 * units, the bomb is tried before the rush. _state and _specialAttackStartTick carry an attack
 * across ticks.
 */
using System;
using Terraria.Enums;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;

namespace WELDAZO.Terraria.Entities.Actions
{
    public class ChaseWyvernCreatureAction: ChaseFlyingGuardianCreatureAction
    {
        private const int SPECIAL_ATTACK_SQUARE_DISTANCE = 100;
        private const int SPECIAL_ATTACK_DELAY = 10;

        private const int RUSH_DURATION = 20;
        
        /// <summary>
        /// Tick on which the scheduled special begins; ticks before it only count down cooldowns.
        /// </summary>
        private long _specialAttackStartTick;
        private HostileBoss _boss;
        private int _bombCooldown;
        /// <summary>
        /// Own counter, seeded from the start tick and advanced once per Tick, compared with
        /// _specialAttackStartTick.
        /// </summary>
        private long _tick;
        private SpecialAttackState _state;
        
        private Vector2 _rushMove;
        private int _rushDuration;
        private int _rushCooldown;

        public override void PlayOnCreature(IMainInstance mainInstance, LivingCreature livingCreature, ILivingCreature target,
            long tick, global::Terraria.Entities.Movement.MovementUpdateData movementUpdateData) {
            base.PlayOnCreature(mainInstance, livingCreature, target, tick, movementUpdateData);

            _boss = livingCreature as HostileBoss;

            _tick = tick;
            TickResult = TickResult.Yield;

            MovementUpdateData.Position = Creature.TrPosition;
            MovementUpdateData.Rotation = Creature.TrRotation;
            MovementUpdateData.IsControlledVerticalInput = true;
        }

        public override void Tick() {
            base.Tick();
            _tick++;

            if (_bombCooldown > 0) {
                _bombCooldown--;
            }

            if (_rushDuration > 0) {
                _rushDuration--;
            }

            if (_rushCooldown > 0) {
                _rushCooldown--;
            }
            
            // During the wind-up the method returns here, so this class sets no movement input on
            // those ticks.
            if (_tick < _specialAttackStartTick) {
                return;
            }
            if(_tick == _specialAttackStartTick) {
                if (_state == SpecialAttackState.Bomb) {
                    // The bomb cooldown starts and the state returns to None only when
                    // UltimateAttack invokes this callback; until then the Bomb check below makes
                    // every tick return early.
                    _boss.UltimateAttack(Target, () => {
                        _bombCooldown = _boss.AttackSettings.UltimateCooldown;
                        _state = SpecialAttackState.None;
                    });
                }
                else if (_state == SpecialAttackState.Rush) {
                    // The counter is decremented at the top of each later tick, and the rush input
                    // is applied on 20 ticks in all. The last one is the tick on which it reaches
                    // 0, which also starts the rush cooldown.
                    _rushDuration = RUSH_DURATION;
                }
                
                return;
            }
            if (_state == SpecialAttackState.Bomb) {
                return;
            }

            var wyvernPosition = Helper.ToV2(Creature.Bounds.center);
            var targetPosition = Helper.ToV2(Target.Bounds.center);
            
            if(_state == SpecialAttackState.Rush) {
                MovementUpdateData.HorizontalInput = _rushMove.x;
                MovementUpdateData.VerticalInput = _rushMove.y;

                if (_rushDuration == 0) {
                    _rushCooldown = _boss.AttackSettings.UltimateCooldown;
                    _state = SpecialAttackState.None;
                }
                return;
            }
            
            // Example: a target 6 units right and 8 above gives squared distance 36 + 64 = 100,
            // within SPECIAL_ATTACK_SQUARE_DISTANCE, so a special is scheduled.
            var move = targetPosition - wyvernPosition;

            float dist = 0;
            if (CanUseBomb()) {
                dist = Vector2.SqrMagnitude(move);
                if (dist <= SPECIAL_ATTACK_SQUARE_DISTANCE) {
                    PrepareForSpecialAttack();

                    _state = SpecialAttackState.Bomb;
                    return;
                }
            }

            if (CanUseRush()) {
                // dist is still 0 when the bomb check skipped computing it; if the true distance
                // is 0, recomputing gives the same value.
                if (dist == 0) {
                    dist = Vector2.SqrMagnitude(move);
                }
                
                if (dist <= SPECIAL_ATTACK_SQUARE_DISTANCE) {
                    PrepareForSpecialAttack();
                    // The direction to the target is taken at wind-up and scaled to length 2, so
                    // the rush keeps this heading even if the target moves.
                    _rushMove = (Target.Bounds.center - Creature.Bounds.center).normalized * 2;

                    _state = SpecialAttackState.Rush;
                    return;
                }
            }
            
            // With no special chosen, the wyvern flies straight at the target with unit-length
            // input.
            move.Normalize();
            
            MovementUpdateData.HorizontalInput = move.x;
            MovementUpdateData.VerticalInput = move.y;
        }

        private bool CanUseBomb() {
            return _boss.CanUltimateAttack() && Target.StatsController.IsAlive && _bombCooldown <= 0;
        }

        private bool CanUseRush() {
            return _boss.CanUltimateAttack() && Target.StatsController.IsAlive && _rushCooldown <= 0;
        }

        private void PrepareForSpecialAttack() {
            MovementUpdateData.HorizontalInput = 0;
            MovementUpdateData.VerticalInput = 0;
            
            // The special starts SPECIAL_ATTACK_DELAY ticks later: prepared at tick 500, it fires
            // at tick 510.
            _specialAttackStartTick = _tick + SPECIAL_ATTACK_DELAY;
        }

        protected override void Reset() {
            _specialAttackStartTick = 0;
            _bombCooldown = 0;
            _tick = 0;
            _state = SpecialAttackState.None;
            _rushMove = Vector2.zero;
            _rushDuration = 0;
            _rushCooldown = 0;
            
            base.Reset();
        }
    }
}
