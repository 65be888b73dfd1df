/*
 * Keeps a tile grid one cell larger on every side than an entity's footprint and derives movement
 * and environment state from it. UpdateBlocks moves the grid origin to the entity's cell and
 * rebuilds every SurroundingBlock from the world. It then calls UpdateBounds, which copies the
 * rows and columns at the entity's edges into side arrays and, for players, checks for burning
 * tiles. From those arrays it sets the swim, cobweb, water and lava flags, raises
 * InLiquidStateChanged when they change, and applies lava damage. The rope, column and roof
 * queries read the grid or the world relative to the last origin, so they depend on UpdateBlocks
 * having run.
 */
using System;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;
using UnityEngine;
using Utilities;
using ChunkletLayer = Terraria.Enums.ChunkletLayer;
using BuffId = Terraria.Enums.BuffId;
using DamageType = Terraria.Enums.DamageType;
using IPlayer = WELDAZO.Terraria.Entities.IPlayer;
using LiquidType = Terraria.Tiles.LiquidType;

namespace WELDAZO.Terraria.Entities.Movement
{
    public class SurroundingController
    {
        /// <summary>
        /// Starts with an empty handler so the liquid setters can raise it without a null check. It
        /// fires only when IsInWater or IsInLava actually changes value, and passes the liquid type
        /// and the new state.
        /// </summary>
        public event Action<LiquidType, bool> InLiquidStateChanged = (a, b) => { };
        /// <summary>
        /// Minimum number of seconds of Time.time between two lava hits in CheckHazards.
        /// </summary>
        private const float LavaHitDuration = 0.5f;
        private const float LavaDamageToPlayer = 40;
        private const float LavaDamageToEntity = 50;
        /// <summary>
        /// Liquid Depth a tile must reach (64, set in the constructor) to count toward being under
        /// liquid or partly in liquid.
        /// </summary>
        private readonly int SufficientLiquidDepth;
        /// <summary>
        /// Width of the ring of extra cells kept around the footprint; a grid index is the world
        /// offset plus this value.
        /// </summary>
        private const int SideSize = 1;

        /// <summary>
        /// Entity size in whole tiles, taken from BoundsSizeInt. x is the width, which sizes the
        /// row arrays; y is the height, which sizes the side arrays.
        /// </summary>
        private Vector2i _bounds;
        private readonly IMainInstance _mainInstance;
        private readonly IEntity _entity;
        private readonly ILivingCreature _livingCreature;
        private readonly bool _isPlayer;

        /// <summary>
        /// World cell of the grid origin, the footprint's lower-left cell, set by UpdateBlocks.
        /// Every grid lookup subtracts it.
        /// </summary>
        private Vector2i _worldPos;

        /// <summary>
        /// Holds (width + 2) by (height + 2) entries. Entry [i + 1, j + 1] is the cell at _worldPos
        /// + (i, j), so a 2x3 entity gets a 4x5 grid whose outer ring surrounds the footprint.
        /// </summary>
        public SurroundingBlock[,] SurroundingBlocks { get; protected set; }

        /// <summary>
        /// Tiles of the footprint's top row, one per column, copied from the grid by UpdateBounds.
        /// </summary>
        public TileData[] UpperBoundTiles { get; }
        /// <summary>
        /// Tiles of the footprint's bottom row, which UpdateBlocks reads for its collision and
        /// liquid checks.
        /// </summary>
        public TileData[] LowerBoundTiles { get; }
        /// <summary>
        /// Player only: one row below the box and one row above it, with one tile per footprint
        /// column.
        /// </summary>
        private TileData[] UndergroundTiles;
        private TileData[] AboveSkyTiles;
        /// <summary>
        /// Columns just outside the left and right edges, with one tile per footprint row.
        /// </summary>
        private TileData[] LeftSideTiles { get; }
        private TileData[] RightSideTiles { get; }
        /// <summary>
        /// Player only: two corner cells on each side, taken at the underground row and the sky
        /// row; index 0 is the lower one.
        /// </summary>
        private TileData[] LeftAdditionalTiles;
        private TileData[] RightAdditionalTiles;

