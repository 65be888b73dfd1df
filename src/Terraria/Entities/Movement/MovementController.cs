/*
 * Moves one entity through the tile world each frame and reports where it ended up, whether it hit
 * something, and changes in its grounded and falling state. Move(MovementUpdateData) works out the
 * frame's step count and calls MoveNormalized once per step. MoveNormalized picks a mode (flying,
 * swimming, rope or ground) and builds a desired displacement. It then has BoundsController clip
 * that displacement against colliders, with SurroundingController queried for ropes, water,
 * cobwebs and nearby tiles. Vertical speed, jump count, falling state and rope-release state live
 * in fields that persist between frames, so the order in which the helpers run matters.
 */
using System;
using UnityEngine;
using Utilities;
using WELDAZO.Terraria.Tiles;
using Terraria.Enums;
using Terraria.Structs;
using Helper = WELDAZO.Terraria.Helpers.Helper;

namespace Terraria.Entities.Movement
{
    /// <summary>
    /// Holds per-entity movement state across frames; one instance serves one entity and reads its
    /// effect bonuses through the living-creature view.
    /// </summary>
    public class MovementController
    {
        #region Constants

        /// <summary>
        /// Downward acceleration in world units per second squared; it is also used to turn a jump
        /// height into a launch speed.
        /// </summary>
        private const float Gravity = 40f;
        /// <summary>
        /// Extra height added to every jump-speed calculation; ApplyGravity also uses it as the
        /// gravity multiplier while an umbrella is open and the entity is not rising.
        /// </summary>
        private const float JumpOffset_Y = 0.3f;
        /// <summary>
        /// Horizontal nudge applied after a liquid auto-jump; CheckAutoJump also uses it as the
        /// threshold below which an auto-jump target counts as absent.
        /// </summary>
        private const float JumpOffset_X = 0.1f;

        #endregion

        #region Events

        /// <summary>
        /// Each event starts with an empty handler, so it can be raised without checking for
        /// subscribers; PositionChanged carries the final position, the collision flag and the tile
        /// where the collision was reported.
        /// </summary>
        public event Action<Vector2, bool, Vector2i> PositionChanged = (position, collided, collisionPosition) => { };
        public event Action<bool, float> FallingStateChanged = (isFalling, fallingDistance) => { };
        public event Action<bool> GroundStateChanged = a => { };
        public event Action<Vector2> ActualPositionChanged = currentPosition => { };

        #endregion

        #region Properties
        
        /// <summary>
        /// When false, the per-frame Move(MovementUpdateData) returns at once, but the direct
        /// Move(Vector2, ...) overloads still run.
        /// </summary>
        public bool Enabled { get; set; }
        public bool IsGrounded { get; private set; }
        public bool IsMoving { get; private set; }
        public MoveDirection MoveDirection { get; private set; }
        /// <summary>
        /// Becomes true only when a rope is detected and the vertical input is positive; it is
        /// cleared in Move when no rope is found.
        /// </summary>
        public bool IsOnRope { get; private set; }

        #endregion

        #region Members
        
        /// <summary>
        /// Current vertical velocity in units per second; it carries over between frames and
        /// substeps and is overwritten by jumps, landings, ceiling hits and rope input.
        /// </summary>
        private float _ySpeed;
        /// <summary>
        /// Counts air jumps since the last landing; ApplyGravity allows the double jump only while
        /// it is zero.
        /// </summary>
        private int _jumpCount;

        private readonly WELDAZO.Terraria.ServiceLocator.IMainInstance _mainInstance;

        private readonly global::Terraria.Structs.MovementBaseData _baseData;
        
        private BoundsController _boundsController;
        private WELDAZO.Terraria.Entities.Movement.SurroundingController _surroundingsController;

        private WELDAZO.Terraria.Entities.IEntity _entity;
        private WELDAZO.Terraria.Entities.ILivingCreature _livingCreature;

        /// <summary>
        /// Falling bookkeeping: _startFallPos is the world position where the fall began, and
        /// _fallingDistance is its height minus the current height, refreshed at the end of each
        /// Move.
        /// </summary>
        private bool _isFalling;
        private float _fallingDistance = 0;
        private Vector2i? _startFallPos;

        /// <summary>
        /// Last collision flag seen during substepping; a change to true stops the substep loop
        /// early.
        /// </summary>
        private bool _isCollided;
        private Vector2i _lastPosition;

        /// <summary>
        /// Per axis, a nonzero component records that moving that way would leave the rope; x
        /// stores the sign of the blocked move, and y is set to 1 when the next tile up has no
        /// rope.
        /// </summary>
        private Vector2i _releaseRopeDirections;
        /// <summary>
        /// Latches true once a release direction exists and no input is held; after that,
        /// MoveOnRope lets the entity pass the blocked axis instead of holding it back.
        /// </summary>
        private bool _canReleaseRope;
        private bool _needToShiftOnRope;
        /// <summary>
        /// Facing recorded when the rope was grabbed; ShiftOnRope compares it with the current
        /// facing to detect a turn.
        /// </summary>
        private bool _ropeFaceToRight;
        /// <summary>
        /// Set when any rope step hits a solid collision; it stops vertical snapping in ShiftOnRope
        /// and is cleared when the rope is released.
        /// </summary>
        private bool _collidedOnRope;
        /// <summary>
        /// True until the first horizontal alignment after grabbing the rope, which uses its own
        /// offsets.
        /// </summary>
        private bool _firstJumpOnRope;
        #endregion
        
        /// <summary>
        /// Keeps references only; no movement state is prepared here, so Enabled stays false until
        /// set.
        /// </summary>
        public MovementController(WELDAZO.Terraria.ServiceLocator.IMainInstance mainInstance, WELDAZO.Terraria.Entities.IEntity entity, WELDAZO.Terraria.Entities.Movement.SurroundingController surroundingController, BoundsController boundsController, global::Terraria.Structs.MovementBaseData movementBaseData)
        {
            _baseData = movementBaseData;
            _mainInstance = mainInstance;
            
            _entity = entity;
            // This cast yields null for entities that are not living creatures, but ground, swim
            // and rope movement all read EffectManager or LivingCreatureController through it, so
            // those paths require a living creature.
            _livingCreature = entity as WELDAZO.Terraria.Entities.ILivingCreature;
            
            _surroundingsController = surroundingController;
            _boundsController = boundsController;
        }

        #region Public

        /// <summary>
        /// Puts the entity back on the ground with no fall in progress; vertical speed, jump count
        /// and rope state are left as they are.
        /// </summary>
        public void Reset()
        {
            IsGrounded = true;
            _isFalling = false;
            _fallingDistance = 0;
        }
        
