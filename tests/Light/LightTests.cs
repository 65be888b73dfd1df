/*
 * Lighting tests in a loaded world, run in a fixed order. A torch placed in a dug cavity must
 * spread block light with set falloff values. A shaft dug to open sky must let sky light reach a
 * tile that was dark. The native and managed light calculators must produce equal light for one
 * chunk. LightProcessor.IsCpp selects the calculator; the last test switches it, and the fixture
 * teardown sets it back to true.
 */
using System;
using System.Linq;
using NUnit.Framework;
using Terraria.Enums;
using UnityEngine;
using Utilities;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Light;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;

namespace Terraria.Tests.Light
{
    public class LightTests : WorldFixture
    {
        /// <summary>
        /// Restores native lighting even when NativeLightEqualsManagedLight fails before its own
        /// reset.
        /// </summary>
        [OneTimeTearDown]
        public void UseNativeLight()
        {
            LightProcessor.IsCpp = true;
        }

        [Test, Order(1)]
        public void TorchPlacedUndergroundLightsTilesAround()
        {
            // Three tiles left and six down from the player; the left neighbour is asserted dark
            // before anything changes.
            Vector2i spot = Player.CurrentPosWorld + new Vector2i(-3, -6);
            Assert.AreEqual(0, Light(spot + Vector2i.Left).BlockLight);
            Dig(spot);
            Session.Hold(ItemId.Torch);

            Assert.IsTrue(Player.PlayerController.Build(spot, MoveDirection.Right));

            // Waits until the torch tile itself reaches 127, then checks the neighbours: 127-4-8 =
            // 115 to the left, 127-2-8 = 117 below, and 127-36 = 91 three tiles to the right.
            Session.StepUntil(() => Light(spot).BlockLight == 127, "the torch lit");
            Assert.AreEqual(127 - 4 - 8, Light(spot + Vector2i.Left).BlockLight);
            Assert.AreEqual(127 - 2 - 8, Light(spot + Vector2i.Down).BlockLight);
            Assert.AreEqual(127 - 3 * 12, Light(spot + new Vector2i(3, 0)).BlockLight);
        }

        [Test, Order(2)]
        public void DiggingToOpenSkyLetsSkyLightIn()
        {
            int x = Player.CurrentPosWorld.x + 3;
            // Scans the column down from two tiles above the player to the first collider, then
            // further down to the first tile with no sky light.
            int top = Player.CurrentPosWorld.y + 2;
            while (!Tile(new Vector2i(x, top)).TileSettings(ChunkletLayer.Main).IsCollider)
                top--;
            Vector2i dark = new Vector2i(x, top);
            while (Light(dark).SkyLight > 0)
                dark += Vector2i.Down;

            // Digs downward from that surface tile while the shaft stays within 8 units of the
            // player's centre; the tile found dark must then gain sky light.
            for (Vector2i shaft = new Vector2i(x, top); Vector2.Distance(Player.Bounds.center, shaft.ToV2()) < 8f; shaft += Vector2i.Down)
                Dig(shaft);

            Session.StepUntil(() => Light(dark).SkyLight > 0, "sky light down the shaft");
        }

        [Test, Order(3)]
        public unsafe void NativeLightEqualsManagedLight()
        {
            var poolChunk = (Chunk) Main.Instance.World.GetChunk(Player.CurrentPosWorld);
            Session.ExitToMenu();
            // The chunk object from before the exit must have lost its native copy once the world
            // is left.
            Assert.IsTrue(poolChunk.NChunk == null, "the pool dropped the chunk with its native copy");
            // Managed lighting is selected before re-entering, so the chunk is loaded and lit by
            // the managed path.
            LightProcessor.IsCpp = false;
            Session.ReenterWorld();
            var chunk = (Chunk) Main.Instance.World.GetChunk(Player.CurrentPosWorld);
            Assert.IsNotNull(chunk.LeftNeighbor);
            Assert.IsNotNull(chunk.RightNeighbor);
            // x offset 33 from the chunk origin. The torch is placed through UpdateBlock, then the
            // workers are awaited so the change is in place before the managed pass.
            Vector2i inRightNeighbor = new Vector2i(chunk.WorldPos.x + 33, Player.CurrentPosWorld.y - 5);
            Main.Instance.World.UpdateBlock(inRightNeighbor, new TileData(ItemId.Torch), ChunkletLayer.Main, true, false, true);
            GameSession.WaitForWorkers();
            chunk.CalculateSkyLight();
            // ToArray copies the managed result, because the array is then cleared so the native
            // pass cannot match by leaving old values in place.
            LightData[] managed = chunk.LightsArray.ToArray();
            Array.Clear(chunk.LightsArray, 0, chunk.LightsArray.Length);
            LightProcessor.IsCpp = true;
            chunk.CalculateSkyLight();

            // Guards against a trivial match: the managed light must contain some block light and
            // some partial sky light between 0 and 127.
            Assert.IsTrue(managed.Any(l => l.BlockLight > 0) && managed.Any(l => l.SkyLight is > 0 and < 127));
            CollectionAssert.AreEqual(managed.Select(l => (l.BlockLight, l.SkyLight)), chunk.LightsArray.Select(l => (l.BlockLight, l.SkyLight)));
        }

        private void Dig(Vector2i position)
        {
            Session.TakeInHand(ItemId.CopperPickaxe);
            // The hold time goes by ref as float.MaxValue, and the single Destroy call must return
            // true.
            float holdTime = float.MaxValue;
            Assert.IsTrue(Player.PlayerController.Destroy(position, ref holdTime), $"dig {position}");
        }

        private static LightData Light(Vector2i position)
        {
            return Main.Instance.World.GetLightData(position);
        }
    }
}
