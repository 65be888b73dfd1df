using System.Collections.Generic;
using System.Linq;
using NUnit.Framework;
using Terraria.Enums;
using UnityEngine;
using Utilities;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Serialization;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.WorldDatas;

namespace Terraria.Tests
{
    public sealed partial class GameSession
    {
        public static List<ILivingCreature> Creatures =>
            Main.Instance.World.Chunks.SelectMany(c => c.Entities).Where(e => !(e is IPlayer)).ToList();

        public LivingCreature SpawnBeside(EntityId entityId, int dx)
        {
            var creature = (LivingCreature) Main.Instance.PoolManager.GetEntity(entityId);
            Vector2i position = Player.CurrentPosWorld + new Vector2i(dx, 0);
            while (!Main.Instance.World.CanFit(position, creature.BoundsSizeInt))
            {
                position += Vector2i.Up;
            }

            Main.Instance.SpawnManager.SpawnEntity(creature, position);
            Step();
            return creature;
        }

        public List<EntityId> SpawnedWithin(int frames)
        {
            List<ILivingCreature> before = Creatures;
            var spawned = new List<EntityId>();
            StepUntil(() =>
            {
                spawned = Creatures.Where(c => !before.Contains(c)).Select(c => c.EntityId).ToList();
                return spawned.Count >= 3;
            }, "three creatures spawned", frames);
            return spawned;
        }

        public void ReenterAt(long time)
        {
            int worldId = Main.Instance.World.WorldData.WorldId;
            ExitToMenu();
            WorldData data = WorldSerializer.Deserialize(worldId, Main.Instance);
            data.Time = time;
            WorldSerializer.Serialize(data, Main.Instance);
            ReenterWorld();
        }

        public void HoldAttack(ILivingCreature target, System.Func<bool> done, int frameLimit = 1200)
        {
            PlayerController controller = Player.PlayerController;
            controller.OnClicked(target.Bounds.center);
            StepUntil(() =>
            {
                controller.OnHold(target.Bounds.center, Time.deltaTime);
                return done();
            }, $"{target.EntityId} attacked until done", frameLimit);
            controller.OnRelease(target.Bounds.center);
        }
    }
}