        /// <summary>
        /// Per-frame entry point: it runs one full-length trial step, then may redo the frame as
        /// several shorter substeps, updates IsMoving and MoveDirection, raises PositionChanged and
        /// refreshes the falling distance.
        /// </summary>
        public void Move(MovementUpdateData movementData)
        {
            if (!Enabled) return;
            
            BoundsCorrection? correction = null;
            bool tempCollided;
            Vector2 currentPosition = movementData.Position;
            
            // Rope handling runs before movement so that IsOnRope decides which mode
            // MoveNormalized uses in this frame.
            if (_entity.MovementBaseData.CanMoveOnRope)
            {
                // The rope probe gets false only when a horizontal release is pending and the
                // entity still faces the way it faced when grabbing; otherwise it gets true.
                bool isRope = _surroundingsController.CheckRope(!(_releaseRopeDirections.x != 0 &&
                                                                  _ropeFaceToRight == _livingCreature.LivingCreatureController.IsFacingRight));
                if (isRope)
                {
                    // A rope is grabbed only by pressing up while touching one; touching a rope
                    // without upward input leaves the entity in its current mode.
                    if (!IsOnRope && movementData.VerticalInput > 0)
                    {
                        IsOnRope = true;
                        _ropeFaceToRight = _livingCreature.LivingCreatureController.IsFacingRight;
                        _firstJumpOnRope = true;
                    }
                }
                else
                {
                    // Leaving a rope: pressing up launches a jump at the speed needed to reach
                    // JumpHeight scaled by the effect bonus plus JumpOffset_Y, for example sqrt(2
                    // × (2 + 2 × 0.5 + 0.3) × 40) ≈ 16.2 for height 2 and bonus 0.5; otherwise the
                    // entity drops from rest.
                    if (IsOnRope)
                    {
                        if (movementData.VerticalInput > 0)
                            _ySpeed = Mathf.Sqrt(2 * (_baseData.JumpHeight + _baseData.JumpHeight *
                                                              _livingCreature.EffectManager.JumpHeight + JumpOffset_Y) *
                                                 Gravity);
                        else
                            _ySpeed = 0;

                        _canReleaseRope = false;
                        _releaseRopeDirections = Vector2i.Zero;
                        _jumpCount = 0;

                        _collidedOnRope = false;
                    }

                    IsOnRope = false;
                }
            }
            
            // These are snapshots from before the trial step, so the substep pass can restore the
            // vertical speed and jump count that the trial changed.
            float currentYSpeed = _ySpeed;
            int currentJumpCount = _jumpCount;

            // Step count from frame rate: at 60 fps it stays 1, at 30 fps it is 2, at 20 fps it is
            // 3, and below 12 fps it is 4.
            int count = 1;
            float frameRate = 1f / Time.deltaTime;
            if (frameRate < 50) count = 2;
            if (frameRate < 25) count = 3;
            if (frameRate < 12) count = 4;
            
            // AI 
            // needed just for some enemies to give clear jump signals to the server.
            if (!movementData.IsControlledVerticalInput)
                movementData.VerticalInput = movementData.VerticalInput > 0
                    ? 1
                    : movementData.VerticalInput < 0
                        ? -1
                        : 0;
            
            // Trial move over the whole frame; its result is kept as is when a single step
            // suffices or when the entity is on a rope.
            Vector2 newPosition = MoveNormalized(movementData, Time.deltaTime, movementData.VerticalInput, out tempCollided, out correction);
            Vector2 delta = movementData.Position - newPosition;
            float magnitude = delta.magnitude;
            // The frame is split when the frame rate is low or when the trial moved half a unit or
            // more, so a single step never skips past a tile.
            if (count > 1 || magnitude >= 0.5f)
            {
                if (!IsOnRope)// needed for ropes, because it's simpler to recalculate all movements than correct positions
                {
                    _ySpeed = currentYSpeed;// to correct vertical speed impact while dividing the movement distance on several steps
                    _jumpCount = currentJumpCount;
                
                    // increases the number of steps when a player has a big distance between its current and correct position (eg, when returning back from drag to a big position delta)
                    int divided = Mathf.CeilToInt(magnitude / 0.5f);//diving magnitude by a max speed(0.5)
                    // The step count becomes the larger of the frame-rate count and ceil(magnitude
                    // / 0.5); for example, a 1.3-unit trial move gives 3 steps.
                    if (divided > count)
                        count = divided;

                    // The substeps start again from the frame's starting position, not from the
                    // trial result; the trial's other side effects, such as entity position and
                    // grounded state, are not rolled back.
                    float timeStep = Time.deltaTime / count;
                    MovementUpdateData moveData = movementData;
                    float verticalInput = movementData.VerticalInput;// needed to drop vertical input for additional steps and use it only once to make correct movent while jumping
                    
                    for (int i = 0; i < count; ++i)
                    {
                        // Only the first substep sees the vertical input, so a jump is triggered
                        // once per frame rather than once per substep.
                        if (i > 0)
                            verticalInput = 0;

                        newPosition = MoveNormalized(moveData, timeStep, verticalInput, out tempCollided, out correction);
                    
                        // On a change to collided, the loop keeps the colliding position and
                        // stops; a change back to not collided only updates the flag and carries
                        // on.
                        if (_isCollided != tempCollided)
                        {
                            _isCollided = tempCollided;
                            if (_isCollided)
                            {
                                moveData.Position = newPosition;
                                break;
                            }
                        }

                        // Surrounding blocks are refreshed only when a substep crosses into a
                        // different tile.
                        Vector2i tilePosition = Helper.ToV2i(moveData.Position);
                        Vector2i newtilePosition = Helper.ToV2i(newPosition);

                        if (tilePosition != newtilePosition)
                        {
                            _surroundingsController.UpdateBlocks(newPosition);
                        }
                        
                        moveData.Position = newPosition;
                    }
                    
                    newPosition = moveData.Position;
                }
                else
                {
                    _isCollided = tempCollided;
                }
            }
            else
            {
                _isCollided = tempCollided;
            }
            
            // IsMoving compares the final position with the frame's input position, so being
            // pushed by gravity or corrections also counts as moving.
            IsMoving = (currentPosition - newPosition).sqrMagnitude > 0;
            MoveDirection = movementData.HorizontalInput > 0 ? MoveDirection.Right : MoveDirection.Left;
            PositionChanged(newPosition, tempCollided, correction.HasValue ? correction.Value.CollisionPosition : Vector2i.Zero);
            
            // While a fall is tracked, the distance is the start height minus the current world
            // height; it stays zero when not falling.
            if (_isFalling)
            {
                if (_startFallPos != null)
                    _fallingDistance = _startFallPos.Value.y - _entity.CurrentPosWorld.y;
            }
            else
                _fallingDistance = 0;
        }

