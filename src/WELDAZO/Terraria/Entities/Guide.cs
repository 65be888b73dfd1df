/*
 * Peaceful walking creature that roams with RoamCreatureAction and shows on the mini-map as the
 * Guide point. Its ReceiveDamage override is empty, so incoming damage has no effect.
 */
using WELDAZO.Terraria.Client;
using WELDAZO.Terraria.Entities.Actions;
using Terraria.Enums;
using UnityEngine;

namespace WELDAZO.Terraria.Entities
{
    public class Guide : PeacefulWalkingEntity<RoamCreatureAction>
    {
        public override MiniMapPointType MiniMapPointType
        {
            get { return MiniMapPointType.Guide; }
        }

        public Guide()
        {
        }

        public override void ReceiveDamage(ILivingCreature attacker, Vector2 hitDirection, DamageType damageType, float damage,
            float force)
        {
        }
    }
}
