/*
 * Spawns one entity near the player and finishes when the player's stats report a kill with the
 * same EntityId. Start places the spawn beside the player on the surface, then looks up a hostile
 * creature in the player's chunk area. It points the world arrow above that creature and plays a
 * swipe hint on the UI target, and the movement handler keeps both in step as the creature moves.
 * Completion and Skip each drop the handlers and set the dig joystick back to Dynamic, so leaving
 * by either path restores the normal controls.
 */
using System.Collections.Generic;
using System.Linq;
using Terraria.Enums;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Controllers;
using WELDAZO.Terraria.Helpers;
using Utilities;
using UnityEngine;
using Vector2i = Utilities.Vector2i;


namespace WELDAZO.Terraria.Client.Tutorial
{
    public class KillEnemyStep : TutorialStepBase
    {
        /// <summary>
        /// Id handed to SpawnEntity and matched against every kill report; _target is looked up
        /// separately and can be null.
        /// </summary>
        private EntityId _targetId;
        private ILivingCreature _target;
        /// <summary>
        /// Sign of player x minus target x. 1 means the player is right of the target and picks
        /// SwipeLeft; 0 (no target found) picks SwipeRight.
        /// </summary>
        private float _direction;


        public KillEnemyStep(TutorialController tutorialController, TutorialUITarget tutorialUiTarget, string description, EntityId targetId) : base(tutorialController, tutorialUiTarget, description)
        {
            _targetId = targetId;
        }

        public override void Start()
        {
            TutorialController.DescriptionText.text = Description;

            TutorialController.Player.PlayerStatsController.EntityKilled += OnEntityKilled;

            // Chooses the spawn side from the start chunk. A player at x 100 with StartChunkPos.x
            // 80 gets offset -15, so the spawn is at x 85; a player at or left of it gets +15.
            int offset = TutorialController.Player.CurrentPosWorld.x > TutorialController.StartChunkPos.x ? -15 : 15;

            Vector2i spawnPos = new Vector2i(TutorialController.Player.CurrentPosWorld.x + offset, 0);
            Vector1i chunkPos = Helper.WorldToChunkPosition(spawnPos);

            // Sets y one cell above the column height at that x inside its chunk, so the entity
            // appears on the surface and not inside the ground.
            spawnPos.y = TutorialController.MainInstance.World.GetChunk(chunkPos).GetHeight(Helper.WorldToInChunkPos(spawnPos).x) + 1;


            TutorialController.MainInstance.SpawnManager.SpawnEntity(_targetId, spawnPos, true);

            // The creature is found by a hostile-behaviour search around the player's chunk,
            // taking the first result, and not by the id given to SpawnEntity.
            var entities = TutorialController.MainInstance.World.GetNearbyEntities(TutorialController.Player.OccupiedChunk, new List<EntityBehavior> { EntityBehavior.Hostile });

            _target = entities.FirstOrDefault();

            if (_target != null)
            {
                TutorialController.Arrow.SetWorldTarget(_target.Bounds.center + Vector3.up * 3f);
                TutorialController.Arrow.Enable();

                _target.LivingCreatureController.MovementController.PositionChanged += OnSlimePostitionChanged;
            }

            TutorialController.Player.Input.SetupDigJoystick(ETCJoystick.JoystickType.Static, true);

            GetTarget();

            if (UITarget != null)
            {
                if (_target != null)
                {
                    // Mathf.Sign returns 1 for zero, so a player exactly level with the target
                    // counts as right of it.
                    _direction = Mathf.Sign(TutorialController.Player.CurrentPosWorld.x - _target.CurrentPosWorld.x);
                }
                TutorialController.Hand.SetUITarget(UITarget.Value.Rect, Pivot.Center, TargetState.HUD);
                TutorialController.Hand.PlayAnimation(_direction > 0f ? HandAnimationType.SwipeLeft : HandAnimationType.SwipeRight);
                TutorialController.Hand.Enable();
            }
        }

        public override void Skip()
        {
            TutorialController.Player.Input.SetupDigJoystick(ETCJoystick.JoystickType.Dynamic, true);
            TutorialController.Player.PlayerStatsController.EntityKilled -= OnEntityKilled;

            if (_target != null)
            {
                _target.LivingCreatureController.MovementController.PositionChanged -= OnSlimePostitionChanged;
            }

            base.Skip();
        }

        /// <summary>
        /// Re-aims the arrow 3 units above the target's bounds centre on every move, but restarts
        /// the hand animation only when the player's side of the target flips.
        /// </summary>
        private void OnSlimePostitionChanged(Vector2 newPos, bool arg2, Vector2i arg3)
        {
            TutorialController.Arrow.SetWorldTarget(_target.Bounds.center + Vector3.up * 3f);

            float direction = Mathf.Sign(TutorialController.Player.CurrentPosWorld.x - _target.CurrentPosWorld.x);

            if (_direction != direction)
            {
                _direction = direction;
                TutorialController.Hand.Disable();
                TutorialController.Hand.PlayAnimation(_direction > 0f ? HandAnimationType.SwipeLeft : HandAnimationType.SwipeRight);
                TutorialController.Hand.Enable();
            }
        }

        /// <summary>
        /// Only a kill with the constructor's id ends the step; other kills leave every handler
        /// attached.
        /// </summary>
        private void OnEntityKilled(EntityId entityId)
        {
            if (entityId == _targetId)
            {
                if (_target != null)
                {
                    _target.LivingCreatureController.MovementController.PositionChanged -= OnSlimePostitionChanged;
                }
                TutorialController.Player.PlayerStatsController.EntityKilled -= OnEntityKilled;
                TutorialController.Player.Input.SetupDigJoystick(ETCJoystick.JoystickType.Dynamic, true);

                RaiseComplete();
            }
        }
    }
}