        /// <summary>
        /// Dispatches one movement step by mode, in this priority: flying, then swimming, then
        /// rope, then ground. It returns the resulting position and reports collision and
        /// bounds-correction data.
        /// </summary>
        private Vector2 MoveNormalized(MovementUpdateData movementData, float timestep, float verticalInput, out bool collided, out BoundsCorrection? boundsCorrection)
        {
            BoundsCorrection correction = new BoundsCorrection();
            collided = false;
            Vector2 correctedPosition;
            Vector2 desiredMove;
            Vector2 result;
            // Flying entities skip gravity and ground checks entirely; IgnoreCollision chooses the
            // unobstructed path, which never reports a collision.
            if (_entity.MovementBaseData.IsFlying)
            {
                correctedPosition = movementData.Position;
                desiredMove = GetDesiredFly(movementData, timestep);
                if (!_entity.MovementBaseData.IgnoreCollision)
                    result = Fly(correctedPosition, desiredMove, out collided, out correction);
                else
                    result = FlyWithoutCollision(correctedPosition, desiredMove, out collided);
            }
            else if (_entity.MovementBaseData.IsSwimming)
            {
                if (_surroundingsController.IsUnderWater)
                {
                    correctedPosition = movementData.Position;
                    desiredMove = GetDesiredSwim(movementData, timestep);
                    result = Swim(correctedPosition, desiredMove, out collided);
                }
                else
                {
                    // A swimmer out of water only falls: gravity applies while airborne, and the
                    // vertical correction below then settles it onto the ground.
                    if (!IsGrounded)
                        desiredMove = ApplyGravity(Vector2.zero, timestep, IsGrounded, false, new Modifiers
                        {
                            IsUmbrella = _livingCreature.EffectManager.IsUmbrella,
                            IsDoubleJump = _livingCreature.EffectManager.IsDoubleJump,
                            IsJump = verticalInput > 0
                        });
                    else
                        desiredMove = Vector2.zero;
                    
                    // In this branch the target position is passed as the candidate, so the
                    // returned position already includes the fall.
                    result = DoVerticalCorrection(movementData.Position, movementData.Position + desiredMove, ref desiredMove);
                }
            }
            else if (IsOnRope)
            {
                correctedPosition = movementData.Position;
                desiredMove = GetDesiredRopeMove(movementData, timestep);
                result = MoveOnRope(correctedPosition, desiredMove, out collided, out correction);
            }
            else
            {
                // Ground movement runs in a fixed order: desired velocity, then vertical
                // correction (which updates IsGrounded), then gravity integration, then side
                // collision with an optional auto-jump.
                bool wasGrounded = IsGrounded;
                // The jump height passed in is the base height plus the base height times the
                // effect bonus.
                desiredMove = GetDesiredMove(movementData, _baseData.JumpHeight + _baseData.JumpHeight * _livingCreature.EffectManager.JumpHeight);
                // The vertical correction runs before gravity, because ApplyGravity reads the
                // IsGrounded value it sets.
                correctedPosition = DoVerticalCorrection(movementData.Position, movementData.Position, ref desiredMove);
                desiredMove = ApplyGravity(desiredMove, timestep, IsGrounded, false, new Modifiers
                {
                    IsUmbrella = _livingCreature.EffectManager.IsUmbrella,
                    IsDoubleJump = _livingCreature.EffectManager.IsDoubleJump,
                    IsJump = verticalInput > 0
                });

                // Auto-jump is considered when the entity can auto-jump, or when it is in liquid
                // and can jump out of liquid.
                bool autoJump = _entity.MovementBaseData.CanAutoJump || (_surroundingsController.IsSwim && _entity.MovementBaseData.CanJumpFromLiquid);
                result = Run(movementData, correctedPosition, desiredMove, autoJump, timestep, IsGrounded, false, new Modifiers
                {
                    IsUmbrella = _livingCreature.EffectManager.IsUmbrella,
                    IsDoubleJump = _livingCreature.EffectManager.IsDoubleJump,
                    IsJump = verticalInput > 0
                }, out collided, out correction);
                
                // Landing during this step is reported as a collision even when the sideways check
                // found nothing.
                if (!wasGrounded && IsGrounded)
                    collided = true;
            }
            
            boundsCorrection = correction;
            
            return result;
        }

        /// <summary>
        /// Convenience overload: jump goes to the autojump parameter, and collision is never
        /// ignored here.
        /// </summary>
        public void Move(Vector2 position, Vector2 desiredMove, bool isFlying = false, bool collide = true, bool jump = false)
        {
            Move(position, desiredMove, isFlying, jump, false, collide);
        }

        /// <summary>
        /// Moves an entity by a velocity that this method scales by Time.deltaTime, without player
        /// input. The ground path clamps the step to half a unit and uses the umbrella flag only
        /// for gravity.
        /// </summary>
        public void Move(Vector2 position, Vector2 desiredMove, bool isFlying, bool autojump, bool isIgnoreCollision, bool isVoidCollider, bool isUmbrella = false)
        {
            // Ignoring collision implies flight, because only the flying branch has a
            // collision-free path.
            if (isIgnoreCollision)
                isFlying = true;
            Vector2 correctedPosition;
            Vector2 moveAmount;
            bool collided = false;
            BoundsCorrection correction = new BoundsCorrection();
            MovementUpdateData moveData = new MovementUpdateData
            {
                Position = position,
                HorizontalInput = 0,
                VerticalInput = 0,
                IsControlledVerticalInput = false,
                Rotation = Quaternion.identity
            };
            if (isFlying)
            {
                correctedPosition = position;
                if (!isIgnoreCollision)
                    moveAmount = Fly(correctedPosition, desiredMove * Time.deltaTime, out collided, out correction);
                else
                    moveAmount = FlyWithoutCollision(correctedPosition, desiredMove * Time.deltaTime, out collided);
            }
            else
            {
                // If the vertical correction has just landed the entity, the requested velocity is
                // discarded, so the landing frame adds no further motion.
                bool wasGrounded = IsGrounded;
                correctedPosition = DoVerticalCorrection(position, position, ref desiredMove);
                if (!wasGrounded && IsGrounded)
                    desiredMove = Vector2.zero;
                // Here clamp is true, so ApplyGravity limits the step length to 0.5 whatever the
                // velocity passed in.
                desiredMove = ApplyGravity(desiredMove, Time.deltaTime, IsGrounded, true, new Modifiers
                {
                    IsUmbrella = isUmbrella,
                    IsDoubleJump = false,
                    IsJump = false
                });
                moveAmount = Run(moveData, correctedPosition, desiredMove, autojump, Time.deltaTime, IsGrounded, true, new Modifiers
                {
                    IsUmbrella = isUmbrella,
                    IsDoubleJump = false,
                    IsJump = false
                }, out collided, out correction);
                if (!wasGrounded && IsGrounded)
                    collided = true;
            }
                
            MoveDirection = desiredMove.x > 0 ? MoveDirection.Right : MoveDirection.Left;
            // MoveDirection is Left whenever the requested x is zero or negative; moveAmount is
            // the corrected position, not a delta.
            PositionChanged(moveAmount, collided, correction.CollisionPosition);
        }

        #endregion

        #region Private
        
        /// <summary>
        /// Effect flags that ApplyGravity and CheckAutoJump read; IsJump is true only when the
        /// step's vertical input is positive.
        /// </summary>
        private struct Modifiers
        {
            public bool IsUmbrella;
            public bool IsDoubleJump;
            public bool IsJump;
        }

        /// <summary>
        /// Clips the full desired move with sides-only checks, so vertical handling must already be
        /// folded into correctedPosition and desiredMove.
        /// </summary>
        private Vector2 Run(MovementUpdateData movementData, Vector2 correctedPosition, Vector2 desiredMove, bool autojump, float timestep, bool isGrounded, bool clamp, Modifiers modifiers, out bool collided, out BoundsCorrection boundCorrection)
        {
            boundCorrection = _boundsController.GetBoundsCorrection(new BaseBoundsData(correctedPosition, correctedPosition + desiredMove), AABBCheckType.SidesOnly, false, _entity.TrRotation);
            Vector2 newPostionVector;
            // Without auto-jump, the side-corrected position and its collision flag are returned
            // as they are.
            if (autojump)
                newPostionVector = CheckAutoJump(movementData, boundCorrection, correctedPosition, desiredMove, timestep, isGrounded, clamp, modifiers, out collided);
            else
            {
                newPostionVector = boundCorrection.CorrectedPosition;
                collided = Utils.IsCollided(boundCorrection.Collided);
            }

            return newPostionVector;
        }
        
