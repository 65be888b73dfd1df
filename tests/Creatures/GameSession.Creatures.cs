/*
 * Session helpers that change creatures and terrain directly through Main.Instance. They list,
 * remove and place non-player entities, carve a step into the ground, count new spawns, reload a
 * world at a set time and hold an attack on a target. Most of them end by stepping frames, so the
 * engine has applied the change before the caller checks it.
 */
using System.Collections.Generic;
using System.Linq;
using Terraria.Enums;
using UnityEngine;
using Utilities;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Serialization;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;

namespace Terraria.Tests
{
    public sealed partial class GameSession
    {
        /// <summary>
        /// Rebuilt on every read from all chunks' entities minus players, so a list held earlier is
        /// a snapshot that later spawns and removals do not change.
        /// </summary>
        public static List<ILivingCreature> Creatures =>
            Main.Instance.World.Chunks.SelectMany(c => c.Entities).Where(e => !(e is IPlayer)).ToList();

        public void RemoveCreatures()
        {
            // Disposal runs over a freshly built list, not over a chunk's own entity collection.
            foreach (LivingCreature creature in Creatures)
            {
                creature.Dispose();
            }

            Step();
        }

        public LivingCreature SpawnBeside(EntityId entityId, int dx)
        {
            var creature = (LivingCreature) Main.Instance.PoolManager.GetEntity(entityId);
            Vector2i position = Player.CurrentPosWorld + new Vector2i(dx, 0);
            // The spawn point rises one tile at a time until the creature's bounds fit, so a point
            // inside terrain is lifted above it.
            while (!Main.Instance.World.CanFit(position, creature.BoundsSizeInt))
            {
                position += Vector2i.Up;
            }

            Main.Instance.SpawnManager.SpawnEntity(creature, position);
            Step();
            return creature;
        }

        public void MakeStepDown(int dx, int width)
        {
            Vector2i feet = Player.CurrentPosWorld;
            // Columns run from one left of the feet to dx+width right, and rows from 3 below to 5
            // above. Rows below feet.y-1 are dirt, and row feet.y-1 is dirt only left of
            // feet.x+dx. With dx 7 and width 8, x spans feet.x-1 to feet.x+14 and drops one tile
            // from feet.x+7.
            for (int x = feet.x - 1; x < feet.x + dx + width; x++)
            {
                for (int y = feet.y - 3; y <= feet.y + 5; y++)
                {
                    bool solid = y < feet.y - 1 || y == feet.y - 1 && x < feet.x + dx;
                    Main.Instance.World.UpdateBlock(new Vector2i(x, y), solid ? TileSet.Dirt : TileSet.Air, ChunkletLayer.Main, true, false, true);
                }
            }

            Step();
        }

        public List<EntityId> SpawnedWithin(int frames)
        {
            // Only creatures missing from this snapshot count. The result is recomputed each
            // frame, and the one returned is the first with three or more entries.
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
            // Only the time of the saved world changes before it is written back, so reentering
            // loads the same world at that time.
            WorldData data = SavedWorld();
            data.Time = time;
            WorldSerializer.Serialize(data, Main.Instance);
            ReenterWorld();
        }

        public void HoldAttack(ILivingCreature target, System.Func<bool> done, int frameLimit = 3000)
        {
            PlayerController controller = Player.PlayerController;
            ETCJoystick joystick = Player.PlayerHud.MovementJoystick;
            // The click starts the attack. Each frame then holds at the target's centre and steers
            // toward it, leaving the joystick at rest within two units horizontally.
            controller.OnClicked(target.Bounds.center);
            try
            {
                StepUntil(() =>
                {
                    float dx = target.Bounds.center.x - Player.Bounds.center.x;
                    // A target 5 units left gives an axis of -1; one 1.5 units away gives 0.
                    joystick.axisX.axisValue = Mathf.Abs(dx) > 2f ? Mathf.Sign(dx) : 0f;
                    controller.OnHold(target.Bounds.center, Time.deltaTime);
                    return done();
                }, $"{target.EntityId} attacked until done", frameLimit);
            }
            finally
            {
                // Runs even when the frame limit fails the test, so the joystick and the held
                // attack do not carry into later tests of a shared world.
                joystick.axisX.axisValue = 0f;
                controller.OnRelease(target.Bounds.center);
            }
        }
    }
}
