/*
 * Guides the player to build one or more required tiles and completes once every listed item has
 * been placed. With the size-aware constructor, Start searches outward from the player for a free
 * area of that size and points the world arrow at it. If no area is found, the step clears one
 * near the player and gives it a floor. Each TileBuilded event consumes one count from the
 * matching condition items. When the list is empty, the step unsubscribes and raises completion.
 */
using System.Collections.Generic;
using WELDAZO.Terraria.Items;
using Terraria.Enums;
using Terraria.Tiles;
using UnityEngine;
using Utilities;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.Client.GUI;

namespace WELDAZO.Terraria.Client.Tutorial
{
    public class BuildStep : TutorialStepBase
    {
        /// <summary>
        /// The caller's list and Item objects are changed in place: StackCount is decremented and
        /// exhausted entries are removed, so the same list cannot be reused for a fresh step.
        /// </summary>
        private List<Item> _conditionItems;
        /// <summary>
        /// Set only by the constructor that takes a size and main instance. The shorter constructor
        /// leaves this false, so Start skips the search that would need _size and _mainInstance.
        /// </summary>
        private readonly bool _buildAtPointEnabled;
        private Vector2i _size;
        private IMainInstance _mainInstance;
        public BuildStep(TutorialController tutorialController, TutorialUITarget tutorialUiTarget, string description, List<Item> conditionItems) 
            : base(tutorialController, tutorialUiTarget, description)
        {
            _conditionItems = conditionItems;
        }

        public BuildStep(TutorialController tutorialController, Vector2i size, IMainInstance mainInstance, TutorialUITarget tutorialUiTarget, string description, List<Item> conditionItems)
            : base(tutorialController, tutorialUiTarget, description)
        {
            _conditionItems = conditionItems;
            _size = size;
            _mainInstance = mainInstance;
            _buildAtPointEnabled = true;
        }

        public override void Start()
        {
            base.Start();

            if (_buildAtPointEnabled)
            {
                var pos = FindEmptySpace(_size);

                TutorialController.Arrow.Enable();
                // The arrow points two units above the base cell that FindEmptySpace returns, so
                // it hovers over the spot rather than on the ground.
                TutorialController.Arrow.SetWorldTarget(pos.ToV3() + 2 * Vector3.up);
            }
            TutorialController.Player.PlayerController.TileBuilded += OnTileBuilded;
        }

        public override void Skip()
        {
            TutorialController.Player.PlayerController.TileBuilded -= OnTileBuilded;
            base.Skip();
        }

        private void OnTileBuilded(ItemId tileId)
        {
            // Each entry whose ItemId matches loses one count, so duplicate entries for one tile
            // type are all decremented by a single placement. After a RemoveAt, i-- re-reads the
            // index that the next entry shifted into.
            for (int i = 0; i < _conditionItems.Count; i++)
            {
                if (_conditionItems[i].ItemId == tileId)
                {
                    _conditionItems[i].StackCount--;
                    if (_conditionItems[i].StackCount <= 0)
                    {
                        _conditionItems.RemoveAt(i);
                        i--;
                    }
                }
            }
            // If the list starts empty, the first tile built of any kind completes the step.
            if (_conditionItems.Count == 0)
            {
                TutorialController.Player.PlayerController.TileBuilded -= OnTileBuilded;
                RaiseComplete();
            }
        }

