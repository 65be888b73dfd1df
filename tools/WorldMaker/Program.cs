/*
 * Generates each pre-built world into an in-memory tile grid and writes it out in the game's own
 * chunk and world formats. Main installs a DispatchProxy as the game's Main instance, answering
 * only World and the save path. For each seed it calls Generate, cuts the grid into chunk-wide
 * strips for WriteChunk with the chests inside each strip, then serializes the world data into a
 * temporary save folder and copies it out. Generate rebuilds the shared _grid and _rnd fields that
 * every helper reads or writes, so each seed's chunks must be written before the next Generate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Terraria.Enums;
using Terraria.Tiles;
using Utilities;
using WELDAZO.Terraria.Biomes;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Tiles;
using WELDAZO.Terraria.Serialization;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;
using WELDAZO.Utilities;
using Constants = Terraria.Constants;
using GameMain = WELDAZO.Terraria.ServiceLocator.Main;

namespace WorldMaker
{
    // Writes the pre-built worlds <output>/world_<n> (world file, chunk files c.<x>) through the game's own serializers.
    public static class Program
    {
        /// <summary>
        /// Grid width in tiles. The grid is indexed x + y * W, and row 0 is where Generate lays
        /// bedrock.
        /// </summary>
        private static readonly int W = Constants.SmallWorld.x;
        private static readonly int H = Constants.SmallWorld.y;
        private static readonly Vector2i Spawn = new Vector2i(2110, 958);
        private static TileData[] _grid;
        private static Random _rnd;

        public static void Main(string[] args)
        {
            string output = args.Length > 0 ? args[0] : "src/StreamingAssets";
            // The proxy is created and installed first because World, Chunk and the serializers
            // below are all handed this instance.
            IMainInstance main = DispatchProxy.Create<IMainInstance, MainStandIn>();
            GameMain.Instance = main;
            // A fresh temporary folder per run holds the save files WorldSerializer writes, and it
            // is deleted after all seeds.
            MainStandIn.SavePath = Path.Combine(Path.GetTempPath(), "worldmaker-" + Guid.NewGuid().ToString("N"));
            MainStandIn.World = new World(main, WorldType.Endless, 5);
            foreach (int seed in new[] {0, 1, 2, 3, 666})
            {
                string dir = Path.Combine(output, "world_" + seed);
                Directory.CreateDirectory(dir);
                var chests = new List<Chest>();
                WorldData data = Generate(seed, chests);
                for (int x = 0; x < W; x += Constants.ChunkSizeX)
                {
                    // A chest goes to the strip whose start its x rounds down to: with a chunk
                    // width of 32, x = 70 gives 70 / 32 * 32 = 64.
                    WriteChunk(main, x, chests.Where(c => c.WorldPos.x / Constants.ChunkSizeX * Constants.ChunkSizeX == x).ToList<ITileEntity>(), dir);
                }

                // Serializes into the temporary save path. The file PathHelper.FilePath names for
                // this seed is then copied into the output folder, overwriting any old one.
                WorldSerializer.Serialize(data, main);
                File.Copy(PathHelper.FilePath(seed, "world"), Path.Combine(dir, "world"), true);
            }

            Directory.Delete(MainStandIn.SavePath, true);
        }

        /// <summary>
        /// Builds one world in passes: per-column biome and surface height, fixed shapes, the lake,
        /// the layered fill, random tunnels and ores, then dungeon, trees, chests and pots. Later
        /// passes overwrite earlier tiles, so reordering them changes the result. The same seed
        /// gives the same world because every random choice draws from _rnd, seeded here.
        /// </summary>
        private static WorldData Generate(int seed, List<Chest> chests)
        {
            _rnd = new Random(seed);
            _grid = new TileData[W * H];
            double p1 = _rnd.NextDouble() * 7, p2 = _rnd.NextDouble() * 7, p3 = _rnd.NextDouble() * 7;
            // The four inland biomes are shuffled into slots 0 to 3, so which biome lands in which
            // band depends on the seed.
            BiomeId[] slots = new[] {BiomeId.Desert, BiomeId.Snow, BiomeId.Jungle, BiomeId.Forest}.OrderBy(_ => _rnd.Next()).ToArray();
            var biomes = new BiomeId[W];
            int[] h = new int[W], water = new int[W];
            for (int x = 0; x < W; x++)
            {
                // Columns below 450, above 3740 or between 1801 and 2449 get slot -1 and become
                // forest; otherwise the bands end at 1125, 1800 and 3075. Any column within 380 of
                // either edge is ocean regardless, e.g. x = 300.
                int slot = x < 450 || x > 3740 || (x > 1800 && x < 2450) ? -1 : x < 1125 ? 0 : x < 1800 ? 1 : x < 3075 ? 2 : 3;
                biomes[x] = Math.Min(x, W - 1 - x) < 380 ? BiomeId.Ocean : slot < 0 ? BiomeId.Forest : slots[slot];
                // Three sines of amplitude 14, 7 and 3 with seeded phases give hills of at most 24
                // tiles either way.
                double hills = 14 * Math.Sin(x / 97.0 + p1) + 7 * Math.Sin(x / 41.0 + p2) + 3 * Math.Sin(x / 13.0 + p3);
                // Hills fade out near column 2130: the factor is 0 within 80 columns and 1 beyond
                // 130, e.g. x = 2230 gives (100 - 80) / 50 = 0.4.
                h[x] = (x < 2117 ? 957 : 956) + (int) (hills * Math.Clamp((Math.Abs(x - 2130) - 80) / 50.0, 0, 1));
                // Columns within 8 of 2356 are forced to height 964 and blended back over the next
                // 20, e.g. x = 2374 keeps half its difference from 964.
                h[x] = 964 + (int) ((h[x] - 964) * Math.Clamp((Math.Abs(x - 2356) - 8) / 20.0, 0, 1));
                // Within 400 columns of an edge the surface is pulled toward 905: fully at the
                // edge, halfway at 200 columns in.
                h[x] -= (int) ((h[x] - 905) * Math.Max(0, (400 - Math.Min(x, W - 1 - x)) / 400.0));
            }

            // Walks inward from both edges while either side is below 950, giving those columns a
            // water level of 950 so the lowered coast floods.
            for (int x = 0; h[x] < 950 || h[W - 1 - x] < 950; x++)
            {
                water[x] = h[x] < 950 ? 950 : water[x];
                water[W - 1 - x] = h[W - 1 - x] < 950 ? 950 : water[W - 1 - x];
            }

            // Fixed heights: columns 2136 to 2140 sit at 951 with 955 on each side.
            h[2135] = h[2141] = 955;
            for (int x = 2136; x <= 2140; x++)
            {
                h[x] = 951;
            }

            // The lake centre moves by seed, 1930 + 20 * (seed % 4), so seed 666 uses 1970. Its
            // level is one below the lower of the heights 14 columns out. The bed dips by up to 7:
            // level - 7 at the centre, and (int)(7 * 0.138) = 0 below the level at 13 columns out.
            int lake = 1930 + 20 * (seed % 4), level = Math.Min(h[lake - 14], h[lake + 14]) - 1;
            for (int x = lake - 13; x <= lake + 13; x++)
            {
                h[x] = level - (int) (7 * (1 - Math.Pow((x - lake) / 14.0, 2)));
                water[x] = level;
            }

            for (int x = 0; x < W; x++)
            {
                BiomeId b = biomes[x];
                // fl and ceil bound the ash in rows up to 152: ash at or below fl and at or above
                // ceil, with open space between and lava only up to row 46.
                int fl = 38 + (int) (8 * Math.Sin(x / 53.0 + p1)), ceil = 126 + (int) (10 * Math.Sin(x / 71.0 + p3));
                // Soil depth is 0 in columns 2136 to 2140, so rock reaches their surface; it is 5
                // between 2041 and 2219 and 6 to 12 elsewhere.
                int dirt = x >= 2136 && x <= 2140 ? 0 : x > 2040 && x < 2220 ? 5 : 6 + (int) (3 + 3 * Math.Sin(x / 23.0 + p2));
                // Rows run up to the higher of surface and water level, so flooded columns get
                // water over the surface.
                for (int y = 0; y <= Math.Max(h[x], water[x]); y++)
                {
                    // Per row: bedrock at 0, then ash or open cavity up to 152, and water above
                    // the surface. Soil fills the top dirt rows, with grass only on the surface
                    // tile and a soil wall only below h - 2. Rock lies beneath: biome rock and
                    // walls above row 600, plain stone and stone walls at or below it.
                    Set(x, y, y == 0 ? new TileData(ItemId.Bedrock)
                        : y <= 152 ? y <= fl || y >= ceil ? new TileData(ItemId.AshBlock) : Liquid(y <= 46 ? LiquidType.Lava : LiquidType.None)
                        : y > h[x] ? Liquid(LiquidType.Water)
                        : y > h[x] - dirt ? new TileData(Soil(b, y == h[x], y > h[x] - 2), 0, y < h[x] - 2 ? SoilWall(b) : ItemId.Air)
                        : new TileData(Rock(b, y), 0, y > 600 ? RockWall(b) : ItemId.StoneWall));
                }
            }

            for (int i = 0; i < 160; i++)
            {
                // 160 random walkers carve tunnels. Each starts in rows 160 to 899 and takes 80 to
                // 259 unit steps, squashed vertically by 0.6, with the heading drifting by up to
                // half a radian per step.
                double x = _rnd.Next(W), y = _rnd.Next(160, 900), angle = _rnd.NextDouble() * 7, r = 1.5 + _rnd.NextDouble() * 2;
                for (int step = _rnd.Next(80, 260); step > 0; step--, angle += _rnd.NextDouble() - 0.5)
                {
                    x += Math.Cos(angle);
                    y += Math.Sin(angle) * 0.6;
                    // The predicate reads the walker's current x and y, so nothing is carved while
                    // the walker is within 8 rows of the surface at its column; walls are kept.
                    Blob((int) x, (int) y, r, t => t.TileId != ItemId.Air && (int) y < h[Math.Clamp((int) x, 0, W - 1)] - 8,
                        t => new TileData(ItemId.Air, 0, t.WallId));
                }
            }

            for (int i = 0; i < 3000; i++)
            {
                int x = _rnd.Next(W), y = _rnd.Next(153, h[x] - 3);
                // Ore by depth: above row 730, two thirds copper and one third iron; rows 451 to
                // 730, iron or silver; lower rows, gold or platinum. Only stone and dirt are
                // replaced.
                ItemId ore = y > 730 ? (_rnd.Next(3) > 0 ? ItemId.CopperOre : ItemId.IronOre)
                    : y > 450 ? (_rnd.Next(2) > 0 ? ItemId.IronOre : ItemId.SilverOre)
                    : _rnd.Next(2) > 0 ? ItemId.GoldOre : ItemId.PlatinumOre;
                Blob(x, y, 1 + _rnd.Next(2), t => t.TileId == ItemId.Stone || t.TileId == ItemId.Dirt, t => new TileData(ore, 0, t.WallId));
                // Every fourth pass also drops a hellstone blob into ash in rows 1 to 39.
                if (i % 4 == 0)
                {
                    Blob(x, _rnd.Next(1, 40), 1 + _rnd.Next(2), t => t.TileId == ItemId.AshBlock, t => new TileData(ItemId.Hellstone));
                }
            }

            // A fixed 5 by 4 block of copper ore that keeps the existing walls.
            for (int x = 2180; x <= 2184; x++)
            {
                for (int y = 951; y <= 954; y++)
                {
                    Set(x, y, new TileData(ItemId.CopperOre, 0, Get(x, y).WallId));
                }
            }

            // Even seeds put the dungeon at column 1000 and odd seeds at 3200; 666 is even.
            int dx = seed % 2 == 0 ? 1000 : 3200, top = h[dx];
            Dungeon(dx, top, chests);
            for (int x = 400; x < W - 400; x++)
            {
                // Trees need flat ground one column either side, no water, a non-desert biome,
                // distance from the fixed areas and the dungeon, and a one-in-three roll. After a
                // tree the next 6 to 11 columns are skipped, and trunks start on the first row
                // above the surface.
                if ((x < 2040 || x > 2220) && Math.Abs(x - 2356) > 16 && Math.Abs(x - dx) > 34 && h[x - 1] == h[x] && h[x + 1] == h[x] &&
                    water[x] == 0 && biomes[x] != BiomeId.Desert && _rnd.Next(3) == 0)
                {
                    Tree(x, h[x] + 1, 5 + _rnd.Next(6), biomes[x], false);
                    x += 5 + _rnd.Next(6);
                }
            }

            Tree(2093, 958, 6, BiomeId.Forest, false);
            Tree(2097, 958, 9, BiomeId.Forest, true);
            Tree(2148, 957, 7, BiomeId.Forest, false);
            PlaceChest(new Vector2i(2358, 965), ItemId.Chest_forest_1, chests);
            foreach (int x in new[] {2058, 2070, 2082})
            {
                StandPot(x, h[x] + 1, biomes[x]);
            }

            // Pots are scattered in three bands: 15 in rows 1 to 152 using Hell pots, 45 in rows
            // 153 to 729 and 15 in rows 730 to 825. Each band gives up after 100000 tries.
            foreach ((int bottom, int ceiling, int count) in new[] {(1, 152, 15), (153, 729, 45), (730, 825, 15)})
            {
                for (int placed = 0, tries = 0; placed < count && tries < 100000; tries++)
                {
                    int x = _rnd.Next(W - 1), y = _rnd.Next(bottom, ceiling + 1);
                    // Slides the candidate down until a solid tile is below it or the band's
                    // bottom is reached.
                    while (y > bottom && !Solid(x, y - 1))
                    {
                        y--;
                    }

                    placed += StandPot(x, y, ceiling == 152 ? BiomeId.Hell : biomes[x]) ? 1 : 0;
                }
            }

            // The wyvern trigger is 10 rows above the dungeon top and its spawn 40 below it. The
            // dark-spirit points use column W - dx.
            return new WorldData
            {
                WorldId = seed, WorldName = "world_" + seed, RandomSeed = seed, IsNew = true, WorldSpawnPosition = Spawn,
                WyvernTriggerPosition = new Vector2i(dx, top + 10), WyvernSpawnPosition = new Vector2i(dx, top - 40),
                DarkSpiritTriggerPosition = new Vector2i(W - dx, 90), DarkSpiritSpawnPosition = new Vector2i(W - dx, 100)
            };
        }

        /// <summary>
        /// Fills a 61-column box from 70 rows below top to 39 above it: rows above top + 8 are
        /// emptied, and the rest get blue brick walls. Brick goes in the outer three columns, the
        /// bottom three rows and the roof above top + 5. Floors two rows thick repeat every 16 rows
        /// with a five-column gap at dx + 20 and dx - 20 in turn, e.g. row 16 gaps at dx - 20. A
        /// five-column shaft at dx opens from top - 9 upward.
        /// </summary>
        private static void Dungeon(int dx, int top, List<Chest> chests)
        {
            int bottom = top - 70;
            for (int x = dx - 30; x <= dx + 30; x++)
            {
                for (int y = bottom; y < top + 40; y++)
                {
                    int row = y - bottom;
                    bool shell = Math.Abs(x - dx) > 27 || row < 3 || y > top + 5;
                    bool floor = row % 16 < 2 && Math.Abs(x - dx - (row / 16 % 2 == 0 ? 20 : -20)) > 2;
                    bool entrance = Math.Abs(x - dx) <= 2 && y > top - 10;
                    Set(x, y, y > top + 8 ? new TileData() : new TileData((shell || floor) && !entrance ? ItemId.BlueBrick : ItemId.Air, 0, ItemId.BlueBrickWall));
                }
            }

            // The chest sits on the first row above the bottom shell, ten columns right of the
            // shaft.
            PlaceChest(new Vector2i(dx + 10, bottom + 3), ItemId.Chest_dungeon_1, chests);
        }

        /// <summary>
        /// Stacks the trunk upward from (x, y) and puts a 3 by 3 leaf block above its top. For a
        /// rooted tree it marks the base tile and adds a trunk tile to its right, using the given
        /// byte values.
        /// </summary>
        private static void Tree(int x, int y, int height, BiomeId biome, bool root)
        {
            ItemId trunk = biome == BiomeId.Snow ? ItemId.BorealWoodTreeBlock : biome == BiomeId.Jungle ? ItemId.RichMahoganyTreeBlock : ItemId.WoodTreeBlock;
            ItemId leaves = biome == BiomeId.Snow ? ItemId.BorealLeaves : biome == BiomeId.Jungle ? ItemId.RichMahoganyLeaves : ItemId.Leaves;
            for (int i = 0; i < height; i++)
            {
                Set(x, y + i, new TileData(trunk, (byte) (root && i == 0 ? 2 : 0)));
            }

            if (root)
            {
                Set(x + 1, y, new TileData(trunk, 8));
            }

            for (int i = -1; i <= 1; i++)
            {
                for (int j = 0; j <= 2; j++)
                {
                    Set(x + i, y + height + j, new TileData(leaves));
                }
            }
        }

        private static void PlaceChest(Vector2i position, ItemId chest, List<Chest> chests)
        {
            PlaceBigTile(position, chest);
            chests.Add(new Chest(position, chest));
        }

        /// <summary>
        /// A pot needs two side-by-side columns with solid ground below, air in the pot row and the
        /// row above, and no liquid two rows up. Pot ids are found by enum name prefix, e.g.
        /// Pot_snow_ for Snow, and a biome without any falls back to forest pots.
        /// </summary>
        private static bool StandPot(int x, int y, BiomeId biome)
        {
            for (int i = 0; i <= 1; i++)
            {
                if (!Solid(x + i, y - 1) || Get(x + i, y).TileId != ItemId.Air || Get(x + i, y + 1).TileId != ItemId.Air || Get(x + i, y + 2).ContainsLiquid)
                {
                    return false;
                }
            }

            ItemId[] pots = Enum.GetValues<ItemId>().Where(id => id.ToString().StartsWith($"Pot_{biome.ToString().ToLower()}_")).ToArray();
            if (pots.Length == 0)
            {
                return StandPot(x, y, BiomeId.Forest);
            }

            PlaceBigTile(new Vector2i(x, y), pots[_rnd.Next(pots.Length)]);
            return true;
        }

        /// <summary>
        /// The tile's settings lay out every cell of a multi-tile object facing right, so chests
        /// and pots fill all their cells in the grid.
        /// </summary>
        private static void PlaceBigTile(Vector2i position, ItemId id)
        {
            foreach (KeyValuePair<Vector2i, TileData> tile in TileSettingsSet.GetTileSettings(id)
                         .CreateBigTileData(position, new TileData(id), MoveDirection.Right))
            {
                Set(tile.Key.x, tile.Key.y, tile.Value);
            }
        }

        private static bool Solid(int x, int y) => TileSettingsSet.GetTileSettings(Get(x, y).TileId).IsCollider;

        /// <summary>
        /// Changes the tiles inside radius r of (cx, cy) that pass where. Row 0 and the area x 2041
        /// to 2219 above row 900, which holds Spawn, are never touched.
        /// </summary>
        private static void Blob(int cx, int cy, double r, Func<TileData, bool> where, Func<TileData, TileData> make)
        {
            for (int x = (int) (cx - r); x <= cx + r; x++)
            {
                for (int y = (int) (cy - r); y <= cy + r; y++)
                {
                    bool spawnArea = x > 2040 && x < 2220 && y > 900;
                    if (x >= 0 && x < W && y > 0 && y < H && !spawnArea && (x - cx) * (x - cx) + (y - cy) * (y - cy) <= r * r &&
                        where(Get(x, y)))
                    {
                        Set(x, y, make(Get(x, y)));
                    }
                }
            }
        }

        private static TileData Liquid(LiquidType liquid) =>
            new TileData(ItemId.Air, 0, ItemId.Air, 0, (byte) (liquid == LiquidType.None ? 0 : 128), liquid);

        private static ItemId Soil(BiomeId biome, bool top, bool nearTop) => biome switch
        {
            BiomeId.Snow => top ? ItemId.SnowGrassBlock : ItemId.Snow,
            BiomeId.Jungle => top ? ItemId.JungleGrassBlock : ItemId.Mud,
            BiomeId.Desert => ItemId.Sand,
            BiomeId.Ocean => nearTop ? ItemId.Sand : ItemId.Dirt,
            _ => top ? ItemId.GreenGrassBlock : ItemId.Dirt
        };

        private static ItemId SoilWall(BiomeId biome) => biome switch
        {
            BiomeId.Snow => ItemId.SnowWall,
            BiomeId.Jungle => ItemId.JungleWall,
            BiomeId.Desert => ItemId.HardenedSandWall,
            _ => ItemId.DirtWall
        };

        private static ItemId Rock(BiomeId biome, int y) => y <= 600 ? ItemId.Stone : biome switch
        {
            BiomeId.Snow => ItemId.Ice,
            BiomeId.Jungle => ItemId.Mud,
            BiomeId.Desert => ItemId.Sandstone,
            _ => ItemId.Stone
        };

        private static ItemId RockWall(BiomeId biome) => biome switch
        {
            BiomeId.Snow => ItemId.IceWall,
            BiomeId.Jungle => ItemId.MudWall,
            BiomeId.Desert => ItemId.SandstoneWall,
            _ => ItemId.StoneWall
        };

        /// <summary>
        /// Row-major: (x, y) is stored at x + y * W.
        /// </summary>
        private static TileData Get(int x, int y) => _grid[x + y * W];

        private static void Set(int x, int y, TileData tile) => _grid[x + y * W] = tile;

        /// <summary>
        /// Copies one strip of the grid into a Chunk, skipping cells with no tile, wall or liquid.
        /// It writes file c.&lt;chunkX&gt;: a header with version, buffer size and chunk x, then
        /// chunklets, the strip's chests and empty door, campfire, drop and entity lists.
        /// </summary>
        private static void WriteChunk(IMainInstance main, int chunkX, List<ITileEntity> chests, string dir)
        {
            var chunk = new Chunk(main);
            chunk.Init(new Vector1i(chunkX));
            for (int y = 0; y < H; y++)
            {
                for (int x = 0; x < Constants.ChunkSizeX; x++)
                {
                    TileData tile = Get(chunkX + x, y);
                    if (tile.TileId != ItemId.Air || tile.WallId != ItemId.Air || tile.ContainsLiquid)
                    {
                        chunk.SetTile(x, y, tile, ChunkletLayer.All);
                    }
                }
            }

            var none = new List<ITileEntity>();
            // The capacity is computed before writing and stored in the header, so everything
            // serialized below must fit in it.
            int capacity = 18 + ChunkSerializer.GetChunkletBufferSize(chunk) + ChunkSerializer.GetChestBufferSize(chests) + 16;
            var buffer = new byte[capacity];
            int offset = 0;
            buffer[offset++] = Constants.DATA_VERSION;
            offset += ByteConverter.CopyToByteArray(capacity, buffer, offset);
            buffer[offset++] = 1;
            offset += ByteConverter.CopyToByteArray(chunkX, buffer, offset);
            offset += ByteConverter.CopyToByteArray(0L, buffer, offset);
            ChunkSerializer.SerializeChunklets(chunk, ref buffer, ref offset);
            ChunkSerializer.SerializeChests(chests, ref buffer, ref offset);
            ChunkSerializer.SerializeDoor(none, ref buffer, ref offset);
            ChunkSerializer.SerializeCampfire(none, ref buffer, ref offset);
            ChunkSerializer.SerializeDrop(new List<Drop>(), ref buffer, ref offset);
            ChunkSerializer.SerializeEntities(new List<ILivingCreature>(), ref buffer, ref offset);
            Utils.DoubleBufferSerialization(Path.Combine(dir, "c." + chunkX), buffer, offset, true);
        }
    }

    /// <summary>
    /// Answers the World and MobileSavePath getters from its static fields. Every other call
    /// returns a default value for a value return type and null otherwise, including for void.
    /// </summary>
    public class MainStandIn : DispatchProxy
    {
        public static string SavePath;
        public static IWorld World;

        protected override object Invoke(MethodInfo method, object[] args) => method.Name switch
        {
            "get_World" => World,
            "get_MobileSavePath" => SavePath,
            _ => method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null
        };
    }
}
