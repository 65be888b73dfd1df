/*
 * Decides the player's biome. The underworld layer is always Hell. Otherwise it totals the biome
 * tile counts stored in the chunklet rows around the player, across the occupied chunk and its
 * left and right neighbours, and picks the first biome whose defining blocks reach that biome's
 * threshold. If no threshold is reached, the OceanWidth columns at either world edge count as
 * Ocean on the Surface and Space layers, and anything else is Forest.
 */
using System.Collections.Generic;
using System.Linq;
using Terraria.Enums;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.WorldDatas;
using Constants = Terraria.Constants;

namespace WELDAZO.Terraria.Biomes
{
    public static class BiomeSet
    {
        /// <summary>
        /// Width, in world columns, of each ocean strip at the left and right edges.
        /// </summary>
        private const int OceanWidth = 380;

        private static readonly Dictionary<BiomeId, ItemId[]> BiomeBlocks = new Dictionary<BiomeId, ItemId[]>
        {
            {
                BiomeId.Dungeon, new[]
                {
                    ItemId.BlueBrick, ItemId.GreenBrick, ItemId.PinkBrick, ItemId.BlueBrickWall,
                    ItemId.GreenBrickWall, ItemId.PinkBrickWall, ItemId.BlueSlabWall, ItemId.GreenSlabWall,
                    ItemId.PinkSlabWall, ItemId.BlueTiledWall, ItemId.GreenTiledWall, ItemId.PinkTiledWall
                }
            },
            {BiomeId.Jungle, new[] {ItemId.JungleGrassBlock, ItemId.Mud, ItemId.JungleWall}},
            {BiomeId.Snow, new[] {ItemId.SnowGrassBlock, ItemId.Snow, ItemId.Ice, ItemId.SnowWall, ItemId.IceWall}},
            {BiomeId.Desert, new[] {ItemId.Sand, ItemId.Sandstone, ItemId.HardenedSand, ItemId.SandstoneWall}}
        };

        /// <summary>
        /// Minimum summed count of a biome's blocks for it to be chosen; for example, Jungle needs
        /// 140 across its blocks.
        /// </summary>
        private static readonly Dictionary<BiomeId, int> Thresholds = new Dictionary<BiomeId, int>
        {
            {BiomeId.Dungeon, 250},
            {BiomeId.Jungle, 140},
            {BiomeId.Snow, 300},
            {BiomeId.Desert, 300}
        };

        /// <summary>
        /// Every block id that counts toward any biome, flattened from BiomeBlocks.
        /// </summary>
        public static readonly ItemId[] BlocksDefiningBiome = BiomeBlocks.Values.SelectMany(b => b).ToArray();

        public static BiomeId GetBiome(IPlayer player, WorldLayer layer)
        {
            if (layer == WorldLayer.Underworld)
            {
                return BiomeId.Hell;
            }

            var counts = new Dictionary<ItemId, int>();
            IChunk chunk = player.OccupiedChunk;
            // Integer division gives the player's chunklet row, and the rows above and below are
            // scanned too, clipped to the chunk.
            int row = player.CurrentPosWorld.y / Constants.ChunkletSizeY;
            // A null occupied chunk makes all three entries null, which leaves every count at
            // zero.
            foreach (IChunk nearby in new[] {chunk, chunk?.LeftNeighbor, chunk?.RightNeighbor})
            {
                if (nearby == null)
                {
                    continue;
                }

                for (int i = row - 1; i <= row + 1; i++)
                {
                    if (i < 0 || i >= nearby.Chunklets.Length)
                    {
                        continue;
                    }

                    foreach (KeyValuePair<ItemId, short> tiles in nearby.Chunklets[i].BiomeTiles)
                    {
                        counts.TryGetValue(tiles.Key, out int count);
                        counts[tiles.Key] = count + tiles.Value;
                    }
                }
            }

            // Biomes are tried in the dictionary's enumeration order and the first match wins, so
            // a spot that meets two thresholds gets the earlier one.
            foreach (KeyValuePair<BiomeId, ItemId[]> biome in BiomeBlocks)
            {
                // Sums the counts of all the biome's blocks; for example, 100 Mud plus 50
                // JungleWall is 150, which reaches Jungle's 140.
                int count = biome.Value.Sum(id => counts.TryGetValue(id, out int c) ? c : 0);
                if (count >= Thresholds[biome.Key])
                {
                    return biome.Key;
                }
            }

            int x = player.CurrentPosWorld.x;
            // The right strip starts OceanWidth columns before Constants.SmallWorld.x.
            if ((layer == WorldLayer.Surface || layer == WorldLayer.Space) &&
                (x < OceanWidth || x >= Constants.SmallWorld.x - OceanWidth))
            {
                return BiomeId.Ocean;
            }

            return BiomeId.Forest;
        }
    }
}
