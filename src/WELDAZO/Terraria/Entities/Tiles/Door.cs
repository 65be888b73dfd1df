/*
 * Door tile entity that opens and closes itself as players move. DoorManager calls Interact with a
 * player's new position, and the door opens when the player is near and closes otherwise. Each
 * change rewrites the main-layer tile through the BuildManager, first destroying the current tile
 * and then building the opened or closed variant, and plays a sound. Init must run before
 * Interact, because both paths read the main instance. Lock and UnLock track which player is
 * interacting, separately from the open state.
 */
using System;
using System.Collections.Generic;

using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;

using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Entities.Tiles
{
    public class Door : ITileEntity
    {
        /// <summary>
        /// Starts with an empty handler, so it can be raised without a null check.
        /// </summary>
        public event Action<List<Vector2i>> Changed = p => { };

        private IMainInstance _mainInstance;
        /// <summary>
        /// True while a player holds the door through Lock.
        /// </summary>
        private bool _lock;

        /// <summary>
        /// Both variant ids are derived from whichever id is passed, so an opened or a closed
        /// wooden door id gives the same pair; any other id is used for both states.
        /// </summary>
        public Door(Vector2i worldPos, ItemId itemId, bool closed)
        {
            _closedItemId = GetClosedDoorId(itemId);
            _openedItemId = GetOpenedDoorId(itemId);
            WorldPos = worldPos;
            IsClosed = closed;
        }

        /// <summary>
        /// The reported id follows IsClosed, switching between the two variants.
        /// </summary>
        public ItemId ItemId => IsClosed ? _closedItemId : _openedItemId;

        public Vector2i WorldPos { get; }

        public IPlayer InteractPlayer { get; private set; }

        public bool IsClosed { get; private set; }

        private ItemId _closedItemId { get; }

        private ItemId _openedItemId { get; }

        public void Init(IMainInstance mainInstance)
        {
            _mainInstance = mainInstance;
        }

        /// <summary>
        /// Returns false and keeps the current holder when already locked; otherwise stores the
        /// player and returns true, which is the value of the assignment.
        /// </summary>
        public bool Lock(IPlayer player)
        {
            if (_lock) return false;

            InteractPlayer = player;
            return _lock = true;
        }

        /// <summary>
        /// Always succeeds and clears the holder, whether or not a lock was held.
        /// </summary>
        public bool UnLock()
        {
            _lock = false;
            InteractPlayer = null;
            return true;
        }

        public void Interact(Vector2i playerPos)
        {
            // Right when the door lies strictly to the right of the player; Left otherwise,
            // including when both are in the same column.
            var openDirection = WorldPos.x > playerPos.x
                                ? global::Terraria.Enums.MoveDirection.Right
                                : global::Terraria.Enums.MoveDirection.Left;

            // For Right, the player's position is shifted by Vector2i.One before measuring, so the
            // distance check differs between the two sides.
            if (Vector2i.Distance(WorldPos,
                                  openDirection == global::Terraria.Enums.MoveDirection.Right
                                  ? playerPos + Vector2i.One
                                  : playerPos)
                < 3f)
            {
                // Within range, the door opens in the direction of the door as seen from the
                // player.
                OpenDoor(openDirection);
            }
            else
            {
                // Any distance of 3 or more asks to close, so each player move away from the door
                // retries closing.
                Close(openDirection);
            }
        }

        private void Close(global::Terraria.Enums.MoveDirection openDirection)
        {
            if (IsClosed) return;

            var closedDoorTile = TileSet.GetDoorTile(_closedItemId, true, openDirection);

            // Footprint of three tiles stacked upward from WorldPos, checked for overlap before
            // the closed door is placed.
            var subTiles = new Dictionary<Vector2i, ItemId>
            {
                { WorldPos, _closedItemId },
                { WorldPos + Vector2i.Up, _closedItemId },
                { WorldPos + Vector2i.Up + Vector2i.Up, _closedItemId }
            };

            // If something blocks the footprint, the door stays open and IsClosed is unchanged, so
            // the next position change tries again.
            if (_mainInstance.BuildManager.CanBuildOverEntity(subTiles, WorldPos))
            {
                // The open tile is removed from the main layer before the closed tile is built in
                // its place.
                _mainInstance.BuildManager.Destroy(null,
                                                   false,
                                                   WorldPos,
                                                   false,
                                                   true,
                                                   global::Terraria.Enums.ChunkletLayer.Main);

                _mainInstance.BuildManager.Build(null,
                                                 openDirection,
                                                 WorldPos,
                                                 closedDoorTile,
                                                 false,
                                                 true,
                                                 false);

                IsClosed = true;

                // Closing plays the same OpenDoor sound as opening.
                _mainInstance.SoundController.PlaySound(SoundType.OpenDoor, WorldPos.ToV2());
            }
        }

        private void OpenDoor(global::Terraria.Enums.MoveDirection openDirection)
        {
            if (!IsClosed)
                return;

            // Template used only to look up the opened door's settings for the placement check.
            var dTile = new
                TileData(_openedItemId,
                         faceDirection: openDirection);

            // Tries the preferred direction first. If the opened door can't be placed there, the
            // opposite direction is tried; if that also fails, the door stays closed.
            if (!dTile.TileSettings(global::Terraria.Enums.ChunkletLayer.Main).CanBuild(WorldPos,
                                                                                _openedItemId,
                                                                                openDirection,
                                                                                global::Terraria.Enums.ChunkletLayer.Main,
                                                                                _mainInstance.World,
                                                                                out var _,
                                                                                out _,
                                                                                out var _))
            {
                openDirection = openDirection.Invert();

                if (!dTile.TileSettings(global::Terraria.Enums.ChunkletLayer.Main).CanBuild(WorldPos,
                                                                                    _openedItemId,
                                                                                    openDirection,
                                                                                    global::Terraria.Enums.ChunkletLayer.Main,
                                                                                    _mainInstance.World,
                                                                                    out var _,
                                                                                    out _,
                                                                                    out var _))
                    return;
            }

            _mainInstance.BuildManager.Destroy(null,
                                               false,
                                               WorldPos,
                                               false,
                                               true,
                                               global::Terraria.Enums.ChunkletLayer.Main);

            // State and sound are set before Build, so they already report open even if the build
            // below fails.
            IsClosed = false;

            _mainInstance.SoundController.PlaySound(SoundType.OpenDoor, WorldPos.ToV2());

            if (!_mainInstance.BuildManager.Build(null,
                                                  openDirection,
                                                  WorldPos,
                                                  new TileData(
                                                      _openedItemId,
                                                      faceDirection: openDirection),
                                                  false,
                                                  true,
                                                  true))
            {
                // A failed build removes this door from DoorManager at WorldPos.
                _mainInstance.TileEntityManager.DoorManager.UnregisterEntity(WorldPos);
            }
        }

        /// <summary>
        /// Only the wooden door pair is mapped; other ids come back unchanged.
        /// </summary>
        private ItemId GetOpenedDoorId(ItemId itemId)
        {
            return itemId switch
            {
                ItemId.WoodenDoorClosed => ItemId.WoodenDoorOpened,
                _ => itemId
            };
        }

        private ItemId GetClosedDoorId(ItemId itemId)
        {
            return itemId switch
            {
                ItemId.WoodenDoorOpened => ItemId.WoodenDoorClosed,
                _ => itemId
            };
        }
    }
}
