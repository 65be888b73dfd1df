/*
 * Spawning contract: an entity is placed at a world position either by id or as an existing
 * Entity, with serialize defaulting to false, or it is restored into a chunk from saved creature
 * data. Spawn checks take a player and an entity, and TryGetSpawnPosition returns its position
 * through an out parameter; DisableTickSpawn is a settable switch.
 */
using Terraria.Structs;
using WELDAZO.Terraria.Entities;
using Terraria.Enums;
using Utilities;

namespace WELDAZO.Terraria.WorldDatas.Spawn
{
    public interface ISpawnManager
    {
        void             SpawnEntity(EntityId          entityId, Vector2i worldPos, bool serialize = false);
        void             SpawnEntity(Entity entity,   Vector2i         worldPos, bool serialize = false);
        void             Init(IPlayer player);
        void             SpawnFromSave(IChunk chunk, global::Terraria.Entities.LivingCreatureData data);
        void CheckBossSpawnConditions(IPlayer player, EntityId entityId);
        bool TryGetSpawnPosition(IPlayer player, IEntity entity, out Vector2i worldPos);
        bool CheckSpawnConditions    (IPlayer player, IEntity entity,   Vector2i worldPos);
        void RaiseTutorialFinished();
        bool DisableTickSpawn { get; set; }
    }
}
