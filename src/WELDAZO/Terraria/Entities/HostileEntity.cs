/*
 * Adds attacking to a peaceful entity. Create builds a collision attack component, initialises the
 * attack behaviour and looks up ammo from the settings. An action strategy is picked on spawn and
 * whenever idleness changes. Each tick runs that strategy and then the active action, and each
 * update checks contact attacks, both only while the entity is alive. Attack, CanAttack and
 * CanSeeTarget are handed to the attack behaviour.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Behaviours.Attack;
using WELDAZO.Terraria.Client;
using WELDAZO.Terraria.Entities.Strategies;
using Terraria.Entities;
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Components;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Entities
{
    public class HostileEntity : PeacefulEntity
    {
        /// <summary>
        /// The default behaviour must be initialised in Create before Attack, CanAttack or
        /// CanSeeTarget use it.
        /// </summary>
        protected AttackBehaviour AttackBehaviour = new DefaultAttackBehaviour();
        protected long LastAttackTime;

        protected ICreatureActionStrategy ActionStrategy;

        public event System.Action EntityAttacked = () => { };

        public CollisionAttackComponent CollisionAttackComponent { get; private set; }
        public Item Ammo { get; private set; }

        public override void Create(IMainInstance mainInstance, EntityId entityId)
        {
            base.Create(mainInstance, entityId);
            CollisionAttackComponent = new CollisionAttackComponent(mainInstance, this);
            AttackBehaviour.Init(mainInstance, this);
            // Air means no ammo, so Ammo stays null for creatures whose settings name none.
            if (Settings.Attack.Ammo != ItemId.Air) { Ammo = ItemSet.GetItem(Settings.Attack.Ammo); }
        }

        public override void MakeIdle(bool idle)
        {
            base.MakeIdle(idle);
            // Leaving idle builds a fresh strategy from GetStrategy rather than restoring the
            // previous one.
            ActionStrategy = idle ? new IdleStrategy(MainInstance, this, Settings) : GetStrategy();
        }

        protected override void Spawn()
        {
            base.Spawn();
            ActionStrategy = GetStrategy();
        }

        public override void Dispose()
        {
            CollisionAttackComponent.Disable();
            base.Dispose();
        }

        public override void OnGetFromPool()
        {
            base.OnGetFromPool();
            // The null check covers an entity that has not been through Create yet; this
            // re-enables what Dispose disabled.
            CollisionAttackComponent?.Enable();
        }

        public override void OnTicked(long tick)
        {
            base.OnTicked(tick);
            if (!StatsController.IsAlive) { return; }
            // ActionStrategy must have been set by Spawn or MakeIdle before the first tick, or
            // this call fails.
            ActionStrategy.ApplyStrategy(tick);
            ActiveAction?.Tick();
        }

        public override void OnUpdated()
        {
            base.OnUpdated();
            if (!StatsController.IsAlive) { return; }
            CollisionAttackComponent?.CheckCollisionAndAttack();
        }

        public override void Attack(ILivingCreature target) { AttackBehaviour.Attack(target); }

        public override void CollissionAttack(ILivingCreature target)
        {
            base.CollissionAttack(target);
            // The push direction runs from this entity's centre to the target's centre.
            target.ReceiveDamage(this, target.Bounds.center - Bounds.center, DamageType.Mob, AttackSettings.Damage, AttackSettings.Knockback);
            EntityAttacked();
        }

        public override bool CanAttack() => AttackBehaviour.CanAttack();

        public override bool CanSeeTarget(ILivingCreature target) => AttackBehaviour.CanSeeTarget(target);

        /// <summary>
        /// Subclasses override this to choose another strategy.
        /// </summary>
        protected virtual ICreatureActionStrategy GetStrategy() { return new HostileWalkingStrategy<ChaseMeleeCreatureAction>(MainInstance, this, Settings); }
    }
}