        /// <summary>
        /// Replaces a blocked sideways move with a step-up when a reachable ledge exists. If no
        /// case applies, it falls through and returns the original side correction.
        /// </summary>
        private Vector3 CheckAutoJump(MovementUpdateData movementData, BoundsCorrection result, Vector2 correctedPosition,
            Vector2 desiredMove, float timestep, bool isGrounded, bool clamp, Modifiers modifiers, out bool collided)
        {
            if (_baseData.CanAutoJump || _baseData.CanJumpFromLiquid)
            {
                // Only a sideways collision with real horizontal intent can trigger a step-up, and
                // only while grounded or in liquid.
                if (Utils.IsCollided(result.Collided) && !Mathf.Approximately(desiredMove.x, 0f))
                {
                    if (isGrounded || _surroundingsController.IsSwim)
                    {
                        Vector2 autoJumpPostion = GetAutoJumpPosition(correctedPosition, desiredMove);
                        
                        // A target y below JumpOffset_X means GetAutoJumpPosition found no free
                        // ledge, because it sets y to 0 in that case.
                        if (autoJumpPostion.y < JumpOffset_X)
                        {
                            collided = Utils.IsCollided(result.Collided);
                            return result.CorrectedPosition;
                        }

                        if (IsAbleToAutoJump(result, correctedPosition, autoJumpPostion, isGrounded))
                        {
                            // Liquid hop: when the ledge is at most 2 units above, the entity is
                            // placed on it with a bottom-only check and nudged JumpOffset_X toward
                            // the travel direction; the reported collision is still the original
                            // side hit.
                            if (_surroundingsController.IsSwim && _baseData.CanJumpFromLiquid && autoJumpPostion.y - correctedPosition.y <= 2)
                            {
                                BoundsCorrection newResult = _boundsController.GetBoundsCorrection(new BaseBoundsData(correctedPosition, autoJumpPostion), AABBCheckType.BottomOnly, false, _entity.TrRotation);
                                if (autoJumpPostion.x > correctedPosition.x) newResult.CorrectedPosition.x += JumpOffset_X;
                                if (autoJumpPostion.x < correctedPosition.x) newResult.CorrectedPosition.x -= JumpOffset_X;
                                collided = Utils.IsCollided(result.Collided);
                                return newResult.CorrectedPosition;
                            }
                            
                            if (isGrounded)
                            {
                                if (_baseData.CanAutoJump)
                                {
                                    // A one-step jump input is set on the local movement data so
                                    // that GetDesiredMove yields a launch speed, and it is cleared
                                    // again afterwards.
                                    movementData.VerticalInput = 1f;
                                    float jumpDistance = autoJumpPostion.y - correctedPosition.y;
                                    // Rises under half a unit use height 0, which still gives a
                                    // launch speed of sqrt(2 × 0.3 × 40) ≈ 4.9 from JumpOffset_Y;
                                    // larger rises use the exact height.
                                    desiredMove = GetDesiredMove(movementData, jumpDistance < 0.5f ? 0 : jumpDistance);
                                    desiredMove = ApplyGravity(desiredMove, timestep, isGrounded, clamp, modifiers);
                                    movementData.VerticalInput = 0f;
                                    // Vertical and horizontal motion are resolved separately:
                                    // first a top-only check lifts the entity, then a sides-only
                                    // check moves it across from the raised position.
                                    Vector2 uppedPosition = _boundsController.GetBoundsCorrection(new BaseBoundsData(correctedPosition, correctedPosition + new Vector2(0, desiredMove.y)), AABBCheckType.TopOnly, false, _entity.TrRotation).CorrectedPosition;
                                    result = _boundsController.GetBoundsCorrection(new BaseBoundsData(uppedPosition, uppedPosition + new Vector2(desiredMove.x, 0)), AABBCheckType.SidesOnly, false, _entity.TrRotation);
                                }
                            }
                        }
                    }
                }
            }

            // The collision flag always comes from whichever correction result is returned.
            collided = Utils.IsCollided(result.Collided);
            return result.CorrectedPosition;
        }
        
        /// <summary>
        /// Collision-checked flight in steps no longer than the collision distance, stopping at the
        /// first step that collides.
        /// </summary>
        private Vector2 Fly(Vector2 correctedPosition, Vector2 desiredMove, out bool isCollided,
            out BoundsCorrection boundsCorrection)
        {
            BoundsCorrection correction = NormalizedMove(desiredMove, correctedPosition, false);
            isCollided = Utils.IsCollided(correction.Collided);
            boundsCorrection = correction;
            return correction.CorrectedPosition;
        }
        
        /// <summary>
        /// Moves in steps no longer than 0.15, placing the entity and raising ActualPositionChanged
        /// at each step. A 0.4 move, for example, gives (int)(0.4 / 0.15) + 1 = 3 steps of about
        /// 0.133.
        /// </summary>
        private Vector2 FlyWithoutCollision(Vector2 correctedPosition, Vector2 desiredMove, out bool isCollided)
        {
            isCollided = false;
            float max = Math.Max(Math.Abs(desiredMove.x), Math.Abs(desiredMove.y));

            int normalizeCount = (int) (max / 0.15) + 1;

            Vector2 normalized = desiredMove / normalizeCount;
            Vector2 tempPosition = correctedPosition;
            
            for (int i = 0; i < normalizeCount; i++)
            {
                tempPosition = tempPosition + normalized;
                _entity.TrPosition = tempPosition;
                ActualPositionChanged(tempPosition);
            }
            
            // The return value is computed directly, not taken from the loop's accumulated
            // position.
            return correctedPosition + desiredMove;
        }

        /// <summary>
        /// Like Fly, but the bounds checks also take water into account.
        /// </summary>
        private Vector2 Swim(Vector2 correctedPosition, Vector2 desiredMove, out bool isCollided)
        {
            BoundsCorrection correction = NormalizedMove(desiredMove, correctedPosition, true);
            isCollided = Utils.IsCollided(correction.Collided);
            return correction.CorrectedPosition;
        }
        
