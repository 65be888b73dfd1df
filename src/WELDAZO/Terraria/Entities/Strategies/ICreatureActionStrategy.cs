/*
 * Per-tick creature decision contract: ApplyStrategy takes the tick count, and TargetChanged
 * passes a creature and a flag.
 */
using System;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.WorldDatas;
using UnityEngine;

namespace WELDAZO.Terraria.Entities.Strategies
{
    public interface ICreatureActionStrategy
    {
        event Action<ILivingCreature, bool> TargetChanged;
        ILivingCreature Target { get; }
        void ApplyStrategy(long tick);
    }
}
