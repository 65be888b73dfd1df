/*
 * Extends IEntity into a creature that fights and carries items. It exposes backpack, armor,
 * accessory and effect components, a stats controller, and attack and behaviour settings. Combat
 * runs through Attack, CollissionAttack and ReceiveDamage, which takes the attacker, a hit
 * direction, a DamageType, the amount and an optional force that defaults to 0. Spawn places the
 * creature at a world cell with a serialize flag, and Teleport takes an optional completion
 * callback.
 */
using System;
using Terraria.Enums;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Effects;
using WELDAZO.Terraria.Entities.Equipment;
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Entities.Settings;
using WELDAZO.Terraria.Items;
using Terraria.Entities;
using Terraria.Entities.Equipment;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Entities
{
    public interface ILivingCreature : IEntity
    {
        Item ItemInHand { get; }
        float SpawnCost { get; }
        IBackpack Backpack { get; }
        IArmor Armor { get; }
        IAccessory Accessory { get; }
        IEffectManager EffectManager { get; }
        LivingCreatureController LivingCreatureController { get; }
        LivingCreatureData LivingCreatureData { get; }
        ILivingCreatureStatsController StatsController { get; }
        BehaviourSettings Behaviour { get; }
        AttackSettings AttackSettings { get; }
        bool Serialize { get; }
        void Attack(ILivingCreature target);
        void CollissionAttack(ILivingCreature target);
        void ReceiveDamage(ILivingCreature attacker, Vector2 hitDirection, DamageType damageType, float damage, float force = 0f);
        void Spawn(Vector2i worldPos, bool serialize);
        void Teleport(Vector2i worldPos, Action onComplete = null);
    }
}
