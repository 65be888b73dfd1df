/*
 * Mutable struct of public fields with no logic: a CollisionType, correction and
 * corrected-position vectors each with a platform counterpart, a maximum height, a
 * SurroundingBlock, a Vector2i position and two direction bytes.
 */
using UnityEngine;
using Utilities;
using WELDAZO.Terraria.Entities.Movement;

namespace Terraria.Structs
{
    public struct BoundsCorrection
    {
        public CollisionType Collided;
        public Vector2 Correction;
        public Vector2 CorrectionPlatform;
        public Vector2 CorrectedPosition;
        public Vector2 CorrectedPositionPlatform;
        public float CollisionMaximumHeight;
        public SurroundingBlock MaximumHeightCollider;
        public Vector2i CollisionPosition;
        public byte CollisionDirection;
        public byte CollisionDirectionPlatform;
    }
}