        /// <summary>
        /// Moves along a rope in collision-distance steps. Each step is clipped on all sides,
        /// aligned by ShiftOnRope, and held back on any axis where the next tile has no rope until
        /// release is allowed.
        /// </summary>
        private Vector2 MoveOnRope(Vector2 correctedPosition, Vector2 desiredMove, out bool isCollided,
            out BoundsCorrection boundsCorrection)
        {
            float max = Math.Max(Math.Abs(desiredMove.x), Math.Abs(desiredMove.y));

            // At least one step is always taken, so a zero move still runs the alignment and
            // release logic once.
            int normalizeCount = Mathf.Max(Mathf.CeilToInt(max / _boundsController.CollisionDistance), 1);

            Vector2 normalized = desiredMove / normalizeCount;

            boundsCorrection = new BoundsCorrection();

            for (int i = 0; i < normalizeCount; i++)
            {
                boundsCorrection = _boundsController.GetBoundsCorrection(
                    new BaseBoundsData(correctedPosition, correctedPosition + normalized), AABBCheckType.AllSides,
                    false, _entity.TrRotation);

                // Once any step collides, the flag stays latched until the rope is released.
                if (!_collidedOnRope)
                    _collidedOnRope = boundsCorrection.Collided == CollisionType.True;

                Vector2 diff = boundsCorrection.CorrectedPosition - correctedPosition;

                // Alignment is requested only for axes that this step did not move along.
                if (!_canReleaseRope)
                    ShiftOnRope(ref boundsCorrection, diff.x == 0, diff.y == 0);

                Vector2i mainTile = new Vector2i(correctedPosition.x, correctedPosition.y);
                Vector2i sideTile = new Vector2i(correctedPosition.x + normalized.x, correctedPosition.y + normalized.y);

                bool xCollider = false;
                bool yCollider = false;

                // Rope continuity is checked only when the step crosses into a different tile.
                if (mainTile != sideTile)
                {
                    // checkX compares the current tile column with the rounded next x; checkY
                    // applies only when moving up into a higher tile row.
                    bool checkX = mainTile.x != (int)Math.Round(correctedPosition.x + normalized.x, MidpointRounding.AwayFromZero);
                    // Downward steps never set checkY, so leaving the rope by its bottom end is
                    // not blocked by this check.
                    bool checkY = sideTile.y > mainTile.y && mainTile.y != (int)Math.Round(correctedPosition.y + normalized.y, MidpointRounding.AwayFromZero);
                    if (checkX && checkY && !_surroundingsController.CheckRope(normalized, _livingCreature.LivingCreatureController.IsFacingRight))
                    {
                        xCollider = true;
                        yCollider = true;
                    }

                    // A horizontal step with no rope ahead records the direction and blocks x; if
                    // a rope is found, x is left free.
                    if (checkX)
                    {
                        if (_surroundingsController.CheckRope(new Vector2(normalized.x, 0), _livingCreature.LivingCreatureController.IsFacingRight))
                            xCollider = false;
                        else
                        {
                            _releaseRopeDirections.x = (int)Mathf.Sign(normalized.x);
                            xCollider = true;
                        }
                    }

                    // Moving up past the rope's top sets the vertical release direction and blocks
                    // y.
                    if (checkY)
                    {
                        if (!_surroundingsController.CheckRope(new Vector2(0, normalized.y), _livingCreature.LivingCreatureController.IsFacingRight))
                        {
                            _releaseRopeDirections.y = 1;
                            yCollider = true;
                        }
                        else
                            yCollider = false;
                    }
                }

                // Until release is allowed, a blocked axis snaps back to the step's start; a step
                // with no net movement either realigns (when a shift is pending) or ends the loop.
                if (!_canReleaseRope)
                {
                    if (xCollider && _releaseRopeDirections.x != 0)
                        boundsCorrection.CorrectedPosition.x = correctedPosition.x;
                    if (yCollider && _releaseRopeDirections.y != 0)
                        boundsCorrection.CorrectedPosition.y = correctedPosition.y;

                    if (boundsCorrection.CorrectedPosition == correctedPosition)
                    {
                        if (_needToShiftOnRope)
                            ShiftOnRope(ref boundsCorrection, true, true);
                        else
                            break;
                    }
                }
                else
                {
                    // Once release is allowed and the entity actually moves along a recorded axis,
                    // that direction is cleared; release stays allowed only if the other axis is
                    // still blocked.
                    if (_releaseRopeDirections.x != 0 &&
                        correctedPosition.x != boundsCorrection.CorrectedPosition.x)
                    {
                        _canReleaseRope = yCollider;
                        _releaseRopeDirections.x = 0;
                        _collidedOnRope = false;
                    }

                    if (_releaseRopeDirections.y != 0 &&
                        correctedPosition.y != boundsCorrection.CorrectedPosition.y)
                    {
                        _canReleaseRope = xCollider;
                        _releaseRopeDirections.y = 0;
                        _collidedOnRope = false;
                    }
                }

                // Each step commits the entity's position and refreshes the surroundings, so the
                // next step's rope probes see the new location.
                correctedPosition = boundsCorrection.CorrectedPosition;
                _entity.TrPosition = correctedPosition;
                _surroundingsController.UpdateBlocks(correctedPosition);
                ActualPositionChanged(correctedPosition);
            }

            isCollided = Utils.IsCollided(boundsCorrection.Collided);

            return correctedPosition;
        }
        
        /// <summary>
        /// Snaps the entity to a fixed offset within the rope tile on the requested axes, or moves
        /// it to the rope's other side when its facing has changed. It also sets
        /// _needToShiftOnRope.
        /// </summary>
        private void ShiftOnRope(ref BoundsCorrection boundsCorrection, bool x, bool y)
        {
            // An axis is aligned only if the caller asks for it and no release direction is
            // recorded on that axis.
            bool xCheck = x && _releaseRopeDirections.x == 0;
            bool yCheck = y && _releaseRopeDirections.y == 0;
            Vector2 newPos = Vector2.zero;

            // A facing change takes priority over ordinary alignment on both axes.
            if (_ropeFaceToRight != _livingCreature.LivingCreatureController.IsFacingRight)
            {
                // test1 only probes the current spot; test2 tries moving to the rope's other side.
                BoundsCorrection test1 = _boundsController.GetBoundsCorrection(new BaseBoundsData(boundsCorrection.CorrectedPosition, boundsCorrection.CorrectedPosition),
                    AABBCheckType.AllSides, false, _entity.TrRotation);
                
                // The target x is the rounded x plus -0.95 when the grab facing was left, or plus
                // 0.55 when it was right.
                Vector2 pos = new Vector2(
                    (int)Math.Round(boundsCorrection.CorrectedPosition.x, MidpointRounding.AwayFromZero) +
                    (!_ropeFaceToRight ? -0.95f : 0.55f), boundsCorrection.CorrectedPosition.y);
                
                BoundsCorrection test2 = _boundsController.GetBoundsCorrection(new BaseBoundsData(boundsCorrection.CorrectedPosition, pos),
                    AABBCheckType.AllSides, false, _entity.TrRotation);
                
                // If the other side is free, the entity moves there and the new facing is
                // accepted. If it is blocked but the current spot collides, the entity stays and
                // the facing is still accepted. Otherwise the creature is turned back to its grab
                // facing.
                if (!Utils.IsCollided(test2.Collided))
                {
                    boundsCorrection = test2;
                    _ropeFaceToRight = _livingCreature.LivingCreatureController.IsFacingRight;
                }
                else if (Utils.IsCollided(test1.Collided))
                {
                    boundsCorrection = test1;
                    _ropeFaceToRight = _livingCreature.LivingCreatureController.IsFacingRight;
                }
                else
                    _livingCreature.LivingCreatureController.SetFaceDirection(_ropeFaceToRight ? 1 : -1);
            }
            else if (xCheck)
            {
                if (_firstJumpOnRope)
                {
                    // First alignment after a grab: the offset is +0.05 when facing right or -0.45
                    // when facing left, moved one tile back when the rope probe reports false.
                    float dirOffset = _livingCreature.LivingCreatureController.IsFacingRight ? 0.05f : -0.45f;
                    if (!_surroundingsController.CheckRope(false))
                        dirOffset += _livingCreature.LivingCreatureController.IsFacingRight ? -1 : 1;

                    newPos.x = (int)Math.Round(boundsCorrection.CorrectedPosition.x, MidpointRounding.AwayFromZero) + dirOffset - boundsCorrection.CorrectedPosition.x;
                    _firstJumpOnRope = false;
                }
                else
                {
                    // xOffset is the x hundredths (rounded) modulo 100, minus 5. For x = 12.30
                    // this is 30 - 5 = 25, so a right-facing entity gets a shift of 12 + 1.05 -
                    // 12.30 = 0.75 and lands at 13.05.
                    int xOffset = (int) Math.Round(boundsCorrection.CorrectedPosition.x * 100, MidpointRounding.AwayFromZero) % 100 - 5;
                    // Facing right, the entity counts as aligned when the fraction is .05; facing
                    // left, when it is .55 (xOffset 50). Otherwise it targets round(x) + 1.05 or
                    // round(x) - 0.45.
                    if (_livingCreature.LivingCreatureController.IsFacingRight)
                    {
                        if (xOffset == 0)
                            xCheck = false;
                        else
                            newPos.x = (int) Math.Round(boundsCorrection.CorrectedPosition.x,
                                           MidpointRounding.AwayFromZero) +
                                       1.05f - boundsCorrection.CorrectedPosition.x;
                    }
                    else
                    {
                        if (xOffset == 50)
                            xCheck = false;
                        else
                            newPos.x = (int) Math.Round(boundsCorrection.CorrectedPosition.x,
                                           MidpointRounding.AwayFromZero) -
                                       0.45f - boundsCorrection.CorrectedPosition.x;
                    }
                }
            }

            if (yCheck)
            {
                // Vertical alignment targets a .35 fraction. For y = 7.80 the hundredths give 80,
                // so the shift is 8 + 0.35 - 7.80 = 0.55.
                int yOffset = (int) Math.Round(boundsCorrection.CorrectedPosition.y * 100,
                                  MidpointRounding.AwayFromZero) %
                              100;

                // Any earlier solid collision on the rope disables vertical snapping.
                if (yOffset == 35 || _collidedOnRope)
                    yCheck = false;
                else
                    newPos.y = (int) Math.Round(boundsCorrection.CorrectedPosition.y,
                                   MidpointRounding.AwayFromZero) +
                               0.35f - boundsCorrection.CorrectedPosition.y;
            }

            // The alignment is applied as a stepped move that does not stop on collision, so the
            // entity moves as far as the bounds allow.
            if (newPos.x != 0 || newPos.y != 0)
                boundsCorrection = NormalizedMove(newPos, boundsCorrection.CorrectedPosition, false, false);

            // After an alignment that ends on a floor or ceiling hit with rope above, the entity
            // tries the other side of the rope and flips its facing if that spot is free.
            if (Utils.IsCollided(boundsCorrection.Collided))
            {
                if (GetCollisionSide(boundsCorrection) == MoveDirection.Down || GetCollisionSide(boundsCorrection) == MoveDirection.Up)
                {
                    if (_surroundingsController.CheckRopeAbove())
                    {
                        Vector2 pos = new Vector2(
                            (int) Math.Round(boundsCorrection.CorrectedPosition.x,
                                MidpointRounding.AwayFromZero) +
                            (!_ropeFaceToRight ? -0.95f : 0.55f), boundsCorrection.CorrectedPosition.y);

                        BoundsCorrection test2 = _boundsController.GetBoundsCorrection(new BaseBoundsData(boundsCorrection.CorrectedPosition, pos),
                            AABBCheckType.AllSides, false, _entity.TrRotation);
                        
                        if (!Utils.IsCollided(test2.Collided))
                        {
                            _livingCreature.LivingCreatureController.SetFaceDirection(_ropeFaceToRight ? -1 : 1);
                            _ropeFaceToRight = _livingCreature.LivingCreatureController.IsFacingRight;
                            boundsCorrection = test2;
                        }
                        
                    }
                }
            }  

            // A shift stays pending if either axis was left unaligned, whether it was already in
            // place or skipped.
            _needToShiftOnRope = !xCheck || !yCheck;
        }
        
