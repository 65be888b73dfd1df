/*
 * A melee walking boss that chases with the slime chase action, registers itself as a boss when
 * spawned and may spawn forest slimes when hit.
 */
using WELDAZO.Terraria.Client;
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Strategies;
using UnityEngine;
using Utilities;
using Enums = Terraria.Enums;

namespace WELDAZO.Terraria.Entities
{
    public class MegaSlime : HostileMeleeWalkingBoss
    {
        public override MiniMapPointType MiniMapPointType => MiniMapPointType.MegaSlime;

        public override void ReceiveDamage(ILivingCreature attacker, Vector2 hitDirection, Enums.DamageType damageType, float damage, float force)
        {
            base.ReceiveDamage(attacker, hitDirection, damageType, damage, force);

            // Rolled on every ReceiveDamage call, even when the base ignored the hit; only a roll
            // above 70 spawns a SlimeForest at the boss's current position.
            var spawnChance = RandomManager.Next(0, 100);

            if (spawnChance > 70)
                MainInstance.SpawnManager.SpawnEntity(Enums.EntityId.SlimeForest, CurrentPosWorld);
        }

        protected override ICreatureActionStrategy GetStrategy()
        {
            return new HostileWalkingStrategy<ChaseSlimeAction>(MainInstance, this, Settings);
        }

        public override void Spawn(Vector2i worldPos, bool serialize)
        {
            base.Spawn(worldPos, serialize);

            MainInstance.World.WorldData.AddBoss(Settings.EntityId);
        }
    }
}