        /// <summary>
        /// Time.time of the last lava hit.
        /// </summary>
        private float _lavaHitTime;
        /// <summary>
        /// Set while in lava, so later UpdateBlocks calls rebuild the grid even when the origin
        /// cell has not changed.
        /// </summary>
        private bool _forceUpdate;
        /// <summary>
        /// Edge coordinates cached by UpdateBounds. _leftGroundPos holds the left column x and the
        /// underground row y, and _rightSkyPos holds the right column x and the sky row y.
        /// Comparing them between calls decides which arrays get refreshed.
        /// </summary>
        private Vector2i _leftGroundPos;
        private Vector2i _minBoundPos;
        private Vector2i _maxBoundPos;
        private Vector2i _rightSkyPos;

        /// <summary>
        /// Bounds centre at the last UpdateBounds; an unchanged centre skips an update that is not
        /// forced.
        /// </summary>
        private Vector3 _lastPosition;
        private bool _isInLava;
        private bool _isInWater;

        /// <summary>
        /// Offset that is rotated by the entity's rotation and added to the position before the
        /// origin cell is taken. Once AddBoundsShift runs, every later UpdateBlocks applies it.
        /// </summary>
        private Vector2 _boundsShift;
        private bool _useBoundsShift;

        public SurroundingController(IEntity entity, IMainInstance mainInstance)
        {
            _mainInstance = mainInstance;
            _bounds = entity.BoundsSizeInt;
            _entity = entity;
            _livingCreature = _entity as ILivingCreature;
            _isPlayer = _entity is IPlayer;

            LeftSideTiles = new TileData[_bounds.y];
            RightSideTiles = new TileData[_bounds.y];
            LowerBoundTiles = new TileData[_bounds.x];
            UpperBoundTiles = new TileData[_bounds.x];
            UndergroundTiles = new TileData[_bounds.x];
            AboveSkyTiles = new TileData[_bounds.x];
            LeftAdditionalTiles = new TileData[SideSize*2];
            RightAdditionalTiles = new TileData[SideSize*2];

            SufficientLiquidDepth = 64;
            SurroundingBlocks = new SurroundingBlock[_bounds.x + (SideSize * 2), _bounds.y + (SideSize * 2)];
        }

        public bool IsInLava
        {
            get { return _isInLava; }
            private set
            {
                if (_isInLava != value)
                {
                    _isInLava = value;
                    InLiquidStateChanged(LiquidType.Lava, _isInLava);
                }
            }
        }
        public bool IsUnderLava { get; private set; }
        public bool IsInWater
        {
            get { return _isInWater; }
            private set
            {
                if (_isInWater != value)
                {
                    _isInWater = value;
                    InLiquidStateChanged(LiquidType.Water, _isInWater);
                }
            }
        }
        public bool IsUnderWater { get; private set; }
        /// <summary>
        /// Set when any bottom-row tile holds liquid that is deep enough, or that sits above an
        /// underground tile which also holds liquid.
        /// </summary>
        public bool IsPartlyInLiquid { get; private set; }
        /// <summary>
        /// Set during a rebuild when any grid cell holds liquid whose surface is above the entity's
        /// reference height.
        /// </summary>
        public bool IsSwim { get; private set; }
        /// <summary>
        /// Player only: set when a cobweb lies inside the footprint during a rebuild.
        /// </summary>
        public bool IsInCobweb { get; private set; }
        public bool IsBurning { get; private set; }

        public void AddBoundsShift(Vector2 shift)
        {
            _boundsShift = shift;
            _useBoundsShift = true;
        }