        /// <summary>
        /// Splits a move into equal steps of at most the collision distance, checking all sides
        /// each step. For example, 0.7 with a distance of 0.25 gives ceil(2.8) = 3 steps.
        /// </summary>
        private BoundsCorrection NormalizedMove(Vector2 desiredMove, Vector2 correctedPosition, bool checkWater, bool stopOnCollision = true)
        {
            float max = Math.Max(Math.Abs(desiredMove.x), Math.Abs(desiredMove.y));

            int normalizeCount = Mathf.Max(Mathf.CeilToInt(max / _boundsController.CollisionDistance), 1);

            Vector2 normalized = desiredMove / normalizeCount;

            BoundsCorrection tempBoundCorrection = new BoundsCorrection();

            for (int i = 0; i < normalizeCount; i++)
            {
                tempBoundCorrection = _boundsController.GetBoundsCorrection(
                    new BaseBoundsData(correctedPosition, correctedPosition + normalized), AABBCheckType.AllSides,
                    checkWater, _entity.TrRotation);

                // When stopping on collision, the colliding step's correction is returned but not
                // applied, so the entity stays at the last free position.
                if (Utils.IsCollided(tempBoundCorrection.Collided) && stopOnCollision)
                    break;

                _entity.TrPosition =
                    tempBoundCorrection
                        .CorrectedPosition; // here the entity has to be moved every time because CompCheck in neighbors levels depends on this position on each iteration.
                correctedPosition = tempBoundCorrection.CorrectedPosition;
                _surroundingsController.UpdateBlocks(correctedPosition);

                ActualPositionChanged(correctedPosition);
            }

            return tempBoundCorrection;
        }

        /// <summary>
        /// Flight velocity comes straight from the inputs; the horizontal speed gets the move-speed
        /// bonus, the vertical speed does not. Any fall in progress is discarded without raising
        /// FallingStateChanged.
        /// </summary>
        private Vector2 GetDesiredFly(MovementUpdateData movementData, float timestep)
        {
            Vector2 desiredMove = new Vector2(movementData.HorizontalInput * (_baseData.HorizontalFlySpeed + _livingCreature.EffectManager.MoveSpeedBonus),
            movementData.VerticalInput * (_baseData.VerticalFlySpeed));

            if (_isFalling)
            {
                _isFalling = false;
                _startFallPos = null;
                _fallingDistance = 0;
            }

            return desiredMove * timestep;
        }

        /// <summary>
        /// Underwater, both axes use walk speed plus bonus; like flight, this clears the fall state
        /// silently.
        /// </summary>
        private Vector2 GetDesiredSwim(MovementUpdateData movementData, float timestep)
        {
            Vector2 desiredMove = new Vector2(movementData.HorizontalInput * (_baseData.WalkSpeed + _livingCreature.EffectManager.MoveSpeedBonus),
                movementData.VerticalInput * (_baseData.WalkSpeed + _livingCreature.EffectManager.MoveSpeedBonus));

            if (_isFalling)
            {
                _isFalling = false;
                _startFallPos = null;
                _fallingDistance = 0;
            }

            return desiredMove * timestep;
        }

        /// <summary>
        /// Returns a velocity, not scaled by time. Horizontal is input times walk speed; vertical
        /// is the launch speed sqrt(2 × (jumpHeight + 0.3) × gravity) times the vertical input.
        /// With height 3 and normal gravity, that is sqrt(264) ≈ 16.2.
        /// </summary>
        private Vector2 GetDesiredMove(MovementUpdateData movementData, float jumpHeight)
        {
            Vector2 desiredMove;
            float walkSpeed = _baseData.WalkSpeed + _livingCreature.EffectManager.MoveSpeedBonus;
            if (!_surroundingsController.IsSwim)
            {
                // Cobwebs cut walk speed to about a tenth. They allow only the base jump height,
                // and only while grounded.
                if (_surroundingsController.IsInCobweb)
                {
                    walkSpeed *= 0.099999994f;
                    jumpHeight = IsGrounded ? _baseData.JumpHeight : 0;
                }

                // The cobweb gravity value is used only to size the launch speed; ApplyGravity
                // uses its own cobweb rule.
                float gravity = _surroundingsController.IsInCobweb ? 7.9999995f : Gravity;
                desiredMove = new Vector2(movementData.HorizontalInput * walkSpeed,
                    Mathf.Sqrt(2 * ((jumpHeight) + JumpOffset_Y) * gravity) * movementData.VerticalInput);
            }
            else
                desiredMove = new Vector2(movementData.HorizontalInput * walkSpeed,
                    movementData.VerticalInput * walkSpeed);
            return desiredMove;
        }

