/*
 * Base for hostile attack logic: holds the main instance and the attacking entity set by Init,
 * enforces a cooldown, and checks line of sight within attack range. Init must run before any
 * other member is used.
 */
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.Behaviours.Attack
{
    public abstract class AttackBehaviour
    {
        protected IMainInstance MainInstance;
        protected HostileEntity Entity;

        private long _nextAttackTime;

        public void Init(IMainInstance mainInstance, HostileEntity entity)
        {
            MainInstance = mainInstance;
            Entity = entity;
        }

        public virtual void Attack(ILivingCreature target)
        {
            // Starts the cooldown: at time 100 with cooldown 30, the next attack is allowed from
            // 130. Overrides call this first.
            _nextAttackTime = MainInstance.UnityEvents.Time + Entity.AttackSettings.AttackCooldown;
        }

        public bool CanAttack()
        {
            return MainInstance.UnityEvents.Time >= _nextAttackTime;
        }

        public bool CanSeeTarget(ILivingCreature target)
        {
            // Both points are converted with ToV2i before the world's line-of-sight check.
            return MainInstance.World.CanSeeTarget(Entity.LivingCreatureController.AttackPoint.ToV2i(), target.Bounds.center.ToV2i(),
                Entity.AttackSettings.EffectiveAttackRange);
        }
    }
}
