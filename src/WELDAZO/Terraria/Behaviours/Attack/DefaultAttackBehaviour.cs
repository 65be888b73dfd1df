/*
 * Melee attack: turns the entity toward the target and deals damage with knockback only when the
 * target is within effective range.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Helpers;

namespace WELDAZO.Terraria.Behaviours.Attack
{
    public class DefaultAttackBehaviour : AttackBehaviour
    {
        public override void Attack(ILivingCreature target)
        {
            // The cooldown starts even if the target turns out to be out of range.
            base.Attack(target);

            Entity.LivingCreatureController.SetFaceDirection(target.Bounds.center.x - Entity.Bounds.center.x);
            if (Helper.Distance(Entity, target) <= Entity.AttackSettings.EffectiveAttackRange)
            {
                // The hit direction is the vector from the entity's centre to the target's centre.
                target.ReceiveDamage(Entity, target.Bounds.center - Entity.Bounds.center, DamageType.Mob, Entity.AttackSettings.Damage,
                    Entity.AttackSettings.Knockback);
            }
        }
    }
}
