/*
 * Hostile entity that uses HostileFlyingStrategy instead of HostileEntity's walking melee
 * strategy. All other behaviour is inherited.
 */
using WELDAZO.Terraria.Client;
using Terraria.Enums;
using WELDAZO.Terraria.Entities.Strategies;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using Utilities;
using Terraria.Entities;
using WELDAZO.Terraria.Entities.Components;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Items;

namespace WELDAZO.Terraria.Entities
{
    public class HostileFlyingEntity : HostileEntity
    {
        protected override ICreatureActionStrategy GetStrategy()
        {
            return new HostileFlyingStrategy(MainInstance, this, Settings);
        }
    }
}
