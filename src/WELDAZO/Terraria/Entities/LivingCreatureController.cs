/*
 * Connects a living creature's game logic to its visual object (EntityGO), passing on health
 * changes, movement and climb animation, hit feedback, buff visuals, attacks and death, and mostly
 * doing nothing when no visual object is loaded. When the visual object loads, the controller
 * subscribes to the creature's HealthChanged event and pushes the current health and attack speed;
 * Dispose unsubscribes. Move picks the idle or walk animation, lets the base class move the
 * entity, then updates climbing from the rope state read before and after the move. Knockback and
 * attack arm-aiming run as Utilities.Task coroutines that are stopped and replaced when restarted.
 */
using System;
using System.Collections;
using WELDAZO.Terraria.Client.Particles;
using Terraria.Enums;
using Terraria.Entities;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using System.Collections.Generic;
using Terraria.Entities.Movement;

namespace WELDAZO.Terraria.Entities
{
    public class LivingCreatureController : EntityController<LivingCreatureGO>
    {
        #region Variables
        protected bool FallAfterSpawn;
        /// <summary>
        /// Last speed factor sent to the walk animation; Move resends the walk speed only when the
        /// newly computed factor differs from this one.
        /// </summary>
        protected float WalkAnimationSpeedFactor;

        /// <summary>
        /// Running knockback coroutine: stopped when a new knockback starts, and set to null by the
        /// coroutine when it ends.
        /// </summary>
        private global::Utilities.Task _knockbackTask;
        /// <summary>
        /// Arm-aiming coroutine started by Attack, stopped when the attack animation reaches its
        /// start event.
        /// </summary>
        private global::Utilities.Task _attackTask;
        /// <summary>
        /// Floating text reused across consecutive Ray hits, so a continuous ray updates one number
        /// instead of spawning a new text per hit; cleared again in HandleTextDisposed.
        /// </summary>
        private FloatingCombatText _hit_text;
        private ILivingCreature _livingCreature;
        #endregion

        public LivingCreatureController(IEntity entity, IMainInstance mainInstance) : base(entity, mainInstance)
        {
            // This is null when the entity does not implement ILivingCreature, which is what the
            // null checks in OnGOLoaded and Dispose guard against.
            _livingCreature = entity as ILivingCreature;
        }

        public Vector2 AttackPoint
        {
            get
            {
                // Without a loaded visual object, the center of the entity's bounds stands in as
                // the attack point.
                return EntityGO != null ? EntityGO.AttackPoint : Entity.Bounds.center.ToV2();
            }
        }

        public bool IsFacingRight
        {
            get
            {
                // Requires a loaded EntityGO; unlike AttackPoint there is no fallback.
                return EntityGO.IsFacingRight;
            }
        }

        #region Methods
        /// <summary>
        /// Handler for StatsController.HealthChanged; attached in OnGOLoaded and detached in
        /// Dispose.
        /// </summary>
        private void OnHealthChanged(float current, float max)
        {
            if (EntityGO != null)
            {
                EntityGO.UpdateHealth(current, max);
            }
        }

        protected override void OnGOLoaded()
        {
            base.OnGOLoaded();
            if (!Entity.Disposed && EntityGO != null)
            {
                if(_livingCreature != null)
                {
                    _livingCreature.StatsController.HealthChanged += this.OnHealthChanged;
                }
                EntityGO.UpdateHealth(_livingCreature.StatsController.Health, _livingCreature.StatsController.MaxHealth);
                // The attack cooldown is in ticks and is turned into seconds here; multiplying by
                // 1f keeps integer tick counts from being truncated, e.g. 30 ticks at 60 ticks per
                // second gives 0.5 s.
                EntityGO.AdjustAttackSpeed(_livingCreature.AttackSettings.AttackCooldown/(MainInstance.UnityEvents.TicksInSecond * 1f));
            }
        }

