/*
 * Tests an origin box against a grid of surrounding tiles by placing a thin probe box along one
 * side of the origin at a time. Most queries fold every hit into one BoundsCorrection. Each public
 * query first calls ResetSession, which stores the origin and starts a fresh result. Then, for
 * each requested side, SetCheckerBoundBox sets _side and builds the probe from the origin, and the
 * scan records collision type, per-side direction bits, the axis correction and the highest
 * collider. _origin, _side, _checkerBoundBox and _sessionResult are shared by all calls, so the
 * probe must be built after the reset, and the sides checked in one query add to the same result.
 */
using System.Collections.Generic;
using Terraria.Enums;
using Terraria.Structs;
using WELDAZO.Terraria.Effects;
using WELDAZO.Terraria.Helpers;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Entities.Movement
{
    public class BoundsChecker
    {
        /// <summary>
        /// Probe thickness along the checked axis; 0.0001 is added so a distance of 0 still gives a
        /// probe with nonzero thickness.
        /// </summary>
        private readonly float _collisionDistance;
        private Bounds _checkerBoundBox;
        private BoundsCheckerSide _side;
        private Bounds _origin;

        private int _sidesIndex;
        private BoundsCheckerSide[] _oneSide = new BoundsCheckerSide[1]; 
        private readonly BoundsCheckerSide[] _allSides;
        private readonly BoundsCheckerSide[] _sidesOnly;
        private readonly BoundsCheckerSide[] _allSidesNoBottom;

        /// <summary>
        /// Result accumulated across all sides of the current query and returned by most public
        /// methods.
        /// </summary>
        private BoundsCorrection _sessionResult;

        private const float Margin = 2;
        private const float _checkerThickness = 4;

        public BoundsChecker(float collisionDistance)
        {
            _allSides = new[]
            {
                BoundsCheckerSide.Left,
                BoundsCheckerSide.Right,
                BoundsCheckerSide.Up,
                BoundsCheckerSide.Down
            };
            _sidesOnly = new[]
            {
                BoundsCheckerSide.Left,
                BoundsCheckerSide.Right
            };
            _allSidesNoBottom = new[]
            {
                BoundsCheckerSide.Up,
                BoundsCheckerSide.Left,
                BoundsCheckerSide.Right
            };
            _collisionDistance = collisionDistance + 0.0001f;
            _checkerBoundBox = new Bounds(Vector3.zero, Vector3.zero);
        }

        /// <summary>
        /// Tests the whole origin, not the side probes, against a flat list and stops at the first
        /// intersecting movement collider; other tiles are skipped.
        /// </summary>
        public bool IsThereAnyCollisions(Bounds origin, List<SurroundingBlock> targets)
        {
            ResetSession(origin);

            for (int i = 0; i < targets.Count; i++)
            {
                if (targets[i].IsMovementCollider)
                {
                    if (_origin.Intersects(targets[i].BoundBox))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public BoundsCorrection GetUpperCorrection(Bounds origin, SurroundingBlock[,] targets,
            BoundsRestrictions restrictions)
        {
            _sessionResult.CollisionDirection = 0;
            _sessionResult.CollisionDirectionPlatform = 0;
            // Builds an Up probe only, with the highest collider tracked.
            SetChecker(BoundsCheckerSide.Up, origin);
            UpdateSessionForArrayOfTargets(targets, restrictions, true);
            return _sessionResult;
        }

        public BoundsCorrection GetBottomCorrection(Bounds origin, SurroundingBlock[,] targets,
            BoundsRestrictions restrictions, float margin = 0.1f)
        {
            _sessionResult.CollisionDirection = 0;
            _sessionResult.CollisionDirectionPlatform = 0;
            ResetSession(origin);
            // Scans a single Down probe, with the highest solid collider tracked.
            SetCheckerBoundBox(BoundsCheckerSide.Down, margin);
            UpdateSessionForArrayOfTargets(targets, restrictions, true);
            return _sessionResult;
        }

        public BoundsCorrection GetAllCollisions(bool isTop, BoundsCheckerSide side, Bounds origin,
            SurroundingBlock[,] targets, bool isFastCheck, BoundsRestrictions restrictions)
        {
            _oneSide[0] = side;
            ResetSession(origin);
            // Checks Up or Down first, depending on isTop, then the given side, all into one
            // result; for example, isTop false with Left probes Down and then Left.
            UpdateSessionForArrayOfTargets(targets, isTop ? BoundsCheckerSide.Up : BoundsCheckerSide.Down, _oneSide,
                restrictions);
            return _sessionResult;
        }


        public BoundsCorrection GetSidesCollision(BoundsCheckerSide side, Bounds origin, SurroundingBlock[,] targets,
            BoundsRestrictions restrictions, float margin = Margin)
        {
            ResetSession(origin);
            _oneSide[0] = side;
            // Passing the same array as both the sides and the height sides means height is
            // tracked for this side.
            UpdateSessionForArrayOfTargets(targets, _oneSide, _oneSide, margin, restrictions);
            return _sessionResult;
        }

        public BoundsCorrection GetAllCollisionWithoutBottom(Bounds origin, SurroundingBlock[,] targets,
            BoundsRestrictions restrictions)
        {
            ResetSession(origin);
            // Probes Up, Left, then Right; the Down bit is never set by this query.
            UpdateSessionForArrayOfTargets(targets, _allSidesNoBottom, restrictions);
            return _sessionResult;
        }

        public BoundsCorrection GetFastCheck(Bounds origin, SurroundingBlock[,] targets)
        {
            // Bounds is a struct, so shrinking it to 90% on each axis around its center changes
            // only this local copy, and the shrunk box is what gets tested.
            origin.size = origin.size * 0.9f;
            ResetSession(origin);

            for (int i = 0; i < targets.GetLength(0); i++)
            {
                for (int j = 0; j < targets.GetLength(1); j++)
                {
                    // Returns at the first movement collider in row-major order, so
                    // CollisionMaximumHeight is that tile's center y, not the highest overlap; the
                    // result is a new object, not _sessionResult.
                    if (targets[i, j].IsMovementCollider && _origin.Intersects(targets[i, j].BoundBox))
                    {
                        DrawHelper.DrawBox(origin, Color.white, 1);
                        return new BoundsCorrection()
                        {
                            Collided = CollisionType.True,
                            Correction = Vector3.zero,
                            CorrectedPosition = origin.center,
                            CorrectedPositionPlatform = origin.center,
                            CollisionMaximumHeight = targets[i, j].BoundBox.center.y,
                            MaximumHeightCollider = targets[i, j],
                        };
                    }
                }
            }

            return new BoundsCorrection()
            {
                Collided = CollisionType.False,
                Correction = Vector3.zero,
                CorrectedPosition = origin.center,
                CorrectedPositionPlatform = origin.center,
                CollisionMaximumHeight = 0,
            };
        }

        public List<SurroundingBlock> GetContactBlocks(Bounds origin, SurroundingBlock[,] targets)
        {
            ResetSession(origin);
            return GetContacts(targets);
        }

        private void SetChecker(BoundsCheckerSide side, Bounds origin)
        {
            ResetSession(origin);
            SetCheckerBoundBox(side);
        }
        
        
        
        /// <summary>
        /// Must run before any probe is built, because the probe's center and size are taken from
        /// _origin; Correction starts at zero and CollisionMaximumHeight at 0.
        /// </summary>
        private void ResetSession(Bounds origin)
        {
            _origin = origin;
            DrawHelper.DrawBox(_origin, Color.yellow, 0);
            _sessionResult = new BoundsCorrection()
            {
                Collided = CollisionType.False,
                Correction = Vector3.zero,
                CollisionMaximumHeight = 0,
            };
        }

        private void UpdateSessionForArrayOfTargets(SurroundingBlock[,] targets, BoundsCheckerSide startSide,
            BoundsCheckerSide[] sides, BoundsRestrictions restrictions)
        {
            _sessionResult.CollisionDirection = 0;
            _sessionResult.CollisionDirectionPlatform = 0;
            // Runs sides.Length + 1 passes: pass 0 probes startSide and pass i probes sides[i -
            // 1]; there is no reset in between, so every pass adds to the same result.
            for (int i = 0; i < sides.Length + 1; i++)
            {
                if (i == 0)
                {
                    SetCheckerBoundBox(startSide);
                    UpdateSessionForArrayOfTargets(targets, restrictions, true);
                    continue;
                }

                SetCheckerBoundBox(sides[i - 1]);
                UpdateSessionForArrayOfTargets(targets, restrictions, true);
            }
        }

        private void UpdateSessionForArrayOfTargets(SurroundingBlock[,] targets, BoundsCheckerSide[] sides,
            BoundsRestrictions restrictions)
        {
            _sessionResult.CollisionDirection = 0;
            _sessionResult.CollisionDirectionPlatform = 0;
            for (int i = 0; i < sides.Length; i++)
            {
                SetCheckerBoundBox(sides[i]);
                UpdateSessionForArrayOfTargets(targets, restrictions, true);
            }
        }

        private void UpdateSessionForArrayOfTargets(SurroundingBlock[,] targets, BoundsCheckerSide[] sides,
            BoundsCheckerSide[] maxHeightSides, float margin, BoundsRestrictions restrictions)
        {
            _sessionResult.CollisionDirection = 0;
            _sessionResult.CollisionDirectionPlatform = 0;
            for (int i = 0; i < sides.Length; i++)
            {
                SetCheckerBoundBox(sides[i], margin);
                // Height is tracked only for sides that are also listed in maxHeightSides.
                UpdateSessionForArrayOfTargets(targets, restrictions, IsContainSide(sides[i], maxHeightSides));
            }
        }

        private bool IsContainSide(BoundsCheckerSide side, BoundsCheckerSide[] sides)
        {
            bool isContained = false;
            for (int i = 0; i < sides.Length; i++)
            {
                if (sides[i] == side)
                {
                    isContained = true;
                    break;
                }
            }

            return isContained;
        }

        private void UpdateSessionForArrayOfTargets(SurroundingBlock[,] targets, BoundsRestrictions restrictions,
            bool updHeight)
        {
            // The probe corners are read once, since the probe does not change during the scan.
            var minPos = _checkerBoundBox.min;
            var maxPos = _checkerBoundBox.max;
            for (int i = 0; i < targets.GetLength(0); i++)
            {
                for (int j = 0; j < targets.GetLength(1); j++)
                {
                    // Full tiles are treated as 1 x 1 boxes (extents 0.5) centered on their bound
                    // box; other brick styles use their own bound box extents.
                    var extents = targets[i, j].TileData.BrickStyle != global::Terraria.Tiles.BrickStyle.Full
                        ? targets[i, j].BoundBox.extents
                        : new Vector3(0.5f, 0.5f);
                    if (!CheckCollisionWithTile((Vector2)minPos, (Vector2)maxPos, (Vector2)extents, (Vector2)targets[i, j].BoundBox.center))
                        continue;

                    // Three independent tests follow for each overlapping tile: solid collider,
                    // platform and water. A later match overwrites Collided, so a tile that passes
                    // both the solid and the platform test ends as Platform, and the last match of
                    // the whole query decides the final type.
                    if (targets[i, j].IsMovementCollider)
                    {
                        _sessionResult.CollisionPosition = targets[i, j].Position;
                        _sessionResult.Collided = CollisionType.True;
                        // Bits are set per probe side: Right 0, Up 1, Left 2, Down 3; a query over
                        // several sides can set several bits.
                        switch (_side)
                        {
                            case BoundsCheckerSide.Down:
                                Helper.SetBit(ref _sessionResult.CollisionDirection, 3, true);
                                break;
                            case BoundsCheckerSide.Left:
                                Helper.SetBit(ref _sessionResult.CollisionDirection, 2, true);
                                break;
                            case BoundsCheckerSide.Up:
                                Helper.SetBit(ref _sessionResult.CollisionDirection, 1, true);
                                break;
                            case BoundsCheckerSide.Right:
                                Helper.SetBit(ref _sessionResult.CollisionDirection, 0, true);
                                break;
                        }
                        UpdateSessionCorrection(targets[i, j], targets[i, j].BoundBox, updHeight, false);
                    }

                    // Platform hits are recorded only when the restrictions ask for platforms, and
                    // they go to their own direction bits and CorrectionPlatform.
                    if (
                        EnumHelper.IsPlatform(targets[i, j].TileData.TileId) &&
                        restrictions.IsCheckPlatform
                    )
                    {

                        _sessionResult.CollisionPosition = targets[i, j].Position;
                        _sessionResult.Collided = CollisionType.Platform;
                        switch (_side)
                        {
                            case BoundsCheckerSide.Down:
                                Helper.SetBit(ref _sessionResult.CollisionDirectionPlatform, 3, true);
                                break;
                            case BoundsCheckerSide.Left:
                                Helper.SetBit(ref _sessionResult.CollisionDirectionPlatform, 2, true);
                                break;
                            case BoundsCheckerSide.Up:
                                Helper.SetBit(ref _sessionResult.CollisionDirectionPlatform, 1, true);
                                break;
                            case BoundsCheckerSide.Right:
                                Helper.SetBit(ref _sessionResult.CollisionDirectionPlatform, 0, true);
                                break;
                        }
                        UpdateSessionCorrection(targets[i, j], targets[i, j].BoundBox, updHeight, true);
                    }
                    // With IsCheckWater set, an overlapping tile without water counts as a solid
                    // collision; unlike the other two tests, this one leaves CollisionPosition
                    // unchanged.
                    if(!targets[i,j].TileData.ContainsWater() && restrictions.IsCheckWater) {
                        _sessionResult.Collided = CollisionType.True;
                        switch (_side) {
                            case BoundsCheckerSide.Down:
                            Helper.SetBit(ref _sessionResult.CollisionDirection, 3, true);
                            break;
                            case BoundsCheckerSide.Left:
                            Helper.SetBit(ref _sessionResult.CollisionDirection, 2, true);
                            break;
                            case BoundsCheckerSide.Up:
                            Helper.SetBit(ref _sessionResult.CollisionDirection, 1, true);
                            break;
                            case BoundsCheckerSide.Right:
                            Helper.SetBit(ref _sessionResult.CollisionDirection, 0, true);
                            break;
                        }
                        UpdateSessionCorrection(targets[i, j], targets[i, j].BoundBox, updHeight, false);
                    }
                }
            }
        }

        private bool CheckCollisionWithTile(Vector2 minPos, Vector2 maxPos, Vector2 extents, Vector2 tilePos) {
            // x uses strict comparisons and y inclusive ones, so exact top or bottom contact
            // counts while exact side contact does not; for example, a probe with max y 1.0
            // collides with a tile centered at y 1.5 with extent 0.5.
            return minPos.x < tilePos.x + extents.x && 
                maxPos.x > tilePos.x - extents.x && 
                minPos.y <= tilePos.y + extents.y && 
                maxPos.y >= tilePos.y - extents.y;
        }

        private List<SurroundingBlock> GetContacts(SurroundingBlock[,] targets)
        {
            var result = new List<SurroundingBlock>();
            for (int i = 0; i < _allSides.Length; i++)
            {
                SetCheckerBoundBox(_allSides[i]);
                for (int j = 0; j < targets.GetLength(0); j++)
                {
                    for (int k = 0; k < targets.GetLength(1); k++)
                    {
                        // Every tile touching any of the four probes is added, collider or not; a
                        // tile touching two probes, such as one at a corner, appears twice.
                        if (_checkerBoundBox.Intersects(targets[j, k].BoundBox))
                        {
                            result.Add(targets[j, k]);
                        }
                    }
                }
            }

            return result;
        }

        private void SetCheckerBoundBox(BoundsCheckerSide side, float margin = Margin)
        {
            // _side is set first because GetCurrentSideValues reads it.
            _side = side;
            int index = 0;
            int dir = 0;
            GetCurrentSideValues(out index, out dir);
            SetCurrentCheckerCenter(index, dir);
            SetCurrentCheckerSize(index, margin);
            DrawHelper.DrawBox(_checkerBoundBox, GetCurrentSideColor(), 0);
        }

        private void SetCurrentCheckerSize(int index, float margin)
        {
            var size = Vector3.zero;
            // Along the probe's axis the size is the collision distance; across it, the origin
            // size is shrunk by twice the distance on y and once on x. For example, an origin of 2
            // x 3 with distance 0.2001 gives a Right probe 0.2001 wide and 2.5998 tall, and a Down
            // probe 1.7999 wide and 0.2001 tall.
            for (int i = 0; i < 3; i++)
            {
                if (i == 1)
                    size[i] = i == index ? _collisionDistance : _origin.size[i] - 2 * _collisionDistance;
                else
                    size[i] = i == index ? _collisionDistance : _origin.size[i] - _collisionDistance;
            }

            _checkerBoundBox.size = size;
        }

        private void SetCurrentCheckerCenter(int index, int dir)
        {
            var center = Vector3.zero;

            // The probe center sits 0.05 inside the origin edge on the checked axis. For example,
            // an origin with center x 0 and extents x 1 puts a Right probe at x 0.95, so with
            // thickness 0.2001 it spans about 0.85 to 1.05 and straddles the edge.
            center[index] = dir * (_origin.extents[index]-0.05f);
            _checkerBoundBox.center = _origin.center + center;
        }

        private Color GetCurrentSideColor()
        {
            // Color passed to DrawHelper.DrawBox for the current probe; dividing by 2 halves every
            // channel, alpha included.
            switch (_side)
            {
                case BoundsCheckerSide.Up:
                    return Color.green;
                case BoundsCheckerSide.Down:
                    return Color.green / 2;
                case BoundsCheckerSide.Right:
                    return Color.red;
                case BoundsCheckerSide.Left:
                    return Color.red / 2;
                default:
                    return Color.white;
            }
        }

        private void GetCurrentSideValues(out int index, out int dir)
        {
            // Maps the side to an axis (0 = x, 1 = y) and a sign (+1 for right or up, -1 for left
            // or down).
            switch (_side)
            {
                case BoundsCheckerSide.Right:
                    index = 0;
                    dir = 1;
                    return;
                case BoundsCheckerSide.Left:
                    index = 0;
                    dir = -1;
                    return;
                case BoundsCheckerSide.Up:
                    index = 1;
                    dir = 1;
                    return;
                case BoundsCheckerSide.Down:
                    index = 1;
                    dir = -1;
                    return;

                default:
                    index = -1000;
                    dir = -1000;
                    return;
            }
        }

        private void UpdateSessionCorrection(SurroundingBlock block, Bounds target, bool updHeight, bool checkPlatform)
        {
            int index = 0;
            int dir = 0;
            GetCurrentSideValues(out index, out dir);
            CalculateCorrection(block, target, index, dir, updHeight, checkPlatform);
        }

        private void CalculateCorrection(SurroundingBlock block, Bounds target, int index, int dir, bool updHeight, bool checkPlatform)
        {
            if (checkPlatform)
            {
                // Shift along the axis that puts the origin's face against the tile's near face.
                // For example, Right with origin center 0, extents 1, and a tile at center 1.3
                // with extent 0.5 gives 1.3 - 0.5 - 1 - 0 = -0.2, moving the origin 0.2 left.
                float correction = target.center[index] - target.extents[index] * dir - _origin.extents[index] * dir -
                                   _origin.center[index];
                // In side-direction terms (correction * dir), a negative value replaces the stored
                // one when it is lower and a positive value replaces it when it is higher; zero
                // never replaces it.
                if (correction * dir < 0 && correction * dir < _sessionResult.CorrectionPlatform[index] * dir ||
                    correction * dir > 0 && correction * dir > _sessionResult.CorrectionPlatform[index] * dir)
                {
                    // Platform corrections of 0.5 or more are reduced by one, so 0.7 is stored as
                    // -0.3.
                    if (correction >= 0.5f)
                        correction -= 1;
                    _sessionResult.CorrectionPlatform[index] = correction;
                }

                DrawHelper.DrawBox(_checkerBoundBox, Color.blue, 0);
                DrawHelper.DrawBox(block.BoundBox, Color.cyan, 1);
            }
            else
            {
                float correction = target.center[index] - target.extents[index] * dir - _origin.extents[index] * dir -
                                   _origin.center[index];
                // Same replacement rule as for platforms, applied to the solid Correction.
                if (correction * dir < 0 && correction * dir < _sessionResult.Correction[index] * dir ||
                    correction * dir > 0 && correction * dir > _sessionResult.Correction[index] * dir)
                {
                    _sessionResult.Correction[index] =  correction;
                }

                // Height is tracked only for solid hits with updHeight set; since it starts at 0,
                // a tile centered at or below y 0 is never recorded.
                if (target.center.y > _sessionResult.CollisionMaximumHeight && updHeight)
                {
                    _sessionResult.CollisionMaximumHeight = target.center.y;
                    _sessionResult.MaximumHeightCollider = block;
                }

                DrawHelper.DrawBox(_checkerBoundBox, Color.blue, 0);
                DrawHelper.DrawBox(block.BoundBox, Color.cyan, 1);
            }
        }
    }
}