        /// <summary>
        /// Scans columns alternately left and right of the player, one step each way per iteration,
        /// crossing into neighbouring chunks. Each candidate sits one cell above that column's
        /// surface height, and the first spot where World.CanBuild accepts the size wins. The
        /// starting value Vector2i.Down serves as the not-found marker, and the pos.y &lt; 0 check
        /// below reads it that way.
        /// </summary>
        private Vector2i FindEmptySpace(Vector2i size, ChunkletLayer layer = ChunkletLayer.Main, bool needCollidersUnder = true)
        {
            var pos = Vector2i.Down;

            var leftChunk = TutorialController.Player.OccupiedChunk;
            var rightChunk = TutorialController.Player.OccupiedChunk;

            // This local column is later added to the chunk's WorldPos.x, so it is treated as an
            // offset inside the occupied chunk.
            var x1 = TutorialController.Player.CurrentPosWorld.x - TutorialController.Player.CurrentPosChunk.x;
            // Trace with local column 5: the first iteration tests 4 on the left and 7 on the
            // right (loopX1 goes 6 to 7 before use), so columns 5 and 6 are never tested.
            var loopX1 = x1 + 1;

            while (true)
            {
                x1--;
                if (x1 < 0)
                {
                    // Columns run 0 to 31 per chunk. Stepping below 0 wraps to 31 of the left
                    // neighbour, and once a neighbour is null the ?. keeps it null.
                    x1 += 32;
                    leftChunk = leftChunk?.LeftNeighbor;
                }
                if (leftChunk != null)
                {
                    var basePosition = new Vector2i(leftChunk.WorldPos.x + x1, leftChunk.GetHeight(x1) + 1);
                    if (_mainInstance.World.CanBuild(basePosition, size, layer, needCollidersUnder))
                    {
                        pos = basePosition;
                        break;
                    }
                }

                loopX1++;
                if (loopX1 >= 32)
                {
                    loopX1 -= 32;
                    rightChunk = rightChunk?.RightNeighbor;
                }
                if (rightChunk != null)
                {
                    var basePosition = new Vector2i(rightChunk.WorldPos.x + loopX1, rightChunk.GetHeight(loopX1) + 1);
                    if (_mainInstance.World.CanBuild(basePosition, size, layer, needCollidersUnder))
                    {
                        pos = basePosition;
                        break;
                    }
                }
                else
                {
                    // The search ends only when both directions have run out of chunks. If just
                    // one side is exhausted, the other keeps scanning.
                    if (leftChunk == null)
                        break;
                }
            }

            if (pos.y < 0)
            {
                // The fallback picks a column 3 or more units to one side of the player. (Next(2)
                // - 0.5) * 2 maps 0 to -1 and 1 to +1, which chooses the side. The y value is then
                // replaced by the surface height plus one.
                pos = new Vector2i(TutorialController.Player.CurrentPosWorld.x + RandomManager.Next(3, 10) * ((RandomManager.Next(2) - 0.5f) * 2), 0f);
                var chunk = _mainInstance.World.GetChunk(pos.WorldToChunkPosition());
                pos.y = chunk.GetHeight(pos.x - chunk.WorldPos.x) + 1;
                CreateSpaceForBuilding(pos, size, layer, needCollidersUnder);
            }
            return pos;
        }

        /// <summary>
        /// Destroys every tile in the size rectangle starting at position. When a collider is
        /// required, it places a floor tile under each column that lacks one. For example, position
        /// (10,20) and size (3,2) clear x 10–12, y 20–21 and check row 19.
        /// </summary>
        private void CreateSpaceForBuilding(Vector2i position, Vector2i size, ChunkletLayer layer, bool needColliderUnder)
        {
            for (int x = position.x; x < position.x + size.x; x++)
            {
                for (int y = position.y; y < position.y + size.y; y++)
                {
                    _mainInstance.BuildManager.Destroy(null, true, new Vector2i(x, y), true, true, layer);
                }
                if (needColliderUnder)
                {
                    var pos = new Vector2i(x, position.y - 1);
                    if (!_mainInstance.World.GetTileData(pos).TileSettings().IsCollider)
                        _mainInstance.BuildManager.Build(null, MoveDirection.Undefined, pos,
                        layer == ChunkletLayer.Wall ? new TileData(ItemId.Air, 0, ItemId.DirtWall, 0, 0, LiquidType.None, MoveDirection.Undefined, BrickStyle.Full) :
                        new TileData(ItemId.GreenGrassBlock, 0, ItemId.Air, 0, 0, LiquidType.None, MoveDirection.Undefined, BrickStyle.Full), true, true);
                }
            }
        }
    }
}