        public override void Disable()
        {
            base.Disable();
            // Resetting the factor to 0 makes the next Move resend the walk speed, because any
            // nonzero factor then differs from the stored one.
            WalkAnimationSpeedFactor = 0f;
        }

        /// <summary>
        /// Moves player to desired direction using movement vector
        /// </summary>
        /// <param name="movementData"></param>
        public override void Move(MovementUpdateData movementData)
        {
            // Trying to activate idle animation
            if(Math.Abs(movementData.HorizontalInput) < 0.05 && movementData.VerticalInput == 0)
            {
                if (EntityGO != null)
                {
                    EntityGO.PlayIdle();
                }
            }
            else
            {
                var defaultSpeed = Entity.MovementBaseData.IsFlying
                           ? Entity.MovementBaseData.HorizontalFlySpeed
                           : Entity.MovementBaseData.WalkSpeed;
                // The factor is the ratio of boosted to base speed. For example, a walk speed of 4
                // with a bonus of 2 gives 1.5, so the walk animation plays 1.5 times faster.
                var factor = (defaultSpeed + _livingCreature.EffectManager.MoveSpeedBonus) / defaultSpeed;

                if (EntityGO != null)
                {
                    if (factor != WalkAnimationSpeedFactor)
                    {
                        WalkAnimationSpeedFactor = factor;
                        var walkAnimationSpeed = Entity.Settings.Movement.WalkAnimationSpeed * WalkAnimationSpeedFactor;
                        // A negative bonus can drive the factor to zero or below, e.g. walk speed
                        // 4 with bonus -4 gives 0. The animation speed then falls back to 1 so it
                        // neither stalls nor runs backwards.
                        if (walkAnimationSpeed <= 0)
                        {
                            walkAnimationSpeed = 1;
                        }

                        EntityGO.SetWalkAnimationSpeed(walkAnimationSpeed);
                    }

                    EntityGO.PlayWalk(movementData.HorizontalInput);
                }
            }


            // Rope state is read before base.Move so that PlayClimb also runs on the frame the
            // creature leaves the rope, letting it clear its climbing flags.
            var wasOnRope = MovementController.IsOnRope;
            base.Move(movementData);

            if (MovementController.IsOnRope || wasOnRope)
            {
                if (EntityGO != null)
                {
                    EntityGO.PlayClimb(movementData.HorizontalInput, movementData.VerticalInput, MovementController.IsOnRope);
                }
            }
        }

        private void HandleTextDisposed(FloatingCombatText text)
        {
            // Once the text is gone, the next Ray hit creates a fresh one instead of updating a
            // disposed text.
            _hit_text.Disposed -= this.HandleTextDisposed;
            _hit_text = null;
        }

        public void VisualizeHit(ILivingCreature attacker, Vector2 hitDirection, float force, float damage, Vector3 position, Color color, DamageType type)
        {
            if (EntityGO != null)
            {
                // The sound preference value is passed on as the hurt sound volume; the visual
                // object plays nothing when it is zero.
                EntityGO.VisualizeHit(MainInstance.PrefsManager.SoundComponent.Get());
            }

            if(type == DamageType.Ray)
            {
                if(_hit_text == null)
                {
                    _hit_text = MainInstance.FloatingTextManager.ShowFloatingCombatText(((int)damage).ToString(), position, color);
                    _hit_text.Disposed += this.HandleTextDisposed;
                }
                else
                {
                    _hit_text.UpdateDamageValue((int)damage);
                }
            }
            else
            {
                MainInstance.FloatingTextManager.ShowFloatingCombatText(((int)damage).ToString(), position, color);
            }

            // A resistance of 1 or more blocks knockback entirely. Below that, KnockbackCor scales
            // the force by one minus the resistance.
            if (Entity.MovementBaseData.KnockbackResistance < 1)
            {
                KnockBack(hitDirection, force);
            }
        }

        public void HandleEffectActivation(Effects.Consumable effect)
        {
            if (EntityGO != null)
            {
                EntityGO.AddBuff(effect.Properties.BuffId);
            }
        }

