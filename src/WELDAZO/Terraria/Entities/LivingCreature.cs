/*
 * Base creature with health, gear slots, effects and a current action, all built from its entity
 * settings. Create fills the stats data and movement data from the settings, and Spawn or
 * SpawnFromSave then places the creature, hooks effect and damage events and enables its
 * LivingCreatureController. Each tick advances the effect manager and the stats controller after
 * the base entity. Damage is cut by defence and passed to the stats controller. When that
 * controller reports death, the creature drops loot, leaves its chunk, disposes itself and is put
 * back into the pool, and Dispose undoes the hooks that Spawn made.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using Terraria.Entities;
using Terraria.Entities.Equipment;
using Terraria.Enums;
using Terraria.Structs;
using WELDAZO.Terraria.Client;
using WELDAZO.Terraria.Client.Analytics;
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Effects;
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Equipment;
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Entities.Settings;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using Enums = Terraria.Enums;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Entities
{
    public class LivingCreature : Entity, ILivingCreature
    {
        /// <summary>
        /// Normalized direction of the last hit, reused when the death animation is started.
        /// </summary>
        protected Vector2 HitDirection;
        private CreatureAction _activeAction;

        public override EntityBehavior Behavior => Settings.Behaviour.Behavior;
        public override EntityId EntityId => Settings.EntityId;
        public BehaviourSettings Behaviour => Settings.Behaviour;
        public AttackSettings AttackSettings => Settings.Attack;
        public Loot.LootData Loot => Settings.Loot;
        public bool Serialize { get; protected set; }
        public float SpawnCost { get; protected set; }
        public Item ItemInHand { get; protected set; }
        public IBackpack Backpack { get; protected set; }
        public IArmor Armor { get; protected set; }
        public IAccessory Accessory { get; protected set; }
        public IEffectManager EffectManager { get; protected set; }
        public LivingCreatureController LivingCreatureController { get; protected set; }

        public virtual LivingCreatureData LivingCreatureData { get; private set; }
        public virtual ILivingCreatureStatsController StatsController { get; protected set; }

        /// <summary>
        /// Changing the action exits the old one, hands it back through CreatureAction.Release (the
        /// counterpart of CreatureAction.Get) and then enters the new one; assigning null just ends
        /// the current action.
        /// </summary>
        public CreatureAction ActiveAction
        {
            get => _activeAction;
            set
            {
                // Assigning the current action again is ignored, so a live action is not exited
                // and released while still in use.
                if (_activeAction == value)
                    return;

                if (_activeAction!=null)
                {
                    _activeAction.Exit();
                    CreatureAction.Release(_activeAction);
                }

                _activeAction = value;

                if (_activeAction != null)
                {
                    _activeAction.Enter();
                }
            }
        }

        public override void Create(ServiceLocator.IMainInstance mainInstance, Enums.EntityId entityId)
        {
            base.Create(mainInstance, entityId);

            // A Weapon of 0 leaves ItemInHand unset.
            if (Settings.Attack.Weapon != 0)
                ItemInHand = ItemSet.GetItem(Settings.Attack.Weapon);


            EffectManager = new EffectManager(this, mainInstance);

            SpawnCost = Settings.SpawnCost;

            // The data starts from the settings' MaxHealth and defence; Spawn overwrites health,
            // max health and defence again, while SpawnFromSave replaces the whole object with
            // saved data.
            LivingCreatureData = new LivingCreatureData(Settings.EntityId, Settings.Health.MaxHealth, Settings.Health.MaxHealth)
            {
                Defense = Settings.Health.Defence
            };

            // Only created when none exists, so a subclass can assign its own stats controller
            // before calling base.Create.
            if (StatsController == null)
            {
                StatsController = new LivingCreatureStatsController(this);
            }
        }

        protected override void CreateController(IMainInstance mainInstance)
        {
            base.CreateController(mainInstance);

            // Copies each movement setting into MovementBaseData; ReceiveDamage reads LavaImmunity
            // from here rather than from Settings.
            MovementBaseData = new MovementBaseData()
            {
                IsAbleToMove = Settings.Movement.IsAbleToMove,
                IsFlying = Settings.Movement.IsFlying,
                IsSwimming = Settings.Movement.IsSwimming,
                CanAutoJump = Settings.Movement.CanAutoJump,
                CanJumpFromLiquid = Settings.Movement.CanJumpFromLiquid,
                CollisionDistance = Settings.Movement.CollisionDistance,
                JumpHeight = Settings.Movement.JumpHeight,
                HorizontalFlySpeed = Settings.Movement.HorizontalFlySpeed,
                VerticalFlySpeed = Settings.Movement.VerticalFlySpeed,
                WalkSpeed = Settings.Movement.WalkSpeed,
                SinkingWaterSpeed = Settings.Movement.SinkingWaterSpeed,
                SinkingLavaSpeed = Settings.Movement.SinkingLavaSpeed,
                SafeFallingDistance = Settings.Movement.SafeFallingDistance,
                KnockbackResistance = Settings.Movement.KnockbackResistance,
                LavaImmunity = Settings.Movement.LavaImmunity,
                IgnoreCollision = Settings.Movement.IgnoreCollision,
                CanMoveOnRope = Settings.Movement.CanMoveOnRope
            };
        }

        protected void HandleEffectActivation(Consumable effect)
        {
            LivingCreatureController.HandleEffectActivation(effect);
        }

        private void HandleEffectDeactivation(Consumable effect)
        {
            LivingCreatureController.HandleEffectDeactivation(effect);
        }

        public override void UpdateStaticLight(Vector4 blockLight)
        {
            LivingCreatureController.UpdateStaticLight(blockLight);
        }

        /// <summary>
        /// Fresh spawn: the position comes from worldPos, and health, max health and defence are
        /// reset from the settings, so earlier health values are discarded.
        /// </summary>
        public virtual void Spawn(Vector2i worldPos, bool serialize)
        {
            Serialize = serialize;

            LivingCreatureData.Position = worldPos.ToV2();
            LivingCreatureData.Health = Settings.Health.MaxHealth;
            LivingCreatureData.MaxHealth = Settings.Health.MaxHealth;
            LivingCreatureData.Defense = Settings.Health.Defence;

            // The position is applied before Spawn(), and the controller is enabled only after
            // Spawn() has hooked the events.
            TrPosition = LivingCreatureData.Position;

            Spawn();

            LivingCreatureController.Enable();

            AnalyticsManager.Instance.SendEntitySpawned(EntityId);
        }

        /// <summary>
        /// Restores a saved creature: the saved data, including health and position, is kept, but
        /// defence is always re-read from the settings, and the creature is marked for
        /// serialization however it was first spawned.
        /// </summary>
        public virtual void SpawnFromSave(LivingCreatureData data)
        {
            LivingCreatureData = data;
            LivingCreatureData.Defense = Settings.Health.Defence;

            TrPosition = LivingCreatureData.Position;
            Spawn();

            Serialize = true;

            LivingCreatureController.Enable();

            AnalyticsManager.Instance.SendEntitySpawned(EntityId);
        }

        /// <summary>
        /// Each call adds the effect and damage handlers once more, so every Spawn needs a matching
        /// Dispose, which removes them.
        /// </summary>
        protected override void Spawn()
        {
            EffectManager.EffectActivated += HandleEffectActivation;
            EffectManager.EffectDeactivated += HandleEffectDeactivation;

            StatsController.DamageReceived += OnDamageReceived;

            base.Spawn();
        }

        public override void OnTicked(long tick)
        {
            base.OnTicked(tick);

            EffectManager.OnTick(tick);
            StatsController.Tick(tick);
        }

        /// <summary>
        /// The base creature never attacks and never sees a target, and Attack only logs an error;
        /// derived creatures supply these by overriding.
        /// </summary>
        public virtual bool CanAttack()
        {
            return false;
        }

        public virtual bool CanSeeTarget(ILivingCreature target)
        {
            return false;
        }

        public virtual void Attack(ILivingCreature target)
        {
            Debug.LogError("Attack not implemented");
        }

        public virtual void CollissionAttack(ILivingCreature target)
        {
        }

        public virtual void ReceiveDamage(ILivingCreature attacker, Vector2 hitDirection, Enums.DamageType damageType, float damage, float force)
        {
            // Half the defence is subtracted and the result is floored at 1: damage 10 with
            // defence 6 gives 7, while damage 3 with defence 10 gives -2 and becomes 1.
            damage -= (LivingCreatureData.Defense * 0.5f);

            if (damage < 1)
                damage = 1;

            // Lava immunity is checked after the reduction, and an immune creature gets no damage,
            // visuals or analytics at all.
            if (MovementBaseData.LavaImmunity && damageType == Enums.DamageType.Lava)
            {
                return;
            }

            var dPos = Bounds.center;

            HitDirection = hitDirection.normalized;

            // Visuals and kill bookkeeping happen only when the stats controller reports the
            // damage as applied; the death cleanup runs separately in OnDamageReceived, which
            // listens to DamageReceived.
            if (StatsController.ReceiveDamage(damage, attacker, damageType))
            {
                LivingCreatureController.VisualizeHit(attacker, hitDirection, force, damage, dPos, Color.white, damageType);

                if (!StatsController.IsAlive)
                {
                    // Only a player killer updates the kill counts, for both the player and the
                    // world, and triggers the boss spawn check.
                    if (attacker is IPlayer player)
                    {
                        player.PlayerStatsController.AddKilledEntity(EntityId);
                        MainInstance.World.WorldData.AddKilledEntity(EntityId);

                        MainInstance.SpawnManager.CheckBossSpawnConditions(player, EntityId);
                    }

                    // Analytics gets EntityId.None as the killer when there is no attacker, and
                    // ItemId.Void as the weapon unless the killer is a player holding an item.
                    var killerWeapon = ItemId.Void;

                    if (attacker is IPlayer killer && killer.ItemInHand != null)
                        killerWeapon = killer.ItemInHand.ItemId;

                    AnalyticsManager.Instance.SendEntityDied(EntityId, attacker?.EntityId ?? Enums.EntityId.None, damageType, killerWeapon);
                }
            }
        }

        protected virtual void OnDamageReceived(ILivingCreature attacker, Enums.DamageType damageType, bool died)
        {
            if (!died)
                return;

            Serialize = false;

            MainInstance.SoundController.PlaySound(SoundType.EntityDeath, CurrentPosWorld.ToV2());

            Drop();

            // Setting the action to null exits and releases it before the creature leaves its
            // chunk and is disposed.
            ActiveAction = null;

            RemoveFromChunk();

            LivingCreatureController.Death(HitDirection.normalized);

            // Dispose unhooks the events, disables the controller and puts the creature into the
            // pool; the effect manager and minimap steps below still run after it.
            Dispose();

            EffectManager.Dispose();

            if (MiniMapPointType != MiniMapPointType.None)
            {
                MainInstance.World.UpdatePoint(MiniMapPointType, CurrentPosWorld, false);
            }
        }

        /// <summary>
        /// Rolls the loot table through Helper.GetLoot into a fresh list and drops each non-null
        /// item at the current world position; a null LootItems means no drop.
        /// </summary>
        protected void Drop()
        {
            if (Loot.LootItems == null)
                return;

            List<Item> loot = new();

            Helper.GetLoot(Loot, ref loot);

            foreach (var item in loot)
            {
                if (item != null)
                    MainInstance.DropManager.Drop(item, CurrentPosWorld.ToV2());
            }
        }

        /// <summary>
        /// The base bookkeeping runs first, and the chunk lists the creature only when
        /// OccupiedChunk is set; RemoveFromChunk mirrors this.
        /// </summary>
        public override void AddToChunk()
        {
            base.AddToChunk();

            if (OccupiedChunk != null)
            {
                OccupiedChunk.AddEntity(this);
            }
        }

        public override void RemoveFromChunk()
        {
            base.RemoveFromChunk();

            if (OccupiedChunk != null)
            {
                OccupiedChunk.RemoveEntity(this);
            }
        }

        /// <summary>
        /// Moves only when the target chunk exists: the spawn spot is cleared for this creature,
        /// the transform and current position are updated, and then onComplete runs. Otherwise
        /// nothing happens and onComplete is never called.
        /// </summary>
        public virtual void Teleport(Vector2i worldPos, Action onComplete = null)
        {
            var chunk = MainInstance.World.GetChunk(worldPos);

            if (chunk != null)
            {
                MainInstance.World.ClearSpawnPosition(this, worldPos);

                TrPosition = worldPos.ToV2();
                ForceUpdateCurrentPosition();

                onComplete?.Invoke();
            }
        }

        /// <summary>
        /// Reverses Spawn: ends the action, unhooks the damage and effect handlers, disables and
        /// disposes the controller and puts the creature into the pool.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            ActiveAction = null;

            StatsController.DamageReceived -= OnDamageReceived;

            EffectManager.EffectActivated -= HandleEffectActivation;
            EffectManager.EffectDeactivated -= HandleEffectDeactivation;

            LivingCreatureController.Disable();
            LivingCreatureController.Dispose();

            MainInstance.PoolManager.Put(this);
        }

        public override void OnPutToPool()
        {
            base.OnPutToPool();
            EffectManager.Dispose();
        }

        /// <summary>
        /// Editor context-menu tool: assigns the ammo item for each listed ranged entity id, leaves
        /// the ammo of other ids as it is, and writes the settings as JSON to a file named after
        /// the entity id.
        /// </summary>
        [ContextMenu("WriteSettings")]
        public void WriteSettings()
        {
            var setting = Settings;

            switch (setting.EntityId)
            {
                case EntityId.DeamonMale:
                case EntityId.DeamonFamale: setting.Attack.Ammo = ItemId.FireBallDemon; break;
                case EntityId.FireImp: setting.Attack.Ammo = ItemId.FireBallImp; break;
                case EntityId.FlyingInsect_1:
                case EntityId.FlyingInsect_2: setting.Attack.Ammo = ItemId.Prickle; break;
                case EntityId.ImpRange: setting.Attack.Ammo = ItemId.FireBallImp; break;
                case EntityId.MegaSkeleton: setting.Attack.Ammo = ItemId.SkeletonArrow; break;
                case EntityId.SkeletonArcher: setting.Attack.Ammo = ItemId.WoodenArrow; break;
                case EntityId.SpawnRange: setting.Attack.Ammo = ItemId.Poison_Arrow; break;
                case EntityId.SpickedSlimeDesert: setting.Attack.Ammo = ItemId.SpickeDesert; break;
                case EntityId.SpickedSlimeJungle: setting.Attack.Ammo = ItemId.SpickeJungle; break;
                case EntityId.SpickedSlimeSnow: setting.Attack.Ammo = ItemId.SpikeIce; break;
                case EntityId.WizardOfCold: setting.Attack.Ammo = ItemId.Cold; break;
                case EntityId.WizardOfFire: setting.Attack.Ammo = ItemId.Fire; break;
                case EntityId.WizardOfPoison: setting.Attack.Ammo = ItemId.Poison; break;
                case EntityId.Wyvern: setting.Attack.Ammo = ItemId.WyvernBomb; break;
            }

            var json = JsonConvert.SerializeObject(setting);

            File.WriteAllText($"D:/Settings/{setting.EntityId}.json", json);
        }
    }
}