        /// <summary>
        /// Builds a rope move already scaled by timestep. Climbing uses the larger of _ySpeed and
        /// 18, descending uses a fixed -22, and no up input zeroes _ySpeed.
        /// </summary>
        private Vector2 GetDesiredRopeMove(MovementUpdateData movementData, float timestep)
        {
            // Release becomes allowed only while a release direction exists and both inputs are
            // zero, and it stays allowed after that.
            if (!_canReleaseRope)
                _canReleaseRope = (_releaseRopeDirections.x != 0 || _releaseRopeDirections.y != 0) &&
                                  movementData.VerticalInput == 0 && movementData.HorizontalInput == 0;

            Vector2 desiredMove = new Vector2(
                movementData.HorizontalInput *
                (_baseData.WalkSpeed + _livingCreature.EffectManager.MoveSpeedBonus) *
                timestep, 0);

            if (movementData.VerticalInput <= 0)
            {
                _ySpeed = 0;
                if (movementData.VerticalInput < 0)
                    desiredMove.y = -22 * timestep; // 40 * 0.55f
            }
            else
            {
                // Leftover upward speed above 18 is kept while climbing, so momentum from before
                // the grab is not cut short.
                if (_ySpeed > 18)
                    desiredMove.y = _ySpeed * timestep;
                else
                    desiredMove.y = 18 * timestep; // 40 * 0.45f
            }

            if (_isFalling)
            {
                _isFalling = false;
                _startFallPos = null;
                _fallingDistance = 0;
            }

            return desiredMove;
        }

        /// <summary>
        /// Integrates _ySpeed for one step and returns the displacement. Grounded input sets the
        /// speed, airborne steps subtract gravity, and liquid and cobweb steps sink at capped
        /// rates; CheckFalling runs before the time scaling.
        /// </summary>
        private Vector2 ApplyGravity(Vector2 desiredMove, float timestep, bool isGrounded, bool clamp, Modifiers modifiers)
        {
            // With an umbrella and no upward speed, gravity drops to 40 × 0.3 = 12.
            float gravity = Gravity * (modifiers.IsUmbrella && _ySpeed <= 0 ? JumpOffset_Y : 1);
            
            // Airborne in a cobweb, upward speed is capped at 0.2.
            if (!isGrounded && _surroundingsController.IsInCobweb && _ySpeed > 0.2f)
                _ySpeed = 0.2f;

            // While grounded, or when pushing up in liquid, the input's vertical value becomes the
            // speed; that is how jumps start.
            if (isGrounded || (_surroundingsController.IsSwim && desiredMove.y > 0))
                _ySpeed = desiredMove.y;

            // A double jump is allowed once per airborne period and starts at two thirds of the
            // launch speed.
            if (!isGrounded && modifiers.IsDoubleJump && modifiers.IsJump && _jumpCount == 0)
            {
                _ySpeed = desiredMove.y/1.5f;
                _jumpCount++;
            }

            // Gravity applies in full when the entity is a swimmer, or when it is in neither
            // liquid nor cobweb. Otherwise sinking happens only without upward input.
            if (!isGrounded)
            {
                if (_baseData.IsSwimming || (!_surroundingsController.IsSwim && !_surroundingsController.IsInCobweb))
                        _ySpeed -= gravity * (timestep);
                else if (desiredMove.y <= 0)
                {
                    // Liquid sinking scales gravity by SinkingWaterSpeed; cobweb sinking uses 1%
                    // of gravity.
                    if (_surroundingsController.IsSwim)
                    {
                        _ySpeed -= gravity * _baseData.SinkingWaterSpeed * timestep;
                        _ySpeed = Mathf.Clamp(-_baseData.SinkingWaterSpeed, _ySpeed, 0);
                    }
                    else if (_surroundingsController.IsInCobweb)
                    {
                        _ySpeed -= gravity * 0.01f * timestep;
                        _ySpeed = Mathf.Clamp(-gravity * 0.01f, _ySpeed, 0);
                    }
                }
            }

            desiredMove.y = _ySpeed;
            CheckFalling(desiredMove);
            desiredMove *= timestep;
            // Clamping rescales any step longer than 0.5 to exactly 0.5; for example, a step of
            // length 2 is divided by 4.
            if (clamp)
            {
                float magnitude = desiredMove.magnitude;
                if (magnitude > 0.5f)
                    desiredMove /= magnitude * 2;
            }

            return desiredMove;
        }

        /// <summary>
        /// Tracks fall start and end. Downward speed outside liquid and cobwebs starts a fall, and
        /// non-negative speed there ends it and reports the distance.
        /// </summary>
        private void CheckFalling(Vector2 desiredMove)
        {
            bool isSwimOrCobweb = _surroundingsController.IsSwim || _surroundingsController.IsInCobweb;
            
            // Starting a fall records the current world position and raises the event with
            // distance 0.
            if (!_isFalling && desiredMove.y < 0 && !isSwimOrCobweb)
            {
                _isFalling = true;
                _startFallPos = _entity.CurrentPosWorld;
                FallingStateChanged(_isFalling, 0);
            }
            else if (_isFalling && desiredMove.y >= 0 && !isSwimOrCobweb)
            {
                // Ending a fall raises the event with the distance accumulated by Move, then
                // resets it.
                _isFalling = false;
                _startFallPos = null;
                FallingStateChanged(_isFalling, _fallingDistance);
                _fallingDistance = 0;
            }
            else if (_isFalling)
            {
                // In liquid or cobwebs the fall stays flagged, but its start and distance are
                // cleared, so no distance builds up there.
                if (desiredMove.y >= 0 || isSwimOrCobweb)
                {
                    _startFallPos = null;
                    _fallingDistance = 0;
                }
            }
        }

        /// <summary>
        /// Finds the ledge an auto-jump would land on, using the column beside the entity in the
        /// move direction; y = 0 signals that no ledge was found.
        /// </summary>
        private Vector2 GetAutoJumpPosition(Vector2 position, Vector2 desiredMove)
        {
            Vector2 pos = position + desiredMove;
            float haveOneBlockSpace = 0;

            // The reach is truncated to whole tiles; for example, height 3 with a 0.5 bonus gives
            // (int)4.5 = 4.
            int length = (int) (_baseData.JumpHeight +
                                _baseData.JumpHeight *
                                _livingCreature.EffectManager.JumpHeight);

            if (desiredMove.x > 0)
                haveOneBlockSpace = _surroundingsController.CheckRightColumn(length, false);
            else if (desiredMove.x < 0)
                haveOneBlockSpace = _surroundingsController.CheckLeftColumn(length, false);

            // The column result is lowered by half a unit before the comparisons.
            haveOneBlockSpace -= 0.5f;

            // A ledge counts only if it is above the entity, within reach, and passes the roof
            // check one tile above it; the entity is then placed half a collision distance above
            // it.
            if (haveOneBlockSpace > position.y && haveOneBlockSpace - position.y <= length &&
                _surroundingsController.CheckRoof((int) haveOneBlockSpace + 1))
                pos.y = haveOneBlockSpace + _baseData.CollisionDistance/2;
            else
                pos.y = 0;

            return pos;
        }
        