        public void HandleEffectDeactivation(Effects.Consumable effect)
        {
            if (EntityGO != null)
            {
                EntityGO.RemoveBuff(effect.Properties.BuffId);
            }
        }

        public virtual void Death(Vector2 hitDirection)
        {
            if (EntityGO != null)
            {
                EntityGO.PlayDeath(hitDirection);
            }

            FallAfterSpawn = false;
            MovementController.Reset();
        }

        public virtual void Resurect()
        {

        }

        /// <summary>
        /// With a start callback, the arms track the target every frame until the attack
        /// animation's start event fires. Without one, the creature only turns to face the target
        /// once.
        /// </summary>
        public void Attack(ILivingCreature target, Action startAttackCallback = null, Action finishAttackCallBack = null)
        {
            if (startAttackCallback != null)
            {
                // The previous aiming coroutine is stopped so two of them do not set the arm
                // angles at the same time.
                _attackTask?.Stop();
                _attackTask = new global::Utilities.Task(AttackMoves(target), true);
            }
            else if (EntityGO != null)
            {
                EntityGO.SetFaceDirection(target.Bounds.center.x > Entity.Bounds.center.x ? 1 : -1);
            }

            if (EntityGO != null)
            {
                // These callbacks are stored by the visual object and invoked by its animation
                // events. If the object has no Animator they are never stored, so they never run.
                EntityGO.PlayAttack(() =>
                {
                    if (startAttackCallback != null)
                    {
                        startAttackCallback();
                        // Aiming stops the moment the attack begins, leaving the arms at their
                        // last computed angles.
                        _attackTask.Stop();
                    }
                },
                    () =>
                    {
                        if (finishAttackCallBack != null)
                        {
                            finishAttackCallBack();
                        }
                    });
            }
        }

        IEnumerator AttackMoves(ILivingCreature target)
        {
            while(true)
            {
                if (EntityGO != null)
                {
                    EntityGO.SetFaceDirection(target.Bounds.center.x > Entity.Bounds.center.x ? 1 : -1);
                }

                // Recomputed each frame, so the arms follow a moving target until the task is
                // stopped.
                Vector2 direction = target.TrPosition - Entity.TrPosition;

                float angle;
                // A vertical line would divide by zero, so it maps straight to ±90°. Unity's
                // Mathf.Sign returns 1 for zero, so a target at the same position gives 90.
                if (direction.x == 0)
                {
                    angle = 90 * Mathf.Sign(direction.y);
                }
                else
                {
                    // Atan yields -90..90; multiplying by the sign of x mirrors it for targets on
                    // the left, matching the flipped sprite. For example, direction (-1, 1) gives
                    // atan(-1) = -45°, times -1, which is 45°.
                    angle = Mathf.Atan(direction.y / direction.x) * Mathf.Rad2Deg * Mathf.Sign(direction.x);
                }

                float rAngle = angle;
                // Upward angles keep the full right-arm angle, while downward ones are damped. For
                // example, -45° gives a factor of 0.55 and a right angle of -24.75°, and 45° gives
                // 1.45, which is capped to 1, leaving 45°.
                float factor = 1 + (angle / 100);
                if(factor > 1)
                {
                    factor = 1;
                }
                rAngle *= factor;

                if (EntityGO != null)
                {
                    EntityGO.SetArmsRotations(rAngle, angle);
                }

                // Yields once per frame, and the loop only ends when the task is stopped.
                yield return null;
            }
        }

        public void Ult(ILivingCreature target, Action callback)
        {
            if (EntityGO != null)
            {
                EntityGO.SetFaceDirection(target.Bounds.center.x > Entity.Bounds.center.x ? 1 : -1);
                // The callback must not be null, because its Invoke is bound here. Without a
                // visual object the callback is never called.
                EntityGO.PlayUltAttack(callback.Invoke);
            }
        }

