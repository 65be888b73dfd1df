/*
 * Builds a collision box around an entity's target position and asks a BoundsChecker how far that
 * box must be pushed out of the nearby blocks held by a SurroundingController. GetBoundsCorrection
 * stores the movement data, rebuilds the box from the target position and rotation, then picks a
 * checker query by check type. Most results get a corrected position, which is the target position
 * plus the correction. ShiftBoundBox only takes effect at the next GetBoundsCorrection, and
 * GetContactBlocks reuses the box built by the last such call.
 */
using WELDAZO.Terraria.Entities.Movement;
using UnityEngine;
using Terraria.Enums;
using System.Collections.Generic;
using Terraria.Structs;
using Utilities;
using WELDAZO.Terraria.Helpers;

namespace Terraria.Entities.Movement
{
    public class BoundsController
    {
        private readonly SurroundingController _surroundings;
        private readonly BoundsChecker _boundsChecker;
        
        /// <summary>
        /// Added to every dimension of the base box size when the box is rebuilt, and also handed
        /// to the BoundsChecker.
        /// </summary>
        public readonly float CollisionDistance;

        private BaseBoundsData _baseBoundsData;
        private Bounds _baseBoundBox;
        /// <summary>
        /// Starts equal to the base bounds and is replaced on every GetBoundsCorrection call.
        /// </summary>
        private Bounds _currentBoundBox;
        
        /// <summary>
        /// Once set, the shift stays in effect for every later box update; nothing in this class
        /// clears it.
        /// </summary>
        private bool _centerShifted;
        private Vector2 _shift;

        public BoundsController(SurroundingController surroundings, float collisionDistance, Bounds baseBounds)
        {
            _currentBoundBox = _baseBoundBox = baseBounds;
            CollisionDistance = collisionDistance;
            _boundsChecker = new BoundsChecker(collisionDistance);
            _surroundings = surroundings;
        }

        /// <summary>
        /// The shift is rotated by the caller's rotation in UpdateBoundBox and then replaces the
        /// extents as the offset from the target position to the box center.
        /// </summary>
        public void ShiftBoundBox(Vector2 shift)
        {
            _shift = shift;
            _centerShifted = true;
        }

        public BoundsCorrection GetBoundsCorrection(BaseBoundsData baseBoundsData, AABBCheckType checkType, bool checkWater, Quaternion rot, bool checkPlatform = false)
        {
            _baseBoundsData = baseBoundsData;
            UpdateBoundBox(rot);         
            // Water and platform restrictions are rebuilt on each call, so nothing carries over
            // between checks.
            return CalculateCorrection(checkType,new BoundsRestrictions()
            {
                IsCheckWater = checkWater,
                IsCheckPlatform = checkPlatform
            });
        }

        /// <summary>
        /// Uses the box from the most recent GetBoundsCorrection call, or the unmodified base
        /// bounds if there was none.
        /// </summary>
        public List<SurroundingBlock> GetContactBlocks()
        {
            return _boundsChecker.GetContactBlocks(_currentBoundBox, _surroundings.SurroundingBlocks);
        }
        
        private BoundsCorrection CalculateCorrection(AABBCheckType checkType, BoundsRestrictions restrictions)
        {
            switch (checkType)
            {
                case AABBCheckType.TopOnly:
                    return GetUpperCorrection(restrictions);
                case AABBCheckType.BottomOnly:
                    return GetBottomCorrection(false, restrictions);
                case AABBCheckType.BottomOnlyGroundState:
                    return GetBottomCorrection(true, restrictions);
                case AABBCheckType.SidesOnly:
                    return ClampCorrection(GetSidesCorrection(false, restrictions));
                case AABBCheckType.SidesOnlySneaking:
                    return ClampCorrection(GetSidesCorrection(true, restrictions));
                case AABBCheckType.FastCheckAllSides:
                    return GetFastCheckCorrection();
                case AABBCheckType.AllSides:
                    return ClampCorrection(GetCorrection(restrictions));
                // Unknown check types report no collision and leave the entity at its target
                // position.
                default: 
                    return new BoundsCorrection
                    {
                        Collided = CollisionType.False,
                        Correction = Vector2.zero, 
                        CorrectedPosition = _baseBoundsData.TargetPosition,
                        CorrectedPositionPlatform = _baseBoundsData.TargetPosition
                    };
            }
        }
        
        /// <summary>
        /// The corrected position is set before the collision test, so results without a collision
        /// also carry one. On a collision, each axis is clamped so the corrected position stays
        /// between the target and the starting position.
        /// </summary>
        private BoundsCorrection ClampCorrection(BoundsCorrection correction)
        {
            correction.CorrectedPosition = _baseBoundsData.TargetPosition + correction.Correction;
            if (!correction.Collided.IsCollided())
                return correction;
            
            for (int i = 0; i < 2; i++)
            {
                correction.Correction[i] = ClampCorrectionValue(correction.Correction[i], _baseBoundsData.Position[i], _baseBoundsData.TargetPosition[i]);
            }

            correction.CorrectedPosition = _baseBoundsData.TargetPosition + correction.Correction;

            return correction;
        }