        /// <summary>
        /// Rejects targets beyond jump reach or above the fixed height limit minus the entity's
        /// height. In liquid it accepts when the obstacle top is less than 0.75 above the corrected
        /// position; on land it requires being grounded.
        /// </summary>
        private bool IsAbleToAutoJump(BoundsCorrection result, Vector2 newPostion, Vector2 autoJumpPosition, bool isGrounded)
        {
            if (autoJumpPosition.y - newPostion.y > _baseData.JumpHeight + _baseData.JumpHeight *
                                               _livingCreature.EffectManager
                                                   .JumpHeight ||
                autoJumpPosition.y > 1184 - _entity.Bounds.size.y)
            {
                return false;
            }

            if (_surroundingsController.IsSwim)
                return result.CollisionMaximumHeight - 0.75f < result.CorrectedPosition.y;

            return isGrounded;
        }
        
        /// <summary>
        /// Resolves ceiling and floor contact at a candidate position and updates IsGrounded,
        /// _ySpeed and _jumpCount. It returns the position to use, snapped, lifted or clamped to y
        /// ≥ 0. It also commits that position to the entity.
        /// </summary>
        private Vector2 DoVerticalCorrection(Vector2 movementDataPosition, Vector2 position, ref Vector2 desiredMove)
        {
            // move means rising; doMove means the input is mainly downward.
            bool move = _ySpeed > 0;
            bool doMove = desiredMove.y < 0 && Mathf.Abs(desiredMove.y) > Mathf.Abs(desiredMove.x);

            // The ceiling check uses the step's starting position, not the candidate.
            BoundsCorrection result = _boundsController.GetBoundsCorrection(
                new BaseBoundsData(movementDataPosition, movementDataPosition), AABBCheckType.TopOnly, false, _entity.TrRotation);
            // Hitting a ceiling while rising stops upward speed. The entity snaps to the corrected
            // spot only when that tile is not a collider.
            if (Utils.IsCollided(result.Collided) && move)
            {
                if (!_mainInstance.World.GetTileData(Helper.ToV2i(result.CorrectedPosition))
                    .TileSettings(ChunkletLayer.Main).IsCollider)
                    position = result.CorrectedPosition;

                if (desiredMove.y > 0)
                {
                    desiredMove.y = 0;
                    _ySpeed = 0;
                }
                else if (desiredMove.y >= 0 && _ySpeed > 0)
                    _ySpeed = 0;
            }

            // The floor check's last argument is true unless the input is mainly downward or the
            // entity is rising.
            BoundsCorrection resultBottom = _boundsController.GetBoundsCorrection(
                new BaseBoundsData(position, position), AABBCheckType.BottomOnlyGroundState, false, _entity.TrRotation, !doMove && _ySpeed <= 0);

            // GroundStateChanged fires only on a change, and landing resets the air-jump count.
            if (IsGrounded != Utils.IsCollidedPlatform(resultBottom.Collided))
            {
                IsGrounded = Utils.IsCollidedPlatform(resultBottom.Collided);
                GroundStateChanged(IsGrounded);
                if (IsGrounded)
                    _jumpCount = 0;
            }
            
            // Standing on anything platform-like with no upward input zeroes vertical motion.
            if (Utils.IsCollidedPlatform(resultBottom.Collided) && desiredMove.y <= 0)
            {
                desiredMove.y = 0;
                _ySpeed = 0;
                _jumpCount = 0; // for double jump
            }

            // A platform under a rising entity is treated as no collision, so the entity can jump
            // up through it.
            if (resultBottom.Collided == CollisionType.Platform && move)
                resultBottom.Collided = CollisionType.False;
            
            if (desiredMove.y <= 0 && resultBottom.Collided != CollisionType.Platform)
            {
                // A floor correction more than 1.1 above the ceiling correction is rejected, and
                // the candidate is returned unchanged.
                if (resultBottom.CorrectedPosition.y - result.CorrectedPosition.y > 1.1f)
                    return position;
                result = resultBottom;
            }
            else if (desiredMove.y <= 0 && resultBottom.Collided == CollisionType.Platform)
            {
                //returning platform to correct the shifting issue with standing on platforms if the fps is less then 30.
                result = resultBottom;
            }

            TileData tile = result.Collided != CollisionType.Platform
                ? _mainInstance.World.GetTileData(Helper.ToV2i(result.CorrectedPosition))
                : _mainInstance.World.GetTileData(Helper.ToV2i(result.CorrectedPositionPlatform));

            Vector2 correctedPosition;
            // A non-platform snap is used only when grounded, less than 1.1 up and the landing
            // tile is not a collider. Platforms always use their own corrected position.
            if (result.Collided != CollisionType.Platform)
            {
                correctedPosition =
                    IsGrounded && result.CorrectedPosition.y - position.y < 1.1f &&
                    !tile.TileSettings(ChunkletLayer.Main).IsCollider
                        ? result.CorrectedPosition
                        : position;
            }
            else
            {
                correctedPosition = result.CorrectedPositionPlatform;
            }

            // The position is committed here, so later bound-tile scans see the corrected
            // location.
            _entity.TrPosition = correctedPosition;
            _surroundingsController.UpdateBlocks(correctedPosition);

            bool hasLight = false;
            bool hasBlock = false;
            // The loop runs over the lower-bound array's length and also indexes UpperBoundTiles,
            // so both arrays must be at least that long.
            for (int i = 0; i < _surroundingsController.LowerBoundTiles.Length; i++)
            {
                if (!hasLight && _surroundingsController.LowerBoundTiles[i].Height == 1 &&
                    _surroundingsController.LowerBoundTiles[i].TileSettings(ChunkletLayer.Main).IsCollider)
                {
                    hasLight = true;
                }

                if (!hasBlock && _surroundingsController.UpperBoundTiles[i].TileSettings(ChunkletLayer.Main).IsCollider)
                {
                    hasBlock = true;
                }
            }

            // A height-1 collider below with no collider above lifts the entity one collision
            // distance above the candidate.
            if (hasLight && !hasBlock)
            {
                correctedPosition.y = _boundsController.CollisionDistance + position.y;
            }

            if (correctedPosition.y <= 0)
            {
                correctedPosition.y = 0;
            }

            return correctedPosition;
        }

        /// <summary>
        /// Maps the collision direction bits to a side in priority order: bit 3 Down, bit 2 Left,
        /// bit 1 Up, bit 0 Right. With bits 3 and 0 both set, Down is returned; a null correction
        /// or no bits set gives Undefined.
        /// </summary>
        private MoveDirection GetCollisionSide(BoundsCorrection? correction)
        {
            if (correction == null)
                return MoveDirection.Undefined;
            
            if (Helper.GetBit(correction.Value.CollisionDirection, 3))
                return MoveDirection.Down;
            if (Helper.GetBit(correction.Value.CollisionDirection, 2))
                return MoveDirection.Left;
            if (Helper.GetBit(correction.Value.CollisionDirection, 1))
                return MoveDirection.Up;
            if (Helper.GetBit(correction.Value.CollisionDirection, 0))
                return MoveDirection.Right;

            return MoveDirection.Undefined;
        }

        #endregion
    }
}
