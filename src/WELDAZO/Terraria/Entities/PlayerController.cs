/*
 * Turns the player's input events (click, long click, release, move and dig joystick) into
 * movement, building, digging, wall hammering, liquid scooping, melee, shooting and throwing.
 * TakeItemInHand picks a State and a target ChunkletLayer from the held item, and the handlers
 * then branch on that pair. Init has to run before input arrives, because it creates the cursor,
 * particle, magnifier and grid objects that the click paths use without null checks.
 * ProcessBuildAction builds up _holdTime and passes it by ref to Destroy and Scoop, while CanUse
 * spaces out uses by the item's UseTime, counted in frames at 60 per second. Melee runs as one
 * coroutine at a time, wrapped in a Task.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.Projectiles;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.WorldDatas;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.Mesh;
using WELDAZO.Terraria.Client;
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Entities.Movement;
using WELDAZO.Terraria.Entities.Inventory;
using Utilities;
using Terraria.Client.GUI;
using Terraria.Entities.Movement;
using Terraria.Tiles;
using Terraria.Enums;
using WELDAZO.Terraria.Client.Weather;
using WELDAZO.Terraria.Input;

namespace WELDAZO.Terraria.Entities
{
    public class PlayerController : LivingCreatureController
    {
        /// <summary>
        /// Raised once for each entry in the notEnoughItems dictionary after a successful build. It
        /// starts with an empty handler so Invoke never meets a null delegate.
        /// </summary>
        public event System.Action<ItemId> TileBuilded = a => { };

        public event System.Action<ItemId> TileDestroyed = a => { };

        /// <summary>
        /// TakeItemInHand sets these from the held item, and the input handlers branch on them.
        /// </summary>
        public enum State
        {
            Idle,
            Build,
            Dig,
            Chop,
            Destroy,
            Shoot,
            Throw,
            Scoop,
            Attack,
        }

        public PlayerHud PlayerHud { get; private set; }

        /// <summary>
        /// Set only in OnMoved. It keeps the last non-zero horizontal input, so pressing only up or
        /// down does not change the facing.
        /// </summary>
        public float FaceDirection { get; private set; }

        public WeatherViewer WeatherViewer { get { return _weatherViewer; } }

        private readonly IPlayerClient _player;

        private IInput _input;

        private TileCursor _tileCursor;

        private TileParticle _tileParticle;

        private MagnifyGlass _magnifyGlass;

        private GridController _grid;

        private WeatherViewer _weatherViewer;

        /// <summary>
        /// Lets ActivateDigAccessories act only when the requested state differs from the current
        /// one.
        /// </summary>
        private bool _isDigAccessoriesActive = false;

        /// <summary>
        /// The last tile passed to ProcessBuildAction. Moving to a different tile resets the hold
        /// progress unless a build drag is under way.
        /// </summary>
        private Vector2i _lastPos;

        /// <summary>
        /// The previous vertical input. While not flying or swimming, holding up passes upward
        /// input for one call only, until the stick is released.
        /// </summary>
        private float _lastY;

        /// <summary>
        /// Seconds of holding spent on the current target tile. ProcessBuildAction adds to it, and
        /// Destroy or Scoop reset it through a ref parameter when they complete.
        /// </summary>
        private float _holdTime;

        /// <summary>
        /// The time of the last accepted use. TakeItemInHand sets it to the current time, so a
        /// freshly equipped item waits a full UseTime before its first use.
        /// </summary>
        private float _lastUseTime;

        /// <summary>
        /// Spaces brick-style changes by the hammer at least 0.5 seconds apart.
        /// </summary>
        private float _lastTimeBrickStyleChanged;

        private State _state;

        /// <summary>
        /// Set after a build attempt while the input is held, so dragging across tiles keeps the
        /// hold time. OnRelease clears it.
        /// </summary>
        private bool _inBuildingState;

        /// <summary>
        /// The layer that digging, building and the cursor work on, chosen in TakeItemInHand.
        /// </summary>
        private ChunkletLayer _chunkletLayer;

        /// <summary>
        /// Creatures already hit during the current attack. ProcessAttack clears it when a new
        /// attack starts, so each creature takes at most one hit per attack.
        /// </summary>
        private List<ILivingCreature> _attackedCreatures = new List<ILivingCreature>();

        private List<SurroundingBlock> _surroundingBlocks = new List<SurroundingBlock>();

        private DigHelper _digHelper = new DigHelper();

        private Task _attackTask;

        /// <summary>
        /// Null means no melee attack is running. Each attack coroutine sets it back to null when
        /// it finishes, which lets ProcessAttack start the next one.
        /// </summary>
        private IEnumerator _attackCor;

        /// <summary>
        /// The boomerang currently thrown. CanUse refuses another boomerang use while it is in
        /// flight, and death or teleport disposes it.
        /// </summary>
        private Boomerang _boomerangInFlight;

        public PlayerController(IPlayerClient player, IMainInstance mainInstance) : base(player, mainInstance)
        {
            _player = player;
        }

        /// <summary>
        /// Scene helpers are created only while the application is playing. The armor, accessory
        /// and liquid subscriptions are made in both cases. Each call adds the handlers again, so a
        /// second call would make every event fire them twice.
        /// </summary>
        public void Init(IInput input)
        {
            if (Application.isPlaying)
            {
                if (MainInstance.WorldObjects.TileCursorPrefab != null)
                {
                    // Spawned far outside the world at (-100, -100) so it stays unseen until Show
                    // places it.
                    _tileCursor = Object.Instantiate(MainInstance.WorldObjects.TileCursorPrefab, new Vector3(-100, -100, 0), Quaternion.identity);
                }
                if (MainInstance.WorldObjects.TileParticlePrefab != null)
                {
                    _tileParticle = Object.Instantiate(MainInstance.WorldObjects.TileParticlePrefab);
                }
                if (MainInstance.WorldObjects.MagnifyGlassPrefab != null)
                {
                    _magnifyGlass = Object.Instantiate(MainInstance.WorldObjects.MagnifyGlassPrefab);
                    _magnifyGlass.Init(_player.CameraController, Helper.ToV2(MainInstance.World.Size));
                }
                if (MainInstance.WorldObjects.GridPrefab != null)
                {
                    _grid = Object.Instantiate(MainInstance.WorldObjects.GridPrefab);
                    // The grid starts hidden, and ActivateDigAccessories turns it on when a dig
                    // state begins.
                    _grid.Disable();
                }

                _input = input;
                if (input != null)
                {
                    input.Click += OnClicked;
                    input.LongClick += OnHold;
                    input.Release += OnRelease;
                    input.Move += OnMoved;
                    input.DigJoystick += DigJoystick;
                }
                _weatherViewer = new GameObject("Weather viewer").AddComponent<WeatherViewer>();
                _weatherViewer.Init(_player);

                GameUI.Instance.WindowOpened += OnSomeWindowOpened;
                GameUI.Instance.SubWindowOpened += OnSomeWindowOpened;
            }
            _player.Armor.ArmorEquiped += OnArmorEquiped;
            _player.Accessory.AccessoryEquiped += OnAccessoryEquiped;
            SurroundingController.InLiquidStateChanged += OnLiquidStateChanged;
        }

        /// <summary>
        /// Brings the freshly loaded game object in line with the current state. It sets the held
        /// item, applies each non-null armor piece as equipped with nothing taken off, and sets
        /// visibility from the effect manager's chase range multiplier.
        /// </summary>
        protected override void OnGOLoaded()
        {
            base.OnGOLoaded();
            if (!Entity.Disposed && EntityGO != null)
            {
                EntityGO.SetItem(_player.ItemInHand);
                foreach (var item in _player.Armor.ArmorItems)
                {
                    if (item != null)
                    {
                        EntityGO.UpdateArmor(null, item);
                    }
                }
                EntityGO.UpdateVisibility(_player.EffectManager.ChaseRangeMultiplier);

            }
        }

        /// <summary>
        /// Plays the splash only when entering water. Leaving water and entering lava make no sound
        /// here.
        /// </summary>
        private void OnLiquidStateChanged(LiquidType liquidType, bool inLiquid)
        {
            if (liquidType == LiquidType.Water)
            {
                if (inLiquid)
                {
                    MainInstance.SoundController.PlaySound(SoundType.FallInWater, _player.CurrentPosWorld.ToV2());
                }
            }
        }

        /// <summary>
        /// Input is switched on before the base controller so both become active together. Disable
        /// mirrors this order.
        /// </summary>
        public override void Enable()
        {
            if (_input != null)
            {
                _input.Enable();
            }
            base.Enable();
        }

        public override void Disable()
        {
            if (_input != null)
            {
                _input.Disable();
            }
            base.Disable();
        }

        /// <summary>
        /// Reduces horizontal input to its sign, so 0.3 becomes 1 and -0.7 becomes -1. Vertical
        /// input within 0.25 of zero is dropped: 0.2 becomes 0 and -0.3 is kept. The movement
        /// controller then moves the entity and the matching animation is chosen.
        /// </summary>
        public void OnMoved(Vector2 input)
        {
            MovementUpdateData updateData = new MovementUpdateData();
            updateData.Position = Entity.TrPosition;
            updateData.Rotation = Entity.TrRotation;
            updateData.HorizontalInput = input.x > 0 ? 1 : (input.x < 0 ? -1 : 0);

            input.y = Mathf.Abs(input.y) > .25f ? input.y : 0f;

            if (!MovementController.IsOnRope && !SurroundingController.CheckRope(true))
            {
                if (!_player.MovementBaseData.IsFlying)
                {
                    // In the zeroing branch _lastY keeps its positive value. Every later upward
                    // input is therefore also zeroed until a call with y at or below zero updates
                    // _lastY.
                    if (_lastY > 0 && input.y > 0 && !SurroundingController.IsSwim)
                    {
                        input.y = 0;
                    }
                    else
                    {
                        _lastY = input.y;
                    }
                }
            }

            // Read before Move, so the climb animation also plays on the call in which the entity
            // leaves the rope.
            var isRope = MovementController.IsOnRope;

            updateData.VerticalInput = input.y;

            MovementController.Move(updateData);

            // With no input, the entity sinks (fall animation) when submerged in water or lava and
            // not grounded. Otherwise it idles.
            if (input.x == 0 && input.y == 0)
            {
                if ((SurroundingController.IsUnderWater || SurroundingController.IsUnderLava) && !MovementController.IsGrounded)
                {
                    if (EntityGO != null)
                    {
                        EntityGO.PlayFall(true);
                    }
                }
                else
                {
                    if (EntityGO != null)
                    {
                        EntityGO.PlayIdle();
                    }
                }
            }
            else if (!MovementController.IsOnRope)
            {
                if (input.x != 0 || FaceDirection == 0)
                {
                    FaceDirection = input.x;
                }
                if (input.x != 0 || SurroundingController.IsSwim)
                {
                    if (EntityGO != null)
                    {
                        EntityGO.PlayWalk(input.x);
                    }
                }
                if (SurroundingController.IsUnderWater || SurroundingController.IsUnderLava)
                {
                    if (EntityGO != null)
                    {
                        EntityGO.PlayFall(false);
                    }
                }
            }
            if (MovementController.IsOnRope || isRope)
            {

                if (EntityGO != null)
                {
                    EntityGO.PlayClimb(updateData.HorizontalInput, updateData.VerticalInput, MovementController.IsOnRope);
                }
            }
        }

        /// <summary>
        /// The fall animation plays while the entity is airborne and stops on landing, before the
        /// base class handles the change.
        /// </summary>
        protected override void OnGroundStateChanged(bool isGrounded)
        {
            if (EntityGO != null)
            {
                EntityGO.PlayFall(!isGrounded);
            }
            base.OnGroundStateChanged(isGrounded);
        }

        /// <summary>
        /// Stops any running melee coroutine, then maps the item to a state and layer. The order of
        /// checks matters: pickaxe, hammer, projectile gun, simple tile, full bucket, throwable
        /// projectile, empty bucket, any weapon, otherwise Idle. A hammer, for example, gives
        /// Destroy on the Wall layer.
        /// </summary>
        public void TakeItemInHand(Item itemInHand)
        {
            if (_attackTask != null)
            {
                _attackTask.Stop();
                _attackCor = null;
            }
            if (itemInHand == null)
            {
                _state = State.Idle;
                _chunkletLayer = ChunkletLayer.Main;
            }
            else if (itemInHand.Properties.Tool.ToolType == ToolType.Pickaxe)
            {
                _state = State.Dig;
                _chunkletLayer = ChunkletLayer.Main;
            }
            else if (itemInHand.Properties.Tool.ToolType == ToolType.Hammer)
            {
                _state = State.Destroy;
                _chunkletLayer = ChunkletLayer.Wall;
            }
            else if (itemInHand.Properties.Weapon.WeaponType.IsProjectileGunWeapon())
            {
                _state = State.Shoot;
                _chunkletLayer = ChunkletLayer.Main;
            }
            else if (itemInHand.Properties.Tile.TileType == TileType.Simple)
            {
                _state = State.Build;
                // Placing a main tile targets the Main layer and placing a wall targets the Wall
                // layer. If both ids are Air, _chunkletLayer keeps its previous value.
                var tile = TileSet.GetTile(itemInHand.ItemId);
                if (tile.TileId != ItemId.Air)
                {
                    _chunkletLayer = ChunkletLayer.Main;
                }
                else if (tile.WallId != ItemId.Air)
                {
                    _chunkletLayer = ChunkletLayer.Wall;
                }
            }
            else if (itemInHand.Properties.Tool.ToolType == ToolType.FullBucket)
            {
                _state = State.Build;
                _chunkletLayer = ChunkletLayer.Liquid;
            }
            else if (itemInHand.Properties.Projectile.ProjectileType != ProjectileType.None && itemInHand.Properties.Projectile.CanThrow)
            {
                _state = State.Throw;
                _chunkletLayer = ChunkletLayer.Main;
            }

            else if (itemInHand.Properties.Tool.ToolType == ToolType.EmptyBucket)
            {
                _state = State.Scoop;
                _chunkletLayer = ChunkletLayer.Liquid;
            }
            else if (itemInHand.Properties.Weapon.WeaponType != WeaponType.None)
            {
                _state = State.Attack;
                _chunkletLayer = ChunkletLayer.Main;
            }
            else
            {
                _state = State.Idle;
                _chunkletLayer = ChunkletLayer.Main;
            }

            // Hold progress restarts, and the use timer restarts from now.
            _holdTime = 0;
            _lastUseTime = Time.time;

            if (EntityGO != null)
            {
                EntityGO.SetItem(itemInHand);
            }
        }

        private void OnArmorEquiped(Item disarmed, Item equiped, bool fromSave)
        {
            if (EntityGO != null)
            {
                EntityGO.UpdateArmor(disarmed, equiped);
            }
        }

        private void OnAccessoryEquiped(Item disarmed, Item equiped, bool fromSave)
        {
            if (EntityGO != null)
            {
                EntityGO.UpdateVisibility(_player.EffectManager.ChaseRangeMultiplier);
            }
        }

        /// <summary>
        /// A click first aims: it animates, faces the click and rotates the arms. Next it gives an
        /// NPC within 10 tiles the chance to open its window, then lets the clicked tile handle a
        /// Use within 10 tiles, unless a pickaxe is held. Either of these ends the click. Shoot and
        /// Throw fire once and return. Otherwise the click runs the same ProcessAttackAction as a
        /// hold.
        /// </summary>
        public void OnClicked(Vector2 worldPos)
        {
            var input = worldPos.ToV2i();

            var canAttack = CanAttack();
            // For the animation, attacking means not throwing and, when shooting, having ammo. In
            // Dig and Destroy the target must also be within DigRange.
            var inAttackState = canAttack && !(_state == State.Throw);
            if (_state == State.Dig || _state == State.Destroy)
            {
                inAttackState = inAttackState && InRange(input, DigRange);
            }
            if (EntityGO != null)
            {
                EntityGO.PlayAttackAnimation(_player.ItemInHand, inAttackState);
            }

            var dir = worldPos - _player.Bounds.center.ToV2();
            if (EntityGO != null)
            {
                EntityGO.SetFaceDirection(dir.x);
            }

            if (canAttack)
            {
                RotateArms(dir.normalized);
            }

            if (CheckNPC(input))
            {
                return;
            }
            var tile = MainInstance.World.GetTileData(input);

            if (InRange(input, 10) && (_player.ItemInHand == null || _player.ItemInHand.Properties.Tool.ToolType != ToolType.Pickaxe))
            {
                if (tile.TileSettings(ChunkletLayer.Main).Use(_player, input, tile, MainInstance))
                {
                    return;
                }
            }

            if (_state == State.Shoot)
            {
                Shoot(dir);
                return;
            }
            else if (_state == State.Throw)
            {
                ThrowProjectile(dir);
                return;
            }
            else if (_state == State.Build || _state == State.Dig || _state == State.Destroy)
            {
                // Build, Dig and Destroy show the cursor, the grid centred on the player's tile,
                // and the magnifier at the clicked point.
                UpdateCursor(input, tile);

                ActivateDigAccessories(true);
                _grid.CachedTr.position = Helper.ToV2(_player.Bounds.center.ToV2i());
                _grid.SetRange(InRange(input, DigRange));
                _magnifyGlass.SetPosition(worldPos);
            }

            ProcessAttackAction(worldPos);
        }

        /// <summary>
        /// Each long-click event repeats the full attack and build step at the current pointer
        /// position.
        /// </summary>
        public void OnHold(Vector2 worldPos, float holdTime)
        {
            ProcessAttackAction(worldPos);
        }

        /// <summary>
        /// Ends a hold: hold time and build-drag state reset, the dig accessories hide, the attack
        /// animation stops and the dig sound is silenced. Window events and death also call it,
        /// which cancels any hold in progress.
        /// </summary>
        public void OnRelease(Vector2 worldPos)
        {
            _holdTime = 0;
            _inBuildingState = false;

            ActivateDigAccessories(false, true);
            if (EntityGO != null)
            {
                EntityGO.PlayAttackAnimation(_player.ItemInHand, false);
            }
            MainInstance.SoundController.StopDigPlaying();
        }

        /// <summary>
        /// Aiming comes from a normalized joystick direction around the player's centre instead of
        /// a pointer. It is ignored when the player is dead or in Build. Melee aims at the point
        /// one unit from the centre along the direction.
        /// </summary>
        public void DigJoystick(Vector2 normalized, float holdTime)
        {
            if (!_player.PlayerStatsController.IsAlive || _state == State.Build)
            {
                return;
            }

            if (EntityGO != null)
            {
                EntityGO.SetFaceDirection(normalized.x);
                EntityGO.PlayAttackAnimation(_player.ItemInHand, CanAttack() && !(_state == State.Throw));
            }

            RotateArms(normalized);

            if (_state == State.Shoot)
            {
                Shoot(normalized);
                return;
            }
            else if (_state == State.Throw)
            {
                ThrowProjectile(normalized);
                return;
            }

            if (IsStateFitForAttack())
            {
                ProcessAttack(normalized, _player.Bounds.center.ToV2() + normalized);
            }
            if (_state == State.Dig || _state == State.Destroy)
            {
                ActivateDigAccessories(true, false);

                _grid.SetRange(true);
                _grid.CachedTr.position = Helper.ToV2(_player.Bounds.center.ToV2i());

                // A ray from the player's centre finds the nearest diggable tile within DigRange.
                // Its range check uses GetDigRadius, which is 8.5 for non-bucket items, the same
                // as DigRange. The magnifier is not shown in joystick mode.
                var destroyRay = new Ray(_player.Bounds.center, normalized);
                var hit = _digHelper.AABBGetNearestHit(MainInstance, SurroundingController, DigRange, destroyRay, _digHelper.DestroyByJoystickPredicate);
                if (hit.HasValue)
                {
                    DrawHelper.DrawTile(hit.Value.Position, Color.white);
                    ProcessBuildAction(hit.Value.Position, InRange(hit.Value.Position, GetDigRadius(_player.ItemInHand)), true);
                }
                else
                {
                    MainInstance.SoundController.StopDigPlaying();
                    _tileParticle.StopHit();
                    _tileCursor.Hide();
                }
            }
        }

        /// <summary>
        /// Shared by click and hold. In Dig, Destroy and Build, acting also needs the target within
        /// DigRange. The result goes to ProcessBuildAction as enableAction, so an out-of-range
        /// target still moves the cursor but is not dug or built.
        /// </summary>
        private void ProcessAttackAction(Vector2 worldPos)
        {
            var input = worldPos.ToV2i();
            var canAttack = CanAttack() && !(_state == State.Throw);
            var inRange = InRange(input, DigRange);
            bool digState = _state == State.Dig || _state == State.Destroy || _state == State.Build;
            if (digState)
            {
                canAttack = canAttack && inRange;
            }

            var dir = worldPos - _player.Bounds.center.ToV2();
            dir.Normalize();
            if (EntityGO != null)
            {
                EntityGO.PlayAttackAnimation(_player.ItemInHand, canAttack);
                EntityGO.SetFaceDirection(dir.x);
            }
            RotateArms(dir);

            // Shooting and throwing aim from the player's centre to the pointer and skip all tile
            // logic.
            if (_state == State.Shoot)
            {
                Shoot(worldPos - _player.Bounds.center.ToV2());
                return;
            }
            else if (_state == State.Throw)
            {
                ThrowProjectile(worldPos - _player.Bounds.center.ToV2());
                return;
            }

            ProcessBuildAction(input, canAttack);

            _grid.CachedTr.position = Helper.ToV2(_player.Bounds.center.ToV2i());
            _grid.SetRange(inRange);
            _magnifyGlass.SetPosition(worldPos);

            // The grid and magnifier stay on only in the dig and build states. Switching to
            // another state hides them on the next call.
            ActivateDigAccessories(digState);

            if (canAttack)
            {
                // Melee direction is reduced to left or right by comparing x with the player's
                // centre, while the target point stays exact for the spear.
                Vector2 lookDir = _player.Bounds.center.x < worldPos.x ? Vector2.right : Vector2.left;

                if (IsStateFitForAttack())
                {
                    ProcessAttack(lookDir, worldPos);
                }
            }
        }

        /// <summary>
        /// Acts only on a change of state. Repeated calls therefore cost nothing, and
        /// showMagnifyGlass matters only when activation happens. If the joystick activates with
        /// false, a later pointer call with true will not show the magnifier until the accessories
        /// have been deactivated first.
        /// </summary>
        private void ActivateDigAccessories(bool activate, bool showMagnifyGlass = true)
        {
            if (_isDigAccessoriesActive != activate)
            {
                _isDigAccessoriesActive = activate;
                if (_isDigAccessoriesActive)
                {
                    _grid.Enable();
                    if (showMagnifyGlass)
                    {
                        _magnifyGlass.Enable();
                    }
                }
                else
                {
                    _grid.Disable();
                    _magnifyGlass.Disable();
                    _tileCursor.Hide();
                    _tileParticle.StopHit();
                }
            }
        }


        /// <summary>
        /// Arm angle in degrees. Straight up or down gives ±90. Otherwise the angle is the
        /// arctangent of y/x converted to degrees and multiplied by the sign of x, which mirrors it
        /// when facing left: (1,1) gives 45 and (-1,1) gives -45 × -1 = 45. When CanAttack is
        /// false, as for a gun without ammo, the arms reset to 0.
        /// </summary>
        private void RotateArms(Vector2 direction)
        {
            float angle = 0f;
            if (CanAttack())
            {
                if (direction.x == 0)
                {
                    angle = 90f * Mathf.Sign(direction.y);
                }
                else
                {
                    angle = Mathf.Atan(direction.y / direction.x) * 57.29578f * Mathf.Sign(direction.x);
                }
            }
            if (EntityGO != null)
            {
                EntityGO.RotateArms(angle);
            }
        }

        /// <summary>
        /// False only in Shoot with no ammo. The short-circuit keeps HasAmmo, which reads the held
        /// item's properties, from running in other states where the hand may be empty.
        /// </summary>
        private bool CanAttack()
        {
            return _state != State.Shoot || HasAmmo() != null;
        }

        /// <summary>
        /// Runs once per input event on the target tile. It handles the dig sound and the cursor,
        /// resets hold time when the target tile changes, then adds deltaTime to _holdTime and
        /// builds, digs or scoops. It returns false on every path, and outcomes surface through the
        /// events and the world.
        /// </summary>
        public bool ProcessBuildAction(Vector2i worldPos, bool enableAction, bool updateCursor = true)
        {
            var tileData = MainInstance.World.GetTileData(worldPos);
            if (_state == State.Dig || _state == State.Chop || _state == State.Destroy)
            {
                // The looping dig sound plays only while there is something in the tile and acting
                // is allowed. Otherwise it stops.
                if (((tileData.TileId != ItemId.Air) || (tileData.WallId != ItemId.Air)) && enableAction)
                {
                    MainInstance.SoundController.PlayDigSound(tileData.TileSettings(_chunkletLayer).SoundDuringDigging, worldPos.ToV2());
                }
                else
                {
                    MainInstance.SoundController.StopDigPlaying();
                }
            }

            if (updateCursor)
            {
                UpdateCursor(worldPos, tileData);
            }

            if (_lastPos != worldPos)
            {
                // The out-of-range sound plays once per new tile entered, not on every call.
                if (_state == State.Build && !InRange(worldPos, DigRange))
                {
                    MainInstance.SoundController.PlaySound(SoundType.BuildOutOfRange, worldPos.ToV2());
                }
                _lastPos = worldPos;
                if (!_inBuildingState)
                {
                    _holdTime = 0;
                }
            }
            // Nothing to act on: Dig needs a main tile, Scoop needs liquid, and Destroy needs a
            // wall or a main tile. This exit comes before hold time grows, so hovering empty tiles
            // builds no progress.
            if (_state == State.Dig && tileData.TileId == ItemId.Air ||
                _state == State.Scoop && !tileData.ContainsLiquid ||
                (_state == State.Destroy && tileData.WallId == ItemId.Air && tileData.TileId == ItemId.Air))
            {
                return false;
            }

            if (!enableAction)
            {
                return false;
            }

            _holdTime += Time.deltaTime;

            // CanUse spaces builds by the item's UseTime, so holding over a row of tiles places
            // one tile per interval.
            if (_state == State.Build && CanUse())
            {
                _inBuildingState = true;

                var tile = TileSet.GetTile(_player.ItemInHand.ItemId);
                if (tile.TileId == ItemId.Void)
                {
                    return false;
                }

                // A target left of the player passes Left and any other target passes Right. For
                // example, a target x of 10 with the player at 12.4 gives -2.4, so Left.
                var direction = worldPos.x - _player.TrPosition.x;
                var moveDir = direction < 0 ? MoveDirection.Left : MoveDirection.Right;
                Build(worldPos, moveDir, true);
            }
            else if (_state == State.Dig || _state == State.Chop || _state == State.Destroy)
            {
                TileSettings tileSettings = tileData.TileSettings(ChunkletLayer.Main);
                // The hammer hitting a solid, player-built tile whose settings report
                // MultipleTiles cycles its brick style. It does nothing at all if the tile above
                // is a tree tile or uses the non-collider submesh.
                if (_state == State.Destroy && tileData.TileId != ItemId.Air && tileSettings.IsCollider && tileSettings.MultipleTiles && !tileSettings.IsNaturallyGenerated)
                {
                    var nextPos = worldPos + Vector2i.Up;
                    if (nextPos.y < MainInstance.World.Size.y)
                    {
                        var nextTile = MainInstance.World.GetTileData(nextPos);
                        if (nextTile.TileId.IsTreeTile() || nextTile.TileSettings(ChunkletLayer.Main).Submesh == Submesh.NonColliders)
                        {
                            return false;
                        }
                    }

                    // Styles advance at most every 0.5 seconds, and the byte wraps to 0 after the
                    // last BrickStyle value. With N values, N-1 becomes 0.
                    if (Time.time - _lastTimeBrickStyleChanged > 0.5f)
                    {
                        var length = System.Enum.GetValues(typeof(BrickStyle)).Length;
                        var i = (byte)tileData.BrickStyle;
                        i++;
                        if (i >= length)
                        {
                            i = 0;
                        }
                        MainInstance.BuildManager.UpdateBrickStyle(_player, worldPos, (BrickStyle)i);
                        _lastTimeBrickStyleChanged = Time.time;
                    }
                }
                // Still called after a style change, but Destroy refuses in Destroy state when the
                // main tile is a collider. On such tiles the hammer therefore only changes style.
                Destroy(worldPos, ref _holdTime, true);
            }
            else if (_state == State.Scoop)
            {
                Scoop(worldPos, ref _holdTime, true);
            }

            return false;
        }

        /// <summary>
        /// Turns the held item into the tile to place. Buckets become water or lava on the liquid
        /// layer, walls fill the wall slot, and anything else fills the main slot. The tile's
        /// CanBuild decides whether placement fits and returns the tiles changed plus the
        /// notEnoughItems map. The backpack must hold at least as many of the held item as that map
        /// has entries.
        /// </summary>
        public bool Build(Vector2i worldPos, MoveDirection buildDirection, bool updateRender = true)
        {
            if (_state == State.Build)
            {
                if (_player.ItemInHand != null)
                {
                    if (_player.ItemInHand.ItemId == ItemId.Void)
                    {
                        return false;
                    }

                    var tileItemId = UpdateItemId(_player.ItemInHand.ItemId);
                    TileData overridedNewTile;
                    ItemId tileId;
                    byte generationLayers;
                    if (tileItemId == ItemId.Water)
                    {
                        tileId = ItemId.Air;
                        generationLayers = Helper.GetGeneratedByPlayerMask(ChunkletLayer.Liquid);

                        overridedNewTile = new TileData(tileId, 0, ItemId.Air, 0, 128, LiquidType.Water, MoveDirection.Undefined, BrickStyle.Full, generationLayers);
                    }
                    else if (tileItemId == ItemId.Lava)
                    {
                        tileId = ItemId.Air;
                        generationLayers = Helper.GetGeneratedByPlayerMask(ChunkletLayer.Liquid);
                        overridedNewTile = new TileData(tileId, 0, ItemId.Air, 0, 128, LiquidType.Lava, MoveDirection.Undefined, BrickStyle.Full, generationLayers);
                    }
                    else if (tileItemId.IsWall())
                    {
                        tileId = tileItemId;
                        generationLayers = Helper.GetGeneratedByPlayerMask(ChunkletLayer.Wall);
                        overridedNewTile = new TileData(ItemId.Air, 0, tileId, 0, 0, LiquidType.None, MoveDirection.Undefined, BrickStyle.Full, generationLayers);
                    }
                    else
                    {
                        tileId = tileItemId;
                        generationLayers = Helper.GetGeneratedByPlayerMask(ChunkletLayer.Main);
                        overridedNewTile = new TileData(tileId, 0, ItemId.Air, 0, 0, LiquidType.None, MoveDirection.Undefined, BrickStyle.Full, generationLayers);
                    } 

                    TileData[] changedTiles;
                    Dictionary<Vector2i, ItemId> notEnoughItems;
                    List<Vector2i> tilesInRadius;
                    var settingsCanBuild = overridedNewTile.TileSettings(_chunkletLayer).CanBuild(worldPos, overridedNewTile.TileId, buildDirection, _chunkletLayer, MainInstance.World, out changedTiles, out notEnoughItems, out tilesInRadius);
                    if (settingsCanBuild)
                    {
                        if (_player.Backpack.GetItemCount(_player.ItemInHand.ItemId) < notEnoughItems.Count)
                        {
                            return false;
                        }
                        var succeed = MainInstance.BuildManager.Build(_player, buildDirection, worldPos, overridedNewTile, true, updateRender);
                        if (succeed)
                        {
                            // For each entry in notEnoughItems, one TileBuilded event fires and
                            // one held item is removed, so the cost of a build equals the size of
                            // that map.
                            foreach (var notEnoughItem in notEnoughItems)
                            {
                                TileBuilded.Invoke(overridedNewTile.TileId);
                                RemoveItem(_player, _player.ItemInHand);
                            }

                            // Liquids play the spill sound, and other tiles play the build sound
                            // defined by their settings.
                            if (overridedNewTile.ContainsLiquid)
                            {
                                MainInstance.SoundController.PlaySound(SoundType.SpillWater, worldPos.ToV2());
                            }
                            else
                            {
                                MainInstance.SoundController.PlayBuildSound(overridedNewTile.TileSettings(_chunkletLayer), worldPos.ToV2());
                            }
                        }

                        return succeed;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Progresses digging on the current layer. The tile's settings must allow the held item.
        /// In Destroy state, meaning the hammer on walls, a solid main tile in front blocks it.
        /// Each call replays the hit particles. The tile breaks once holdTime reaches MiningSpeed,
        /// and resetting holdTime by ref restarts the caller's progress.
        /// </summary>
        public bool Destroy(Vector2i worldPos, ref float holdTime, bool updateRender = true)
        {
            if (_state == State.Dig || _state == State.Chop || _state == State.Destroy)
            {
                var tileData = MainInstance.World.GetTileData(worldPos);
                if (!tileData.TileSettings(_chunkletLayer).CanDig(_player.ItemInHand))
                {
                    return false;
                }
                if (_state == State.Destroy && tileData.TileSettings(ChunkletLayer.Main).IsCollider)
                {
                    return false;
                }
                if (_tileParticle != null)
                {
                    var lightData = MainInstance.World.GetLightData(worldPos);
                    // Light bytes are scaled by 127 to tint the particles. For example, SkyLight
                    // 127 gives 1.0 and 64 gives about 0.504.
                    var skyLight = lightData.SkyLight * 1f / 127f;
                    var blockLight = lightData.BlockLight * 1f / 127f;
                    var lightAffect = new Vector4(skyLight, blockLight, 1, 0f);
                    _tileParticle.PlayHit(worldPos, tileData, _chunkletLayer, lightAffect);
                }

                if (holdTime >= MiningSpeed(tileData, _player.ItemInHand))
                {
                    // Read before destruction so the event can report what was removed: the main
                    // tile id on the Main layer, otherwise the wall id.
                    var tileBeforeDestroy = MainInstance.World.GetTileData(worldPos);
                    var succeed = MainInstance.BuildManager.Destroy(_player, true, worldPos, true, updateRender, layerId: _chunkletLayer);

                    holdTime = 0;

                    if (_tileParticle != null)
                    {
                        _tileParticle.StopHit();
                    }
                    if (succeed)
                    {
                        TileDestroyed.Invoke(_chunkletLayer == ChunkletLayer.Main ? tileBeforeDestroy.TileId : tileBeforeDestroy.WallId);
                    }
                    return succeed;
                }
            }
            return false;
        }

        /// <summary>
        /// Fills an empty bucket from the target tile once the hold exceeds the item's UseTime in
        /// seconds. UseTime 15, for example, needs more than 0.25 seconds. The private Scoop
        /// overload decides how much to take from the neighbours. Water and lava swap the empty
        /// bucket for a filled one, while other liquid types only play the sound. The world change
        /// is done by BuildManager.ScoopLiquid.
        /// </summary>
        public bool Scoop(Vector2i worldPos, ref float holdTime, bool updateRender)
        {
            if (_state == State.Scoop)
            {
                var tile = MainInstance.World.GetTileData(worldPos);
                int left;
                int right;
                if (tile.ContainsLiquid && holdTime > _player.ItemInHand.Properties.UseTime / 60f && Scoop(worldPos, tile, out right, out left))
                {
                    Item item = null;
                    switch (tile.LiquidType)
                    {
                        case LiquidType.Water:
                            item = ItemSet.GetItem(ItemId.WaterBucket);
                            break;
                        case LiquidType.Lava:
                            item = ItemSet.GetItem(ItemId.LavaBucket);
                            break;
                    }

                    if (item != null)
                    {
                        RemoveItem(_player, _player.ItemInHand);
                        _player.Backpack.AddItem(item, item.StackCount, OriginOfItem.Drop);
                    }
                    MainInstance.SoundController.PlaySound(SoundType.SpillWater, worldPos.ToV2());
                    holdTime = 0;
                    return MainInstance.BuildManager.ScoopLiquid(_player, worldPos, right, left, updateRender);
                }
            }
            return false;
        }

        /// <summary>
        /// Reach in tiles for dig, build and cursor checks. InRange compares squared distance, so
        /// the limit is 72.25.
        /// </summary>
        private const float DigRange = 8.5f;

        /// <summary>
        /// Buckets get an effectively unlimited radius. InRange already ignores distance on the
        /// Liquid layer, but this keeps the joystick check open for them too.
        /// </summary>
        private float GetDigRadius(Item item)
        {
            if (item != null && item.ItemId.IsBucket())
            {
                return 1000000f;
            }
            return 8.5f;
        }

        /// <summary>
        /// Decides whether the tile plus its neighbours hold enough of the same liquid for a
        /// bucket, and reports how much to take from the right and left. The shortfall from a full
        /// tile is taken from the right neighbour first, then from the left. For example, depth 80
        /// leaves 48 missing. A right neighbour of 30 gives right=30 and leaves 18, and a left
        /// neighbour of 50 gives left=18, so the result is true.
        /// </summary>
        private bool Scoop(Vector2i worldPos, TileData tile, out int right, out int left)
        {
            left = 0;
            right = 0;

            //scoop full tiles
            if (tile.Depth == 128)
            {
                return true;
            }

            var freeDepth = 128 - tile.Depth;

            var tileR = MainInstance.World.GetTileData(worldPos + Vector2i.Right);
            if (tileR.ContainsLiquid && tileR.LiquidType == tile.LiquidType)
            {
                if (freeDepth > tileR.Depth)
                {
                    freeDepth -= tileR.Depth;
                    right = tileR.Depth;
                }
                else
                {
                    right = freeDepth;
                    freeDepth = 0;
                }
            }
            if (freeDepth == 0)
            {
                return true;
            }

            var tileL = MainInstance.World.GetTileData(worldPos - Vector2i.Right);
            if (tileL.ContainsLiquid && tileL.LiquidType == tile.LiquidType)
            {
                if (freeDepth > tileL.Depth)
                {
                    freeDepth -= tileL.Depth;
                    left = tileL.Depth;
                }
                else
                {
                    left = freeDepth;
                    freeDepth = 0;
                }
            }
            if (freeDepth == 0)
            {
                return true;
            }

            // A leftover shortfall under 64 still counts as a full bucket. Depth 70 with no liquid
            // neighbours leaves 58 missing and succeeds. Depth 50 leaves 78 missing and fails with
            // both amounts reset to zero.
            if (freeDepth < 64)
            {
                return true;
            }

            right = 0;
            left = 0;
            return false;
        }

        /// <summary>
        /// Seconds of holding needed to break a tile: ceil(DigTimeMultiplyer / Power) × MiningSpeed
        /// / 60. With a multiplier of 100, Power 35 and MiningSpeed 20, that is ceil(2.857)=3, and
        /// 3 × 20 / 60 = 1 second. A hammer halves MiningSpeed, giving 0.5 seconds. Main-layer
        /// settings are read even when the target is a wall. Other items need 100 seconds.
        /// </summary>
        private float MiningSpeed(TileData tileData, Item item)
        {
            if (item.Properties.Tool.ToolType == ToolType.Pickaxe)
            {
                return Mathf.Ceil(tileData.TileSettings(ChunkletLayer.Main).DigTimeMultiplyer / item.Properties.Tool.Power) * item.Properties.Tool.MiningSpeed / 60f;
            }
            else if (item.Properties.Tool.ToolType == ToolType.Hammer)
            {
                return Mathf.Ceil(tileData.TileSettings(ChunkletLayer.Main).DigTimeMultiplyer / item.Properties.Tool.Power) * (item.Properties.Tool.MiningSpeed / 2f) / 60f;
            }
            return 100;
        }

        /// <summary>
        /// Maps an item id to the tile it places. Buckets give their liquid, an opened wooden door
        /// gives the closed one, and gems give their ore tiles. Every other id is returned
        /// unchanged.
        /// </summary>
        private ItemId UpdateItemId(ItemId itemId)
        {
            switch (itemId)
            {
                case ItemId.WaterBucket:
                    return ItemId.Water;
                case ItemId.LavaBucket:
                    return ItemId.Lava;
                case ItemId.WoodenDoorOpened:
                    return ItemId.WoodenDoorClosed;
                case ItemId.CopperOre:
                    return ItemId.CopperOre;
                case ItemId.IronOre:
                    return ItemId.IronOre;
                case ItemId.SilverOre:
                    return ItemId.SilverOre;
                case ItemId.GoldOre:
                    return ItemId.GoldOre;
                case ItemId.PlatinumOre:
                    return ItemId.PlatinumOre;
                case ItemId.ObsidianOre:
                    return ItemId.ObsidianOre;
                case ItemId.Amethyst:
                    return ItemId.AmethystOre;
                case ItemId.Topaz:
                    return ItemId.TopazOre;
                case ItemId.Sapphire:
                    return ItemId.SapphireOre;
                case ItemId.Emerald:
                    return ItemId.EmeraldOre;
                case ItemId.Ruby:
                    return ItemId.RubyOre;
                case ItemId.Diamond:
                    return ItemId.DiamondOre;
                default:
                    return itemId;
            }
        }

        /// <summary>
        /// Takes one of the item from the backpack. A used filled bucket gives back an empty
        /// bucket, which goes into the backpack when it fits and is otherwise thrown into the
        /// world.
        /// </summary>
        private void RemoveItem(IPlayer player, Item item)
        {
            player.Backpack.RemoveItem(item, 1);
            if (item.ItemId == ItemId.WaterBucket || item.ItemId == ItemId.LavaBucket)
            {
                var newBucket = ItemSet.GetItemClone(ItemId.Bucket, 1);
                if (Helper.CanSwapCount(newBucket, player.Backpack) > 0)
                {
                    player.Backpack.AddItem(newBucket, newBucket.StackCount, OriginOfItem.Backpack);
                }
                else
                {
                    Helper.ThrowItem(player, newBucket, MainInstance, 0);
                }
            }
        }

        /// <summary>
        /// The cursor shows only in the build and dig states, over a tile or wall, within DigRange.
        /// Everything else hides it and stops the hit particles. In Build over an empty tile, for
        /// example, no cursor appears.
        /// </summary>
        private void UpdateCursor(Vector2i worldPos, TileData tileData)
        {
            if ((_state == State.Build || _state == State.Dig || _state == State.Chop || _state == State.Destroy) &&
                (tileData.TileId != ItemId.Air || tileData.WallId != ItemId.Air) && InRange(worldPos, DigRange))
            {
                _tileCursor.Show(worldPos, tileData);
            }
            else
            {
                _tileCursor.Hide();
                _tileParticle.StopHit();
            }
        }

        /// <summary>
        /// Opening or closing any window or sub-window cancels the current hold as if the input had
        /// been released.
        /// </summary>
        private void OnSomeWindowOpened(BaseWindow window, bool opened)
        {
            OnRelease(Vector2.zero);
        }

        /// <summary>
        /// Same wrap as the hammer's style cycling: the style byte goes up by one and returns to 0
        /// past the last BrickStyle value.
        /// </summary>
        private BrickStyle GetNextStyle(TileData tile, Vector2i worldPos)
        {
            var length = System.Enum.GetValues(typeof(BrickStyle)).Length;
            var i = (byte)tile.BrickStyle;
            i++;
            if (i >= length)
            {
                i = 0;
            }
            return (BrickStyle)i;
        }

        public void UpdateItemState(bool showParticles)
        {
            if (EntityGO != null)
            {
                EntityGO.UpdateItemState(showParticles);
            }
        }

        #region PvP, attack, shoot

        /// <summary>
        /// Starts a melee attack only when none is running. A shortsword stabs and a spear thrusts,
        /// both spaced by CanUse. Any other item swings, and the swing's length comes from UseTime.
        /// The new coroutine goes into a Task, and _attackCor stays set until the coroutine
        /// finishes.
        /// </summary>
        public void ProcessAttack(Vector2 direction, Vector3 worldPoint)
        {
            if (_player.ItemInHand == null)
            {
                return;
            }

            if (_attackCor == null)
            {
                _attackedCreatures.Clear();
                if (_player.ItemInHand.Properties.Weapon.WeaponType == WeaponType.Shortsword)
                {
                    if (CanUse())
                    {
                        _attackCor = TouchAttackCor(direction.x, () => { });
                    }
                }
                else if (_player.ItemInHand.Properties.Weapon.WeaponType == WeaponType.Spear)
                {
                    if (CanUse())
                    {
                        // The spear aims from the held item's position, not the body centre. Atan
                        // covers only -90..90, so 180 is added for targets on the left before
                        // clamping to 0-360.
                        var dir = worldPoint - EntityGO.ItemInHandPosition;
                        dir.z = 0;
                        dir.Normalize();

                        float angle = Mathf.Atan(dir.y / dir.x) * Mathf.Rad2Deg;

                        if (dir.x < 0)
                        {
                            angle += 180;
                        }

                        angle = Utils.ClampAngleTo360(angle);
                        _attackCor = SpearAttackCor(angle, () => { });
                    }
                }
                else
                {
                    _attackCor = SwingAttackCor(direction.x, () => { });
                }
                if (_attackCor != null)
                {
                    _attackTask = new Task(_attackCor, true);
                }
            }
        }

        /// <summary>
        /// Sweeps 180 degrees in UseTime/60 seconds. UseTime 30, for example, gives 0.5 seconds at
        /// 360 degrees per second. Facing left runs from 70 up to 250, and facing right runs from
        /// 110 down to -70. Nearby creatures are gathered once at the start. Each frame, hits are
        /// probed every 2 degrees between the previous angle and the new one, so a long frame skips
        /// no arc.
        /// </summary>
        private IEnumerator SwingAttackCor(float dirX, System.Action onComplete)
        {
            float currentAngle = 0;
            float checkAngle = 0;
            float finishAngle = 0;
            float attackSpeed = 180f / (_player.ItemInHand.Properties.UseTime / 60f);
            var entities = MainInstance.World.GetNearbyEntities(_player.OccupiedChunk, new List<EntityBehavior>() { EntityBehavior.Peaceful, EntityBehavior.Hostile, EntityBehavior.Boss});
            if (dirX < 0)
            {
                currentAngle = 70;
                checkAngle = currentAngle;
                finishAngle = 250;
                while (currentAngle <= finishAngle)
                {
                    currentAngle += attackSpeed * Time.deltaTime;

                    for (float i = checkAngle; i < currentAngle; i += 2)
                    {
                        CheckHit(i, 2.5f, Vector2.zero, entities);
                    }
                    checkAngle = currentAngle;
                    yield return null;
                }
            }
            else
            {
                currentAngle = 110;
                checkAngle = currentAngle;
                finishAngle = -70;
                while (currentAngle >= finishAngle)
                {
                    currentAngle -= attackSpeed * Time.deltaTime;

                    for (float i = checkAngle; i > currentAngle ; i -= 2)
                    {
                        float newAngle = i;
                        if (i <= 0)
                        {
                            // Negative angles on the rightward sweep are shifted into 0-360, so
                            // -20 becomes 340.
                            newAngle = 360 + i;
                        }
                        CheckHit(newAngle, 2.5f, Vector2.zero, entities);
                    }
                    checkAngle = currentAngle;
                    yield return null;
                }
            }
            _attackCor = null;
            onComplete.Invoke();
        }

        /// <summary>
        /// One probe 2 units straight right (0) or left (180), shifted half a unit down. The 0.1
        /// second wait keeps the next attack from starting at once.
        /// </summary>
        private IEnumerator TouchAttackCor(float dirX, System.Action onComplete)
        {
            var entities = MainInstance.World.GetNearbyEntities(_player.OccupiedChunk, new List<EntityBehavior>() { EntityBehavior.Peaceful, EntityBehavior.Hostile, EntityBehavior.Boss });
            CheckHit(dirX > 0 ? 0 : 180, 2f, new Vector2(0, -.5f), entities);
            yield return new WaitForSeconds(0.1f);
            _attackCor = null;
            onComplete.Invoke();
        }

        /// <summary>
        /// Thrusts out and back as t goes from 0 to 1 at the weapon's Velocity per second. Reach is
        /// 2.5 + 2 × distance, so it peaks at 3.5 when t=0.5. Probes start from the held item's
        /// position each frame. At t=0 the distance is 0, so no probe runs.
        /// </summary>
        private IEnumerator SpearAttackCor(float angle, System.Action onComplete)
        {
            var entities = MainInstance.World.GetNearbyEntities(_player.OccupiedChunk, new List<EntityBehavior>() { EntityBehavior.Peaceful, EntityBehavior.Hostile, EntityBehavior.Boss });
            if (angle < 0)
            {
                angle = 360 + angle;
            }
            float t = 0;
            var speed = _player.ItemInHand.Properties.Weapon.Velocity;
            while (t <= 1f)
            {
                var dist = GetSpearDistance(t);
                var hitDist = 2.5f + dist * 2f;
                if (dist > 0)
                {
                    CheckHit(angle, hitDist, EntityGO.ItemInHandPosition - _player.Bounds.center, entities);
                }
                yield return null;
                t += speed * Time.deltaTime;
            }
            _attackCor = null;
            onComplete.Invoke();
        }

        /// <summary>
        /// Triangle profile: it rises from 0 to 0.5 as x goes to 0.5, then falls back to 0 at x=1.
        /// Inputs outside 0..1 are clamped.
        /// </summary>
        private float GetSpearDistance(float x)
        {
            //y - distance
            //x - [0..1]

            x = Mathf.Clamp(x, 0, 1f);

            if (x <= 0.5f)
            {
                return x;
            }
            else
            {
                return 1 - x;
            }
        }

        /// <summary>
        /// Casts from the player's centre plus offset at the given angle and distance. The nearest
        /// tile the swing can break along that ray is destroyed with no player credited, showing
        /// tile particles. Each creature hit is attacked once per attack, and is skipped when the
        /// bounding box of a solid tile on the ray lies closer to the player than that creature.
        /// </summary>
        private void CheckHit(float checkAngle, float distance, Vector3 offset, IReadOnlyList<ILivingCreature> entities)
        {
            var x = Mathf.Cos(Mathf.Deg2Rad * checkAngle) * distance;
            var y = Mathf.Sin(Mathf.Deg2Rad * checkAngle) * distance;
            Vector2 checkPoint = new Vector2(x + _player.Bounds.center.x + offset.x, y + _player.Bounds.center.y + offset.y);
            var ray = new Vector2(x, y).normalized;
            // Editor-only visual of the probe, kept for 2 seconds.
            Debug.DrawLine(_player.Bounds.center + offset, checkPoint, Color.red, 2f);
            var hits = Helper.AABBEntityRaycast(_player.Bounds.center + offset, ray, distance, entities);
            var hitRay = new Ray(_player.Bounds.center + offset, ray);
            _surroundingBlocks.Clear();
            var destroyHit = _digHelper.AABBGetNearestHit(MainInstance, SurroundingController, distance, hitRay, _digHelper.SwingDestroy);
            _surroundingBlocks.Clear();
            var surroundingHit = _digHelper.AABBGetNearestHit(MainInstance, SurroundingController, distance, hitRay, _digHelper.ColliderPredicate);
            if (destroyHit.HasValue)
            {
                var succeed = MainInstance.BuildManager.Destroy(null, true, destroyHit.Value.Position, true, true);
                if (succeed)
                {
                    MainInstance.ParticleManager.ShowTileHit(destroyHit.Value.Position.ToV2(), destroyHit.Value.TileData, ChunkletLayer.Main);
                }
            }
            foreach (var hit in hits)
            {
                if (!_attackedCreatures.Contains(hit.Key))
                {
                    if (surroundingHit.HasValue)
                    {
                        var surroundingBoundsDist = (Vector3.Distance(_player.Bounds.center, surroundingHit.Value.BoundBox.center));
                        if (surroundingBoundsDist < hit.Value)
                        {
                            continue;
                        }
                    }
                    _attackedCreatures.Add(hit.Key);
                    _player.Attack(hit.Key);
                }
            }
        }

        /// <summary>
        /// Opens the window of the first NPC whose bounds overlap a 1×1 box at the clicked tile, as
        /// long as the tile is within 10 tiles of the player. True means the click was consumed.
        /// </summary>
        public bool CheckNPC(Vector2i worldPos)
        {
            if (Vector2i.Distance(_player.Bounds.center.ToV2i(), worldPos) > 10f)
            {
                return false;
            }

            var entities = MainInstance.World.GetNearbyEntities(_player.OccupiedChunk, new List<EntityBehavior>() { EntityBehavior.NPC });
            var checkBounds = new Bounds(Helper.ToV3(worldPos), Vector3.one);
            foreach (var entity in entities)
            {
                if (entity.Bounds.Intersects(checkBounds))
                {
                    GameUI.Instance.ShowNPCWindow(entity);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Spaced by CanUse. The first matching ammo in the backpack is fired, then one unit of it
        /// is removed. Without ammo nothing happens, and the use time is still consumed.
        /// </summary>
        public bool Shoot(Vector2 direction)
        {
            if (_state == State.Shoot)
            {
                if (CanUse())
                {
                    var ammo = HasAmmo();
                    if (ammo != null)
                    {
                        ThrowProjectile(direction, _player.ItemInHand, ammo);
                        _player.Backpack.RemoveItem(ammo, 1);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A bow uses the first arrow in the backpack and a snow cannon uses the first snowball.
        /// Any other projectile gun returns null, which makes CanAttack false.
        /// </summary>
        private Item HasAmmo()
        {
            if (_player.ItemInHand.Properties.Weapon.WeaponType == WeaponType.Bow)
            {
                return _player.Backpack.Items.FirstOrDefault(item => item != null && item.ItemId.IsArrow());
            }
            else if (_player.ItemInHand.Properties.Weapon.WeaponType == WeaponType.SnowCannon)
            {
                return _player.Backpack.Items.FirstOrDefault(item => item != null && item.ItemId == ItemId.Snowball);
            }

            return null;
        }

        /// <summary>
        /// Shuriken, snowball and throwing knife are used up one at a time from the hand. The
        /// boomerang stays in the hand and comes back through its own object. Returns true whenever
        /// CanUse passed, whatever the projectile type.
        /// </summary>
        public bool ThrowProjectile(Vector2 direction)
        {
            if (_state == State.Throw)
            {
                if (CanUse())
                {
                    switch (_player.ItemInHand.Properties.Projectile.ProjectileType)
                    {
                        case ProjectileType.Shuriken:
                        case ProjectileType.Snowball:
                        case ProjectileType.ThrowingKnife:
                            ThrowProjectile(direction, null, _player.ItemInHand);
                            _player.Backpack.RemoveItem(_player.ItemInHand, 1);
                            break;
                        case ProjectileType.Boomerang:
                            ThrowProjectile(direction, null, _player.ItemInHand);
                            break;
                    }
                    return true;
                }
            }
            return false;
        }

        private void ThrowProjectile(Vector2 direction, Item weapon, Item ammo)
        {
            // Vector2.Angle is unsigned (0-180), so the sign of y restores the lower half before
            // mapping to 0-360. For example, (0,-1) gives -90, which becomes 270.
            var sign = direction.y < 0 ? -1f : 1f;
            var angle = Vector2.Angle(Vector2.right, direction) * sign;
            if (angle < 0)
            {
                angle = 360 + angle;
            }
            if (EntityGO != null)
            {
                EntityGO.Shoot(weapon, angle);
            }
            // Launch speed is the ammo's velocity plus, for guns, the weapon's velocity. Thrown
            // items pass no weapon.
            var velocity = ammo.Properties.Projectile.Velocity;
            if (weapon != null)
            {
                velocity += weapon.Properties.Weapon.Velocity;
            }
            if (ammo.Properties.Projectile.ProjectileType == ProjectileType.Boomerang)
            {
                // A boomerang gets its own object, kept so CanUse can see it in flight. Other
                // projectiles come from the pool.
                _boomerangInFlight = new Boomerang();
                _boomerangInFlight.Create(MainInstance, EntityId.Item);
                if (_boomerangInFlight != null)
                {
                    _boomerangInFlight.Spawn(_player, ammo.ItemId);
                    _boomerangInFlight.Shoot(_player.Bounds.center, velocity, angle);
                }
            }
            else
            {
                var projecile = MainInstance.PoolManager.GetEntity(EntityId.Projectile) as BaseProjectile;
                projecile.Spawn(_player, ammo.ItemId);
                if (projecile != null)
                {
                    projecile.Shoot(_player.Bounds.center, velocity, angle);
                }
            }
        }

        #endregion

        /// <summary>
        /// Damage is 10 per whole unit fallen beyond 25. A fall of 30.7 truncates to 30, giving 5 ×
        /// 10 = 50, while 25 or less does no harm. An umbrella or double-jump effect cancels it.
        /// </summary>
        protected override void OnFallingStateChanged(bool isFalling, float fallingDistance)
        {
            base.OnFallingStateChanged(isFalling, fallingDistance);
            if (_player.EffectManager.IsUmbrella || _player.EffectManager.IsDoubleJump)
            {
                return;
            }
            var dmg = (int)fallingDistance - 25;
            dmg = 10 * dmg;
            if (dmg > 0)
            {
                _player.ReceiveDamage(null, Vector2.zero, DamageType.Falling, dmg);
            }
        }

        /// <summary>
        /// UseTime is counted in frames at 60 per second, so 20 means about 0.333 seconds. A
        /// boomerang is also blocked while the last one is still flying. A successful check stamps
        /// _lastUseTime, so it should be called only right before the use it allows. It reads the
        /// held item, which must not be null.
        /// </summary>
        private bool CanUse()
        {
            if (Time.time - _lastUseTime >= _player.ItemInHand.Properties.UseTime / 60f)
            {
                if (_player.ItemInHand.Properties.Projectile.ProjectileType != ProjectileType.Boomerang ||
                    _boomerangInFlight == null ||
                    !_boomerangInFlight.IsInFlight)
                {
                    _lastUseTime = Time.time;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes the boomerang, stops chunk culling and input, then clears any hold in progress.
        /// </summary>
        public override void Death(Vector2 hitDirection)
        {
            base.Death(hitDirection);
            if (_boomerangInFlight != null)
            {
                _boomerangInFlight.Dispose();
            }
            ChunkletCuller.Disable();
            Disable();
            OnRelease(Vector2.zero);
        }

        /// <summary>
        /// Reverses Death: restores the visuals, chunk culling and input.
        /// </summary>
        public override void Resurect()
        {
            base.Resurect();
            if (EntityGO != null)
            {
                EntityGO.Resurect();
            }
            ChunkletCuller.Enable();
            Enable();
        }

        /// <summary>
        /// A thrown boomerang is disposed rather than following the player to the new position.
        /// </summary>
        public void Teleport()
        {
            if (_boomerangInFlight != null)
            {
                _boomerangInFlight.Dispose();
            }
        }

        /// <summary>
        /// States whose held item has no melee attack, so ProcessAttack is not called for them.
        /// </summary>
        private bool IsStateFitForAttack()
        {
            return _state != State.Build && _state != State.Idle && _state != State.Scoop;
        }

        /// <summary>
        /// The target must lie inside the world. Away from the Liquid layer it must also lie within
        /// dist, measured as squared tile distance from the player's tile. With dist 8.5 the limit
        /// is 72.25: an offset of (6,6) gives 72 and is in range, while (6,7) gives 85 and is not.
        /// On the Liquid layer any in-world tile passes.
        /// </summary>
        private bool InRange(Vector2i worldPos, float dist)
        {
            return (_chunkletLayer == ChunkletLayer.Liquid ||
                Vector2i.SqrDistance(_player.Bounds.center.ToV2i(), worldPos) < dist * dist) &&
                worldPos.x >= 0 && worldPos.y >= 0 && worldPos.x < MainInstance.World.Size.x &&
                worldPos.y < MainInstance.World.Size.y;
        }
    }
}