        /// <summary>
        /// Rebuilds at the stored origin when the given world cell is one of the grid's cells, so a
        /// nearby tile change refreshes all derived state. Cells outside the grid are ignored, and
        /// the scan stops at the first match.
        /// </summary>
        public void UpdateTile(Vector2i worldPostiton)
        {
            for (int i = 0; i < SurroundingBlocks.GetLength(0); i++)
            {
                for (int j = 0; j < SurroundingBlocks.GetLength(1); j++)
                {
                    if (worldPostiton.Equals(SurroundingBlocks[i, j].Position))
                    {
                        UpdateBlocks(_worldPos.ToV2(), false, true);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the edge arrays from the grid without reading the world. Each cached
        /// coordinate that moved flags only the arrays that depend on it, and a forced call flags
        /// all of them. The grid must already be built around the current origin.
        /// </summary>
        public void UpdateBounds(bool forced)
        {
            var newPos = _entity.Bounds.center;
            if (!forced && newPos == _lastPosition)
                return;
            _lastPosition = newPos;

            bool updateLeftSide = forced, updateRightSide = forced, updateLowerBound = forced, updateUpperBound = forced;
            var isUpdateUnderground = false; var isUpdateSky = false; var isUpdateAdditionalLeft = false; var isUpdateAdditionalRight = false;
            // The underground, sky and corner arrays are tracked only for players.
            if (_isPlayer)
            {
                isUpdateUnderground = forced; //нижняя сторона высот
                isUpdateSky = forced; //верхняя сторона высот
                isUpdateAdditionalLeft = forced; //двойное оцепление слева
                isUpdateAdditionalRight = forced; //двойное оцепление справа
            }
            var entityMin = _entity.Bounds.min;
            var entityMax = _entity.Bounds.max;

            // Moving 0.1 past each edge before rounding picks the column just outside. A box from
            // x 9.5 to 11.5 gives Round(9.4) = 9 on the left and Round(11.6) = 12 on the right.
            int newLeftSidePosX = (int)Math.Round(entityMin.x - 0.1f, MidpointRounding.AwayFromZero); //последний тайл слева
            int newRightSidePosX = (int)Math.Round(entityMax.x + 0.1f, MidpointRounding.AwayFromZero); //последний тайл справа
            Vector2i newMinBoundPos = entityMin.ToV2i(); //последний тайл снизу
            Vector2i newMaxBoundPos = entityMax.ToV2i(); //последний тайл сверху
            // Non-players keep 0 here, so after the first call the y parts of _leftGroundPos and
            // _rightSkyPos no longer trigger updates.
            int newUndergroundPosY = 0; //последний нижний тайл высот для игрока
            int newSkyPosY = 0;

            if (_isPlayer) //только для игрока
            {
                newUndergroundPosY = (int)Math.Round(entityMin.y - 0.1f, MidpointRounding.AwayFromZero); //последний тайл высот снизу
                newSkyPosY = (int)Math.Round(entityMax.y + 0.1f, MidpointRounding.AwayFromZero); //последний тайл высот сверху
            }
            // A new left column refreshes the left side and the left corners.
            if (_leftGroundPos.x != newLeftSidePosX)
            {
                _leftGroundPos.x = newLeftSidePosX;
                updateLeftSide = true;
                isUpdateAdditionalLeft = true;
            }
            // A new underground row refreshes that row and the corners on both sides, since every
            // corner cell uses it.
            if (_leftGroundPos.y != newUndergroundPosY)
            {
                _leftGroundPos.y = newUndergroundPosY;
                isUpdateUnderground = true;
                isUpdateAdditionalLeft = true;
                isUpdateAdditionalRight = true;
            }
            // A horizontal move of the footprint shifts every column of the top, bottom,
            // underground and sky rows.
            if (_minBoundPos.x != newMinBoundPos.x)
            {
                _minBoundPos.x = newMinBoundPos.x;
                updateLowerBound = true;
                updateUpperBound = true;
                isUpdateUnderground = true;
                isUpdateSky = true;
            }
            // A vertical move of the bottom row refreshes that row and both side columns.
            if (_minBoundPos.y != newMinBoundPos.y)
            {
                _minBoundPos.y = newMinBoundPos.y;
                updateLowerBound = true;
                updateLeftSide = true;
                updateRightSide = true;
            }
            // The max x is stored on every call; only a change of max y triggers a refresh of the
            // top row.
            _maxBoundPos.x = newMaxBoundPos.x;
            if (_maxBoundPos.y != newMaxBoundPos.y)
            {
                _maxBoundPos = newMaxBoundPos;
                updateUpperBound = true;
            }
            if (_rightSkyPos.x != newRightSidePosX)
            {
                _rightSkyPos.x = newRightSidePosX;
                updateRightSide = true;
                isUpdateAdditionalRight = true;
            }
            if (_rightSkyPos.y != newSkyPosY)
            {
                _rightSkyPos.y = newSkyPosY;
                isUpdateSky = true;
                isUpdateAdditionalLeft = true;
                isUpdateAdditionalRight = true;
            }
            // A grid column is world x - origin x + SideSize. The edge column must lie within one
            // cell of the footprint, otherwise the index falls outside the array and the access
            // throws. Rows run upward from the origin row, one per tile of height.
            if (updateLeftSide || updateRightSide)
                for (int y = 0; y < _bounds.y; y++)
                {
                    if (updateLeftSide)
                        LeftSideTiles[y] = SurroundingBlocks[_leftGroundPos.x - _worldPos.x + SideSize, y + SideSize].TileData;
                    if (updateRightSide)
                        RightSideTiles[y] = SurroundingBlocks[_rightSkyPos.x - _worldPos.x + SideSize, y + SideSize].TileData;
                }
            // Rows map the same way, as world y - origin y + SideSize, across each footprint
            // column.
            if (updateLowerBound || updateUpperBound)
                for (int x = 0; x < _bounds.x; x++)
                {
                    if (updateLowerBound)
                        LowerBoundTiles[x] =
                            SurroundingBlocks[x + SideSize, _minBoundPos.y - _worldPos.y + SideSize].TileData;
                    if (updateUpperBound)
                        UpperBoundTiles[x] =
                            SurroundingBlocks[x + SideSize, _maxBoundPos.y - _worldPos.y + SideSize].TileData;
                }
            if (_isPlayer)
            {
                if (isUpdateUnderground || isUpdateSky)
                    for (int x = 0; x < _bounds.x; x++)
                    {
                        if (isUpdateUnderground)
                            UndergroundTiles[x] =
                                SurroundingBlocks[x + SideSize, _leftGroundPos.y - _worldPos.y + SideSize].TileData;
                        if (isUpdateSky)
                            AboveSkyTiles[x] =
                                SurroundingBlocks[x + SideSize, _rightSkyPos.y - _worldPos.y + SideSize].TileData;
                    }
                // The corner cells use the edges just computed; the right pair uses the max-bound
                // column rather than the right column.
                if (isUpdateAdditionalLeft)
                {
                    LeftAdditionalTiles[0] = SurroundingBlocks[newLeftSidePosX - _worldPos.x + SideSize,
                                                                newUndergroundPosY - _worldPos.y + SideSize].TileData;
                    LeftAdditionalTiles[1] = SurroundingBlocks[newLeftSidePosX - _worldPos.x + SideSize,
                                                                newSkyPosY - _worldPos.y + SideSize].TileData;
                }
                if (isUpdateAdditionalRight)
                {
                    RightAdditionalTiles[0] = SurroundingBlocks[newMaxBoundPos.x - _worldPos.x + SideSize,
                                                                newUndergroundPosY - _worldPos.y + SideSize].TileData;
                    RightAdditionalTiles[1] = SurroundingBlocks[newMaxBoundPos.x - _worldPos.x + SideSize,
                                                                newSkyPosY - _worldPos.y + SideSize].TileData;
                }
                // Runs on every player update that gets past the early return, whether or not an
                // array changed.
                CheckBurning();
            }
        }

        /// <summary>
        /// Shorthand with isPositionChanged set to false, so cobweb contact is reported only when
        /// force is set.
        /// </summary>
        public void UpdateBlocks(Vector2 worldPosition, bool force = false)
        {
            UpdateBlocks(worldPosition, false, force);
        }

        /// <summary>
        /// Main update. It takes the entity's cell, plus the rotated shift if one is set, and
        /// reports cobweb contact for players. If the cell is unchanged it only refreshes the
        /// edges; otherwise it rebuilds the whole grid and re-derives the liquid flags and hazards.
        /// </summary>
        public void UpdateBlocks(Vector2 worldPosition, bool isPositionChanged, bool forced = false)
        {
            var newWorldPos = _useBoundsShift
                ? (worldPosition + (_entity.TrRotation * _boundsShift).ToV2()).ToV2i()
                : worldPosition.ToV2i();

            // Uses the grid from the previous rebuild. Any cobweb cell whose box meets the entity
            // bounds (shrunk by 0.1 in size), or whose position lies inside them, is passed to the
            // CobwebManager.
            if (_isPlayer)
            {
                if (isPositionChanged || forced)
                {
                    int sizeX = SurroundingBlocks.GetLength(0);
                    int sizeY = SurroundingBlocks.GetLength(1);
                    Bounds bounds = _entity.Bounds; bounds.Expand(-0.1f);
                    for (int i = 0; i < sizeX; i++)
                        for (int j = 0; j < sizeY; j++)
                        {
                            var block = SurroundingBlocks[i, j];
                            if (block.TileData.TileId == ItemId.Cobweb && (bounds.Intersects(block.BoundBox) || bounds.Contains(block.Position.ToV2())))
                            {
                                _mainInstance.CobwebManager.MovementInCobweb(block.Position);
                            }
                        }
                }
            }
            // Because of _forceUpdate, contact with lava causes a rebuild on every call.
            if (_worldPos == newWorldPos && !forced && !_forceUpdate)
            {
                UpdateBounds(forced);
                return;
            }
            // Assigned before the rebuild so that IsEntityBlock and IsMovementCollider inside
            // UpdateSurroundings test against the new origin.
            _worldPos = newWorldPos;

            // Reset here because UpdateSurroundings only ever sets these to true, and any single
            // cell can turn them on.
            IsSwim = false;
            IsInCobweb = false;
            // Offsets from -SideSize to size + SideSize - 1 cover the whole grid; a width of 2
            // gives i = -1, 0, 1, 2.
            for (int i = -SideSize; i <= _bounds.x + SideSize - 1; i++)
                for (int j = -SideSize; j <= _bounds.y + SideSize - 1; j++)
                    UpdateSurroundings(worldPosition, _worldPos, new Vector2i(i, j));

            // The edges must be refreshed after the rebuild because the liquid checks below read
            // LowerBoundTiles and UpperBoundTiles.
            UpdateBounds(forced);
            // A solid tile in the bottom row ends the update here, so the liquid flags and hazards
            // keep their earlier values.
            for (int i = 0; i < LowerBoundTiles.Length; i++)
            {
                if (LowerBoundTiles[i].TileSettings(ChunkletLayer.Main).IsCollider)
                    return;
            }
            // The entity counts as under a liquid only if every top-row tile holds it at
            // SufficientLiquidDepth or more. One miss clears the flag, and the loop stops once
            // both flags are false.
            IsUnderWater = true;
            IsUnderLava = true;
            for (int i = 0; i < UpperBoundTiles.Length; i++)
            {
                if (IsUnderWater)
                    if (!UpperBoundTiles[i].ContainsWater() || UpperBoundTiles[i].Depth < SufficientLiquidDepth)
                        IsUnderWater = false;
                if (IsUnderLava)
                    if (!UpperBoundTiles[i].ContainsLava() || UpperBoundTiles[i].Depth < SufficientLiquidDepth)
                        IsUnderLava = false;
                if (!IsUnderWater && !IsUnderLava) break;
            }

            // The entity counts as in a liquid if any bottom-row tile holds it at any depth.
            // Assigning through the properties raises InLiquidStateChanged when the value changes.
            var isInLava = false; var isInWater = false;
            for (int i = 0; i < LowerBoundTiles.Length; i++)
            {
                if (!isInWater && LowerBoundTiles[i].ContainsWater()) isInWater = true;
                if (!isInLava && LowerBoundTiles[i].ContainsLava()) isInLava = true;
                if (isInWater && isInLava) break;
            }
            IsInWater = isInWater; IsInLava = isInLava;

            var isPartlyInLiquid = false;
            // UndergroundTiles has the footprint width, so index i is the tile below bottom-row
            // tile i. It is refreshed only for players.
            for (int i = 0; i < LowerBoundTiles.Length; i++)
                if (LowerBoundTiles[i].ContainsLiquid)
                    if (LowerBoundTiles[i].Depth >= SufficientLiquidDepth || UndergroundTiles[i].ContainsLiquid)
                    {
                        isPartlyInLiquid = true;
                        break;
                    }
            IsPartlyInLiquid = isPartlyInLiquid;

            CheckHazards();
        }

        /// <summary>
        /// Player only, called from UpdateBounds. A tile with a burning effect in the underground,
        /// sky, side or right corner arrays sets IsBurning. The Burning item effect is then applied
        /// once unless ObsidianSkin is active; otherwise any existing Burning effect is removed.
        /// </summary>
        private void CheckBurning()
        {
            IsBurning = false;
            for (int i = 0; i < UndergroundTiles.Length; i++)
            {
                if (UndergroundTiles[i].TileId.CausesBurningEffect())
                {
                    IsBurning = true;
                    break;
                }
                if (AboveSkyTiles[i].TileId.CausesBurningEffect())
                {
                    IsBurning = true;
                    break;
                }
            }
            if (!IsBurning)
            {
                for (int i = 0; i < LeftSideTiles.Length; i++)
                {
                    if (LeftSideTiles[i].TileId.CausesBurningEffect())
                    {
                        IsBurning = true;
                        break;
                    }
                    if (RightSideTiles[i].TileId.CausesBurningEffect())
                    {
                        IsBurning = true;
                        break;
                    }
                }
                for (int i = 0; i < RightAdditionalTiles.Length; i++)
                {
                    if (RightAdditionalTiles[i].TileId.CausesBurningEffect())
                    {
                        IsBurning = true;
                        break;
                    }
                }
            }

            // ObsidianSkin leads to the else branch, so it also removes an active Burning effect.
            if (IsBurning && !_livingCreature.EffectManager.HasEffect(BuffId.ObsidianSkin))
            {
                if (!_livingCreature.EffectManager.HasEffect(BuffId.Burning))
                {
                    _livingCreature.EffectManager.Apply(ItemSet.GetItem(ItemId.Burning));
                }
            }
            else
            {
                if (_livingCreature.EffectManager.HasEffect(BuffId.Burning))
                {
                    _livingCreature.EffectManager.Remove(BuffId.Burning);
                }
            }
        }

        /// <summary>
        /// Grid row _bounds.y is the footprint's top row, and columns SideSize and SideSize * 2 are
        /// its first two columns. With check set, either column counts; otherwise only the facing
        /// side counts, the second column for right and the first for left.
        /// </summary>
        public bool CheckRope(bool check)
        {
            if (check)
            {
                return SurroundingBlocks[SideSize, _bounds.y].TileData.TileId.IsRope() || SurroundingBlocks[SideSize * 2, _bounds.y].TileData.TileId.IsRope();
            }
            int leftOrRightIndex = (_livingCreature.LivingCreatureController.IsFacingRight ? SideSize * 2 : SideSize);
            return SurroundingBlocks[leftOrRightIndex, _bounds.y].TileData.TileId.IsRope();

        }

        /// <summary>
        /// direction.y picks the row: one above the top row when up, one below it when down,
        /// otherwise the top row. direction.x picks the column: the first two footprint columns
        /// when zero, grid column 3 (origin x + 2) when right, and grid column 0 (origin x - 1)
        /// when left.
        /// </summary>
        public bool CheckRope(Vector2 direction, bool isFacingRight)
        {
            int groundPos;
            if (direction.x == 0)
            {

                if (direction.y > 0)
                {
                    groundPos = _bounds.y + 1;
                }
                else if (direction.y < 0)
                {
                    groundPos = _bounds.y - 1;
                }
                else
                {
                    groundPos = _bounds.y;
                }
                return SurroundingBlocks[SideSize, groundPos].TileData.TileId.IsRope() || SurroundingBlocks[SideSize * 2, groundPos].TileData.TileId.IsRope();
            }
            else if (direction.x > 0)
            {
                if (direction.y > 0)
                {
                    groundPos = _bounds.y + 1;
                }
                else if (direction.y < 0)
                {
                    groundPos = _bounds.y - 1;
                }
                else
                {
                    groundPos = _bounds.y;
                }
                return SurroundingBlocks[SideSize * 3, groundPos].TileData.TileId.IsRope();
            }
            else
            {
                if (direction.y > 0)
                {
                    groundPos = _bounds.y + 1;
                }
                else if (direction.y < 0)
                {
                    groundPos = _bounds.y - 1;
                }
                else
                {
                    groundPos = _bounds.y;
                }
                return SurroundingBlocks[0, groundPos].TileData.TileId.IsRope();
            }
        }

        /// <summary>
        /// Looks one row above the footprint, in the facing-side column chosen as in CheckRope.
        /// </summary>
        public bool CheckRopeAbove()
        {
            int leftOrRightIndex = (_livingCreature.LivingCreatureController.IsFacingRight ? SideSize * 2 : SideSize);
            return SurroundingBlocks[leftOrRightIndex, _bounds.y + SideSize].TileData.TileId.IsRope();
        }

        /// <summary>
        /// Both column checks start at the origin row, one column right of the origin cell here and
        /// one column left in CheckLeftColumn.
        /// </summary>
        public float CheckRightColumn(float autojumpHeight, bool checkPlatform)
        {
            Vector2i columnCorner = new Vector2i(_worldPos.x + SideSize, _worldPos.y);
            return CheckColumn(columnCorner, autojumpHeight, checkPlatform);
        }

        public float CheckLeftColumn(float autojumpHeight, bool checkPlatform)
        {
            Vector2i columnCorner = new Vector2i(_worldPos.x - SideSize, _worldPos.y);
            return CheckColumn(columnCorner, autojumpHeight, checkPlatform);
        }

        /// <summary>
        /// Scans upward from one row below corner.y to corner.y + autojumpHeight inclusive, and
        /// returns the first row where the world can fit the entity's size in that column. With
        /// _worldPos.y = 10 and autojumpHeight 2 it tries rows 9 to 12.
        /// </summary>
        private float CheckColumn(Vector2i corner, float autojumpHeight, bool checkPlatform)
        {
            for (int i = corner.y - SideSize; i <= corner.y + autojumpHeight; i++)
            {
                if (_mainInstance.World.CanFit(new Vector2i(corner.x, i), _bounds, false, false))
                {
                    // When checkPlatform is set and the tile below the origin row in this column
                    // is a platform, the origin row y is returned instead of the fitting row.
                    if (checkPlatform)
                    {
                        Vector2i peakPos = new Vector2i(corner.x, _worldPos.y - 1);
                        if (_mainInstance.World.GetTileData(peakPos).TileId.IsPlatform())
                            return peakPos.y + 1;
                    }
                    return i;
                }
            }
            // If no row fits, it falls back to one above the chunk's stored height for that
            // column, or to a fixed value when the world returns no chunk.
            IChunk floorChunk = _mainInstance.World.GetChunk(corner);
            if (floorChunk != null)
            {
                return floorChunk.GetHeight(Helper.WorldToInChunkPos(corner).x) + 1;
            }
            return 1184f;
        }

        /// <summary>
        /// Returns true when every cell across the footprint width, from the row above the origin
        /// up to landingY + height - 1, is neither Void nor solid. With origin y 10, height 3 and
        /// landingY 12 it checks rows 11 to 14; a landingY of 8 or less leaves no rows to check and
        /// returns true.
        /// </summary>
        public bool CheckRoof(int landingY)
        {
            for (int x = _worldPos.x; x < (_worldPos.x + _bounds.x); x++)
            {
                for (int y = _worldPos.y + 1; y < (landingY + _bounds.y); y++)
                {
                    var tile = _mainInstance.World.GetTileData(new Vector2i(x, y));
                    if (tile.TileId == ItemId.Void || tile.TileSettings(ChunkletLayer.Main).IsCollider)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Stores the grid entry for one offset from the origin. It may turn on IsSwim or
        /// IsInCobweb, which then stay on for the rest of the rebuild.
        /// </summary>
        private void UpdateSurroundings(Vector2 worldPos, Vector2i worldPosI, Vector2i arrPosition)
        {
            var newGridPos = worldPosI + arrPosition;
            var tileData = _mainInstance.World.GetTileData(newGridPos);
            if (!IsSwim)
                if (tileData.ContainsLiquid)
                {
                    // Reference height above the box centre: 30% of the half-height for boxes
                    // taller than one unit, and 80% otherwise. A centre at 5 with a half-height of
                    // 1.5 gives 5.45.
                    var feetPos = (_entity != null)
                        ? _entity.Bounds.center.y + _entity.Bounds.extents.y * (_entity.Bounds.extents.y > 0.5f ? 0.3f : 0.8f)
                        : worldPos.y + _bounds.y * (_bounds.y > 1 ? 0.3f : 0.8f);
                    // The liquid surface is the cell bottom plus the tile height. A tile at y 5
                    // with Height 1 tops out at 5.5, so the example above counts as swimming.
                    var tilePosY = newGridPos.y - 0.5f + tileData.Height;
                    if (feetPos < tilePosY)
                        IsSwim = true;
                }
            if (!IsInCobweb && _isPlayer)
            {
                if (tileData.TileId == ItemId.Cobweb)
                {
                    // Only cobwebs inside the footprint count.
                    if (IsEntityBlock(newGridPos))
                        IsInCobweb = true;
                }
            }
            SurroundingBlocks[arrPosition.x + SideSize, arrPosition.y + SideSize] = new SurroundingBlock(
            newGridPos, tileData, IsMovementCollider(newGridPos, tileData), IsEntityBlock(newGridPos));
        }

        /// <summary>
        /// Inclusive footprint test: an origin of (10, 5) with size (2, 3) covers x 10 to 11 and y
        /// 5 to 7.
        /// </summary>
        public bool IsEntityBlock(Vector2i absPos)
        {
            bool isWidthIn = absPos.x >= _worldPos.x && absPos.x <= (_worldPos.x + _bounds.x - 1);
            bool isHeightIn = absPos.y >= _worldPos.y && absPos.y <= (_worldPos.y + _bounds.y - 1);
            return isWidthIn && isHeightIn;
        }

        /// <summary>
        /// Matches footprint cells on the top row only.
        /// </summary>
        private bool IsUpperBound(Vector2i absPos)
        {
            bool isWidthIn = absPos.x >= _worldPos.x && absPos.x <= (_worldPos.x + _bounds.x - 1);
            bool isHeight = absPos.y == (_worldPos.y + _bounds.y - 1);
            return isWidthIn && isHeight;
        }

        /// <summary>
        /// Matches footprint cells on the bottom row only.
        /// </summary>
        private bool IsLowerBound(Vector2i absPos)
        {
            bool isWidthIn = absPos.x >= _worldPos.x && absPos.x <= (_worldPos.x + _bounds.x - 1);
            bool isHeight = absPos.y == _worldPos.y;
            return isWidthIn && isHeight;
        }

        /// <summary>
        /// Footprint cells above the bottom row never block movement. For all other cells, a custom
        /// collider reported by the world takes precedence; without one, the tile's Main layer
        /// setting decides.
        /// </summary>
        public bool IsMovementCollider(Vector2i absPos, TileData tileData)
        {
            if (IsEntityBlock(absPos) && absPos.y != _worldPos.y)
                return false;
            bool isCustomCollider;
            bool isCollider = _mainInstance.World.IsCustomCollider(absPos, out isCustomCollider)
                ? isCustomCollider
                : tileData.TileSettings(ChunkletLayer.Main).IsCollider;
            return isCollider;
        }

        /// <summary>
        /// Applies only to living creatures. While in lava it forces rebuilds and, unless the
        /// creature has lava immunity, hits it at most once per LavaHitDuration; a hit at 3.0 s
        /// allows the next one after 3.5 s. Each hit deals 40 damage to players or 50 to others,
        /// and adds OnFire unless ObsidianSkin is active.
        /// </summary>
        private void CheckHazards()
        {
            if (_livingCreature == null)
                return;
            if (IsInLava)
            {
                _forceUpdate = true;
                if (_livingCreature != null && !_livingCreature.MovementBaseData.LavaImmunity && (_lavaHitTime + LavaHitDuration) < Time.time)
                {
                    _lavaHitTime = Time.time;
                    if (_livingCreature == null) 
                        return;
                    _livingCreature.ReceiveDamage(null, Vector2.zero, DamageType.Lava, GetLavaDamage(), 0);
                    if (!_livingCreature.EffectManager.HasEffect(BuffId.ObsidianSkin))
                    {
                        _livingCreature.EffectManager.Apply(ItemSet.GetItem(ItemId.OnFire));
                    }
                }
            }
        }

        private float GetLavaDamage()
        {
            return _isPlayer ? LavaDamageToPlayer : LavaDamageToEntity;
        }

        /// <summary>
        /// Returns the cached coordinates and every tile array to defaults. With _lastPosition at
        /// zero, the next UpdateBounds runs unless the centre is exactly zero. The liquid, swim,
        /// cobweb and burning flags, _forceUpdate and the bounds shift keep their values.
        /// </summary>
        public void Clear()
        {
            _worldPos = Vector2i.Zero;
            _leftGroundPos = Vector2i.Zero;
            _minBoundPos = Vector2i.Zero;
            _maxBoundPos = Vector2i.Zero;
            _rightSkyPos = Vector2i.Zero;
            _lastPosition = new Vector3();
            for (int y = 0; y < _bounds.y; y++)
            {
                LeftSideTiles[y] = new TileData();
                RightSideTiles[y] = new TileData();
            }
            for (int x = 0; x < _bounds.x; x++)
            {
                LowerBoundTiles[x] = new TileData();
                UpperBoundTiles[x] = new TileData();
                UndergroundTiles[x] = new TileData();
                AboveSkyTiles[x] = new TileData();
            }
            for (int i = 0; i < SideSize * 2; i++)
            {
                LeftAdditionalTiles[i] = new TileData();
                RightAdditionalTiles[i] = new TileData();
            }
            for (int i = -SideSize; i <= _bounds.x + SideSize - 1; i++)
                for (int j = -SideSize; j <= _bounds.y + SideSize - 1; j++)
                    SurroundingBlocks[i + SideSize, j + SideSize] = new SurroundingBlock();

        }
    }
}
