/*
 * Contract for light computation: a reset, a full static-light pass or a point update.
 * LightUpdated passes a chunk and an int.
 */
using System;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.WorldDatas;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Light
{
    public interface ILightProcessor
    {
        void ResetLight();
        void UpdateStaticLightAndMesh(LightContext context, Vector2i point);
        void UpdateStaticLight();
        event Action<IChunk, int> LightUpdated;
    }
}
