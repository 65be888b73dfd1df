/*
 * Groups an entity's configuration, keyed by EntityId with a spawn cost, into size, health,
 * movement, behaviour, attack and loot sections. The sections are plain data classes with public
 * fields that other code reads.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Loot;

namespace WELDAZO.Terraria.Entities.Settings
{
    public class EntitySettings
    {
        public EntityId EntityId;
        public float SpawnCost;
        public SizeSettings Size;
        public HealthSettings Health;
        public MovementSettings Movement;
        public BehaviourSettings Behaviour;
        public AttackSettings Attack;
        /// <summary>
        /// Loot defaults to a LootData built on an empty item array, so it is non-null even when no
        /// loot is configured.
        /// </summary>
        public LootData Loot = new LootData(new LootItem[0]);
    }

    public class SizeSettings
    {
        public float X;
        public float Y;
    }

    public class HealthSettings
    {
        public float MaxHealth;
        public float Defence;
    }

    public class MovementSettings
    {
        public bool IsAbleToMove;
        public bool IsFlying;
        public bool IsSwimming;
        public bool CanAutoJump;
        public bool CanJumpFromLiquid;
        public bool LavaImmunity;
        public bool IgnoreCollision;
        public bool CanMoveOnRope;
        public float CollisionDistance;
        public float JumpHeight;
        public float HorizontalFlySpeed;
        public float VerticalFlySpeed;
        public float WalkSpeed;
        public float WalkAnimationSpeed;
        public float SinkingWaterSpeed;
        public float SinkingLavaSpeed;
        public float SafeFallingDistance;
        public float KnockbackResistance;
    }
}
