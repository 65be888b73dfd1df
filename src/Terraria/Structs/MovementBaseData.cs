/*
 * Per-entity movement settings: ability flags plus speeds, heights and distances. As a struct it
 * is copied on assignment, so a change to a copy leaves the source unchanged.
 */
namespace Terraria.Structs
{
    public struct MovementBaseData
    {
        public bool  IsAbleToMove;
        public bool  IsFlying;
        public bool IsSwimming;
        public bool  CanAutoJump;
        public bool  CanJumpFromLiquid;
        public float CollisionDistance;
        public float JumpHeight;
        public float HorizontalFlySpeed;
        public float VerticalFlySpeed;
        public float WalkSpeed;
        public float SinkingWaterSpeed;
        public float SinkingLavaSpeed;
        public float SafeFallingDistance;
        public float KnockbackResistance;
        public bool LavaImmunity;
        public bool IgnoreCollision;
        public bool CanMoveOnRope;
    }
}