        /// <summary>
        /// The allowed range runs from zero to start minus end. For example, with start 5 and end 3
        /// the range is 0 to 2, so a correction of 3 becomes 2 and the result lands back at 5. When
        /// start equals end, the range is 0 to 0 and that axis gets no correction.
        /// </summary>
        private float ClampCorrectionValue(float value, float start, float end)
        {
            var max = start - end;
            return Mathf.Clamp(value, max < 0 ? max : 0, max >= 0 ? max : 0);
        }

        private void UpdateBoundBox(Quaternion rot)
        {
            // Growing the size keeps the center fixed, so the box widens equally on both sides.
            // The rotation moves only the shift, never the size.
            var boundSize = _baseBoundBox.size + Vector3.one * CollisionDistance;
            Vector2 boundPosition;
            if (_centerShifted)
            {
                boundPosition = _baseBoundsData.TargetPosition + (rot * _shift).ToV2();
            }
            else
            {
                // With base size (1,2), CollisionDistance 0.1 and target (4,6), the center is
                // (4.5,7) and the size is (1.1,2.1), so the target acts as the lower-left corner.
                boundPosition = _baseBoundsData.TargetPosition + _baseBoundBox.extents.ToV2();
            }
            _currentBoundBox = new Bounds(boundPosition, boundSize);
        }
        
        private BoundsCorrection GetUpperCorrection(BoundsRestrictions restrictions)
        {
            var correction =_boundsChecker.GetUpperCorrection(_currentBoundBox, _surroundings.SurroundingBlocks, restrictions);
            
            correction.CorrectedPosition = _baseBoundsData.TargetPosition + correction.Correction;
            
            return correction;
        }
        
        private BoundsCorrection GetBottomCorrection(bool groundState, BoundsRestrictions restrictions)
        {
            // Ground state passes 1.9 to the checker instead of 0.1. Only bottom checks also fill
            // the platform-corrected position.
            var correction = groundState
                ? _boundsChecker.GetBottomCorrection(_currentBoundBox, _surroundings.SurroundingBlocks, restrictions, 1.9f)
                : _boundsChecker.GetBottomCorrection(_currentBoundBox, _surroundings.SurroundingBlocks, restrictions, 0.1f);
            
            correction.CorrectedPosition = _baseBoundsData.TargetPosition + correction.Correction;
            correction.CorrectedPositionPlatform = _baseBoundsData.TargetPosition + correction.CorrectionPlatform;
            
            return correction;
        }
        
        private BoundsCorrection GetSidesCorrection(bool isSneak, BoundsRestrictions restrictions)
        {
            // With no horizontal movement, no side check runs. ClampCorrection then overwrites
            // CorrectedPosition with the target, while CorrectedPositionPlatform keeps the
            // starting position.
            if (_baseBoundsData.TargetPosition.x == _baseBoundsData.Position.x)
            {
                return new BoundsCorrection
                {
                    Collided = CollisionType.False,
                    Correction = Vector2.zero,
                    CorrectedPosition = _baseBoundsData.Position,
                    CorrectedPositionPlatform = _baseBoundsData.Position,
                    CollisionMaximumHeight = 0
                };
            }

            var side = _baseBoundsData.TargetPosition.x > _baseBoundsData.Position.x
                ? BoundsCheckerSide.Right
                : BoundsCheckerSide.Left;
            return _boundsChecker.GetSidesCollision(side, _currentBoundBox, _surroundings.SurroundingBlocks, restrictions, 2);
        }
        
        private BoundsCorrection GetCorrection(BoundsRestrictions restrictions)
        {
            // Equal x values fall to Left. The first argument is true only when the target lies
            // above the start.
            var side = _baseBoundsData.TargetPosition.x > _baseBoundsData.Position.x
                ? BoundsCheckerSide.Right
                : BoundsCheckerSide.Left;
            
            return _boundsChecker.GetAllCollisions((_baseBoundsData.Position.y < _baseBoundsData.TargetPosition.y),
                side, _currentBoundBox, _surroundings.SurroundingBlocks, false, restrictions);
        }
        
        private BoundsCorrection GetSidesTopCorrection(BoundsRestrictions restrictions)
        {
            return _boundsChecker.GetAllCollisionWithoutBottom(_currentBoundBox, _surroundings.SurroundingBlocks, restrictions);
        }
        
        /// <summary>
        /// Ignores the water and platform restrictions and passes the checker's result back without
        /// setting a corrected position here.
        /// </summary>
        private BoundsCorrection GetFastCheckCorrection()
        {
            return _boundsChecker.GetFastCheck(_currentBoundBox, _surroundings.SurroundingBlocks);
        }
    }
}
