/*
 * Declares BlockUnderData, which pairs a bool flag with a position, and IEntity, the base contract
 * that ILivingCreature extends. Create binds an entity to the IMainInstance service hub and an
 * EntityId. The entity then exposes its position and rotation, the chunk it occupies, its
 * coordinates in chunk, world and chunklet terms, its bounds and its light values. Three events
 * each pass the entity plus two coordinates of one of those three kinds.
 */
using System;
using Terraria.Enums;
using WELDAZO.Terraria.Entities.Settings;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.WorldDatas;
using Terraria.Structs;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Entities
{
    public struct BlockUnderData
    {
        public bool IsOk;
        public Vector3 Position;
    }

    public interface IEntity
    {
        EntityId EntityId { get; }
        EntityBehavior Behavior { get; }
        EntitySettings Settings { get; }
        Vector2 TrPosition { get; set; }
        Quaternion TrRotation { get; set; }
        IChunk OccupiedChunk { get; }
        Vector1i CurrentPosChunk { get; }
        Vector2i CurrentPosWorld { get; }
        Vector2i CurrentPosChunklet { get; }
        Bounds Bounds { get; }
        Vector2i BoundsSizeInt { get; }
        MovementBaseData MovementBaseData { get; }
        float LightIntensity { get; }
        float LightRadius { get; }
        bool Disposed { get; }


        void Create(IMainInstance mainInstance, EntityId entityId);
        void ForceUpdateCurrentPosition();
        event Action<IEntity, Vector1i, Vector1i> ChunkPositionChanhged;
        event Action<IEntity, Vector2i, Vector2i> WorldPositionChanhged;
        event Action<IEntity, Vector2i, Vector2i> ChunkletPositionChanhged;
    }
}