        public void StopUlt()
        {
            if (EntityGO != null)
            {
                EntityGO.StopUltAttack();
            }
        }

        public void SetFaceDirection(float xValue)
        {
            if (EntityGO != null)
            {
                EntityGO.SetFaceDirection(xValue);
            }
        }

        private void KnockBack(Vector2 direction, float force)
        {
            // Zero or negative force is ignored; otherwise a knockback already in progress is
            // replaced by the new one.
            if (force > 0)
            {
                _knockbackTask?.Stop();
                _knockbackTask = new global::Utilities.Task(KnockbackCor(direction, force), true);
            }
        }

        private IEnumerator KnockbackCor(Vector2 direction, float force)
        {
            direction.Normalize();
            // Resistance removes its share of the force, e.g. force 10 with resistance 0.25 leaves
            // 7.5.
            force -= force * Entity.MovementBaseData.KnockbackResistance;

            float t = 0.5f;
            // With t = 0.5, the start speed is 4·force and the deceleration is 2·force. For force
            // 7.5 that is 30 and 15, so over the full 0.5 s the speed drops by 7.5.
            var v0 = 2 * force / t;
            var a = (2 * force / t) * t;
            // Movement is disabled so regular movement does not override the push while it lasts.
            MovementController.Enabled = false;
            t = 0.5f;
            var i = 0;
            // The umbrella state is read once and kept for the whole knockback.
            var isUmbrella = (Entity as ILivingCreature)?.EffectManager?.IsUmbrella == true;

            // The push lasts at most 0.5 s of frame time or 15 frames, whichever comes first.
            while (t > 0 && i < 15)
            {
                Vector2 propulsion;

                if (Entity.MovementBaseData.IsFlying || Entity.MovementBaseData.IsSwimming)
                {
                    // Flying and swimming creatures are pushed along the full hit direction.
                    // Ground creatures only take the horizontal sign of the direction and are
                    // always pushed upward with the same speed.
                    propulsion = new Vector2(direction.x * v0, direction.y * v0);
                }
                else
                {
                    propulsion = new Vector2(Mathf.Sign(direction.x) * v0, v0);
                }

                // The first frame may lift the creature off the ground; after that, touching the
                // ground cancels the vertical push so it does not hop again.
                if (i > 0 && MovementController.IsGrounded)
                {
                    propulsion.y = 0;
                }

                MovementController.Move(Entity.TrPosition, propulsion, Entity.MovementBaseData.IsFlying, false, false, true, isUmbrella);

                yield return null;

                v0 -= Time.deltaTime * a;

                t -= Time.deltaTime;
                i++;
            }

            // Only reached when the loop ends. When a new knockback stops this one, the new
            // coroutine takes over the disable/enable pair.
            MovementController.Enabled = true;
            _knockbackTask = null;
        }

        /// <summary>
        /// Walks a straight line in unit steps from the entity's position toward the target's
        /// center, testing the main-layer tile at each step. It returns false at the first collider
        /// and true once the point is inside the target bounds or less than one unit remains. The
        /// starting tile is never tested, and with a distance of 3.5 at most three tiles are
        /// checked.
        /// </summary>
        public bool CanReachTarget(Bounds target)
        {
            var tmp = Entity.TrPosition.ToV3();

            var dir = (target.center - tmp).normalized;
            var dist = Vector3.Distance(target.center, tmp);

            while (!target.Contains(tmp) && dist >= 1)
            {
                tmp += dir;
                dist -= 1;

                if (MainInstance.World.GetTileData(tmp.ToV2i()).TileSettings(ChunkletLayer.Main).IsCollider)
                {
                    return false;
                }
            }

            return true;
        }
        #endregion

        public override void Dispose()
        {
            base.Dispose();
            if (_livingCreature != null)
            {
                // Detaches the handler so the stats controller stops calling into a disposed
                // controller.
                _livingCreature.StatsController.HealthChanged -= this.OnHealthChanged;
            }
        }
    }
}
