/*
 * Turns the ids stored on a tile, or a bare ItemId with a variant number, into a two-component
 * integer grid coordinate taken from fixed lookup tables. The TileData overload picks which id and
 * variant to use for the requested layer. It then either asks the ItemId overload for variant 0
 * and shifts the result along x by the variant, or passes the variant through so that the ItemId
 * overload indexes a frame array with it. The ItemId overload is one switch: single-cell ids
 * return a fixed pair, multi-cell ids index an array by decorId, and unlisted ids return (0, 0).
 * The shown code only reads the static tables, so calls share no changing state and need no set
 * order.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Tiles;
using Utilities;

namespace Terraria.Tiles
{
    /// <summary>
    /// The class holds no instance state: each member is either a lookup method or a table built
    /// once when the type initializes. Pairs from different families reuse the same numbers.
    /// CopperBrick and DirtWall are both (0, 31), and Pot_dungeon_1[0] and GrassWall are both (0,
    /// 30). A returned pair does not by itself say which family produced it; only the id that was
    /// looked up does.
    /// </summary>
    public static class UVSet
    {
        /// <summary>
        /// Picks the coordinate for one layer of a tile by one of two routes. In the shift route
        /// the variant is an x offset from the variant-0 base; it is used for multi-tile settings
        /// on Main, Wall or Liquid, and for mask ids. In the index route the variant is an array
        /// index. The routes differ for frame arrays: for WoodTreeBlock with decor 2, the shift
        /// route moves TreeWood[0] (4, 16) to (6, 16), while the index route returns TreeWood[2],
        /// which is (3, 15).
        /// </summary>
        public static Vector2i GetUV(TileData tileData, ChunkletLayer layer)
        {
            // Settings are fetched per layer, so one tile can take the shift route on one layer
            // and the index route on another. Only MultipleTiles is read from them here; nothing
            // else in the settings affects the result.
            var tileSettings = tileData.TileSettings(layer);

            // While MultipleTiles is set, the variant never indexes an array: each of the three
            // known layers builds its result from a variant-0 base plus an x offset. A layer other
            // than Main, Wall or Liquid matches none of the inner checks and drops out of this
            // block to the index route at the end of the method.
            if (tileSettings.MultipleTiles)
            {
                // Main layer: the base comes from TileId and the offset from TileDecorId. Example:
                // Dirt is (0, 63), so TileDecorId 3 gives (3, 63). Leaves is array-backed, so its
                // base is Leaves[0] (0, 15), and TileDecorId 4 gives (4, 15).
                if (layer == ChunkletLayer.Main)
                {
                    // Passing 0 makes array-backed ids return their first entry. Every table below
                    // has at least one entry, so this call cannot go out of range, whatever the
                    // tile's decor value; the offset on the next line alone selects the variant.
                    var uv = GetUV(tileData.TileId, 0);
                    // Only x moves and y keeps the base row. The decor value is added without a
                    // bound, so a byte decor of up to 255 moves x up to 255 columns past the base.
                    // Example: GreenGrassBlock (0, 62) with TileDecorId 7 gives (7, 62).
                    return new Vector2i(uv.x + tileData.TileDecorId, uv.y);
                }
                // Wall layer: the same shift arithmetic as the Main layer, but keyed by WallId and
                // WallDecorId, so a tile's wall and main variants are chosen independently of each
                // other.
                if (layer == ChunkletLayer.Wall)
                {
                    // WallId goes through the same ItemId switch as block ids. Wall ids resolve to
                    // the wall pairs in columns 0 and 16, and none of those ids is array-backed,
                    // so the variant-0 argument has no effect for them.
                    var uv = GetUV(tileData.WallId, 0);
                    // Example: DirtWall is (0, 31), and WallDecorId 5 gives (5, 31). WallDecorId
                    // 16 gives (16, 31), which is also PinkBrickWall's base. A column-0 wall
                    // therefore has 16 x positions, 0 to 15, before its offset reaches a column-16
                    // wall's pair.
                    return new Vector2i(uv.x + tileData.WallDecorId, uv.y);
                }
                // Liquid layer: no id lookup takes place. The base is the Water or Lava constant,
                // and the offset comes from TileDecorId, the same field the Main layer shifts by.
                // A tile's liquid variant and main variant therefore come from one stored value.
                if (layer == ChunkletLayer.Liquid)
                {
                    // Water is tested first, so a tile for which both ContainsWater and
                    // ContainsLava return true gets the water row. Example: TileDecorId 4 gives
                    // (0, 59) + (4, 0) = (4, 59) for water, and (0, 13) + (4, 0) = (4, 13) for
                    // lava.
                    if (tileData.ContainsWater())
                        return Water + new Vector2i(tileData.TileDecorId, 0);
                    // Lava is reached only when the water test failed; this branch uses the same
                    // offset field and the same arithmetic, with Lava's column-0 row as the base.
                    if (tileData.ContainsLava())
                        return Lava + new Vector2i(tileData.TileDecorId, 0);
                    // With neither liquid present, the method returns Vector2i.Zero straight away.
                    // It does not fall through to the TileId lookup, so the tile's main id plays
                    // no part in the liquid layer.
                    return Vector2i.Zero;
                }
            }
            else if (EnumHelper.IsMask(tileData.TileId))
            {
                // Reached only when MultipleTiles is false. A TileId for which EnumHelper.IsMask
                // returns true still takes the shift route, keyed by TileId and TileDecorId, and
                // the layer is not checked here. A wall or liquid request for such a tile
                // therefore returns the same pair as a main request.
                var uv = GetUV(tileData.TileId, 0);
                // The arithmetic matches the Main-layer branch above. Example: Stone (0, 61) with
                // TileDecorId 2 gives (2, 61).
                return new Vector2i(uv.x + tileData.TileDecorId, uv.y);
            }
            // The index route passes the variant to the ItemId overload unchanged. It is reached
            // when MultipleTiles is false and the id is not a mask, or when MultipleTiles is true
            // but the layer is not Main, Wall or Liquid. The key here is always TileId and
            // TileDecorId, whatever the layer. For an array-backed id, TileDecorId must be below
            // that array's length: Torch has three entries, so decor 3 throws
            // IndexOutOfRangeException.
            return GetUV(tileData.TileId, tileData.TileDecorId);
        }

        /// <summary>
        /// Maps an ItemId to a pair with one switch. Ids with a single fixed pair ignore decorId;
        /// the others use it as an array index. A byte cannot be negative, so the only out-of-range
        /// case is an index at or past the array's length, which throws IndexOutOfRangeException.
        /// Ids without a case fall to the default.
        /// </summary>
        public static Vector2i GetUV(ItemId itemId, byte decorId)
        {
            // Every case returns, so the cases are independent and their order carries no meaning.
            // An id only resolves if it has both a case here and a table entry below; an id
            // without a case returns (0, 0) instead of failing.
            switch (itemId)
            {
                // Solid block ids return a column-0 pair and ignore decorId. Their variants come
                // only from the x shift in the TileData overload, which is why each block needs no
                // array.
                case ItemId.Dirt: return Dirt;
                case ItemId.GreenGrassBlock: return GreenGrassBlock;
                case ItemId.JungleGrassBlock: return JungleGrassBlock;
                case ItemId.SnowGrassBlock: return SnowGrassBlock;
                case ItemId.Stone: return Stone;
                case ItemId.Sand: return Sand;
                case ItemId.Clay: return Clay;
                case ItemId.Mud: return Mud;
                // Ore ids, like the other blocks, resolve to column-0 rows: CopperOre at row 58
                // down to DiamondOre at row 45, with Marble and Granite between the metals and the
                // gems.
                case ItemId.CopperOre: return CopperOre;
                case ItemId.IronOre: return IronOre;
                case ItemId.SilverOre: return SilverOre;
                case ItemId.GoldOre: return GoldOre;
                case ItemId.PlatinumOre: return PlatinumOre;
                case ItemId.ObsidianOre: return ObsidianOre;
                case ItemId.Marble: return Marble;
                case ItemId.Granite: return Granite;
                case ItemId.AmethystOre: return AmethystOre;
                case ItemId.TopazOre: return TopazOre;
                case ItemId.SapphireOre: return SapphireOre;
                case ItemId.EmeraldOre: return EmeraldOre;
                case ItemId.RubyOre: return RubyOre;
                case ItemId.DiamondOre: return DiamondOre;
                case ItemId.Ice: return Ice;
                case ItemId.Snow: return Snow;
                // Herb and small plant ids return fixed pairs inside a 3x3 block at columns 27 to
                // 29 and rows 2 to 4, so decorId has no effect on them.
                case ItemId.Blinkroot: return Blinkroot;
                case ItemId.Daybloom: return Daybloom;
                case ItemId.Fireblossom: return Fireblossom;
                case ItemId.Moonglow: return Moonglow;
                case ItemId.Shiverthorn: return Shiverthorn;
                case ItemId.Waterleaf: return Waterleaf;
                case ItemId.JungleRose: return JungleRose;
                case ItemId.Mushroom: return Mushroom;
                // LivingWood and LeafBlock are placed blocks in column 0, separate from the tree
                // tables that WoodTreeBlock and Leaves index further down.
                case ItemId.LivingWood: return LivingWood;
                case ItemId.LeafBlock: return LeafBlock;
                // Wall ids start here. Their pairs lie in column 0 at rows 1 to 31 and in column
                // 16 at rows 11 to 31, and they reuse the same numbers as block pairs.
                case ItemId.DirtWall: return DirtWall;
                case ItemId.StoneWall: return StoneWall;
                case ItemId.WoodWall: return WoodWall;
                case ItemId.SandstoneBrickWall: return SandstoneBrickWall;
                case ItemId.CopperBrickWall: return CopperBrickWall;
                case ItemId.SilverBrickWall: return SilverBrickWall;
                case ItemId.GoldBrickWall: return GoldBrickWall;
                case ItemId.PlatinumBrickWall: return PlatinumBrickWall;
                case ItemId.ObsidianBrickWall: return ObsidianBrickWall;
                case ItemId.IceBrickWall: return IceBrickWall;
                case ItemId.SnowBrickWall: return SnowBrickWall;
                case ItemId.GrassWall: return GrassWall;
                case ItemId.GraniteWall: return GraniteWall;
                case ItemId.MarbleWall: return MarbleWall;
                case ItemId.GlassWall: return GlassWall;
                case ItemId.PumpkinWall: return PumpkinWall;
                case ItemId.PlankedWall: return PlankedWall;
                case ItemId.LivingWoodWall: return LivingWoodWall;
                case ItemId.FlowerWall: return FlowerWall;
                case ItemId.JungleWall: return JungleWall;
                case ItemId.MudstoneBrickWall: return MudstoneBrickWall;
                case ItemId.BlueBrickWall: return BlueBrickWall;
                case ItemId.GreenBrickWall: return GreenBrickWall;
                case ItemId.PinkBrickWall: return PinkBrickWall;
                case ItemId.BlueSlabWall: return BlueSlabWall;
                case ItemId.GreenSlabWall: return GreenSlabWall;
                case ItemId.PinkSlabWall: return PinkSlabWall;
                case ItemId.BlueTiledWall: return BlueTiledWall;
                case ItemId.GreenTiledWall: return GreenTiledWall;
                case ItemId.PinkTiledWall: return PinkTiledWall;
                case ItemId.SnowWall: return SnowWall;
                case ItemId.CaveWall: return CaveWall;
                case ItemId.SandstoneWall: return SandstoneWall;
                case ItemId.MudWall: return MudWall;
                case ItemId.RocksWall: return RocksWall;
                case ItemId.SpiderWall: return SpiderWall;
                case ItemId.HardenedSandWall: return HardenedSandWall;
                case ItemId.HellstoneBrickWall: return HellstoneBrickWall;
                case ItemId.AmethystWall: return AmethystWall;
                case ItemId.TopazWall: return TopazWall;
                case ItemId.SaphireWall: return SaphireWall;
                case ItemId.EmeraldWall: return EmeraldWall;
                case ItemId.RubyWall: return RubyWall;
                case ItemId.DiamondWall: return DiamondWall;
                case ItemId.IronBrickWall: return IronBrickWall;
                case ItemId.GrayBrickWall: return GrayBrickWall;
                case ItemId.RedBrickWall: return RedBrickWall;
                case ItemId.BrickWall: return BrickWall;
                case ItemId.LavaWall: return LavaWall;
                case ItemId.DungeonBrickWall: return DungeonBrickWall;
                case ItemId.IceWall: return IceWall;
                case ItemId.SandWall: return SandWall;
                // IronAnvil is the first array-backed case. It has two entries, so only decorId 0
                // or 1 is valid on the index route; any higher value throws.
                case ItemId.IronAnvil: return IronAnvil[decorId];
                // Each chest table holds four pairs forming a 2x2 block, listed lower-y row first,
                // so index = row * 2 + column. Example: Chest_jungle_1 index 3 is row 1, column 1,
                // which is (4, 29).
                case ItemId.Chest_forest_1: return Chest_forest_1[decorId];
                case ItemId.Chest_jungle_1: return Chest_jungle_1[decorId];
                case ItemId.Chest_jungle_2: return Chest_jungle_2[decorId];
                case ItemId.Chest_hell_1: return Chest_hell_1[decorId];
                case ItemId.Chest_hell_2: return Chest_hell_2[decorId];
                case ItemId.Chest_dungeon_1: return Chest_dungeon_1[decorId];
                case ItemId.Chest_snow_1: return Chest_snow_1[decorId];
                case ItemId.Chest_dungeon_2: return Chest_dungeon_2[decorId];
                // Furnace and Workbench index six-entry and two-entry tables, and Campfire indexes
                // its own table; each must get a decorId below its table's length.
                case ItemId.Furnace: return Furnace[decorId];
                case ItemId.Workbench: return Workbench[decorId];
                case ItemId.Campfire: return Campfire[decorId];
                // Tree wood and leaf ids index their tables by decorId. The wood tables have nine
                // frames and the leaf tables ten, so wood decor must stay below 9 and leaf decor
                // below 10.
                case ItemId.WoodTreeBlock: return TreeWood[decorId];
                case ItemId.Leaves: return Leaves[decorId];
                // Wood, the placed block, returns the fixed column-0 pair WoodBlock.
                // WoodTreeBlock, just above, indexes TreeWood instead; the two are separate ids
                // with separate tables.
                case ItemId.Wood: return WoodBlock;
                case ItemId.RichMahoganyTreeBlock: return RichMahoganyTreeWood[decorId];
                case ItemId.RichMahoganyLeaves: return RichMahoganyLeaves[decorId];
                case ItemId.BorealWoodTreeBlock: return BorealTreeWood[decorId];
                case ItemId.BorealLeaves: return BorealLeaves[decorId];
                case ItemId.PalmWoodTreeBlock: return PalmTreeWood[decorId];
                case ItemId.PalmLeaves: return PalmLeaves[decorId];
                // Slush and the brick ids return column-0 pairs like the earlier blocks and take
                // their variants from the x shift.
                case ItemId.Slush: return SlushBlock;
                case ItemId.GrayBrick: return GrayBrick;
                case ItemId.SandstoneBrick: return SandstoneBrick;
                case ItemId.CopperBrick: return CopperBrick;
                case ItemId.IronBrick: return IronBrick;
                case ItemId.SilverBrick: return SilverBrick;
                case ItemId.GoldBrick: return GoldBrick;
                case ItemId.PlatinumBrick: return PlatinumBrick;
                case ItemId.ObsidianBrick: return ObsidianBrick;
                case ItemId.MudstoneBrick: return MudstoneBrick;
                case ItemId.IceBrick: return IceBrick;
                case ItemId.SnowBrick: return SnowBrick;
                case ItemId.RedBrick: return RedBrick;
                // Bar ids return pairs in column 63 at rows 1 to 7 and ignore decorId.
                case ItemId.CopperBar: return CopperBar;
                case ItemId.GoldBar: return GoldBar;
                case ItemId.IronBar: return IronBar;
                case ItemId.PlatinumBar: return PlatinumBar;
                case ItemId.SilverBar: return SilverBar;
                case ItemId.ObsidianBar: return ObsidianBar;
                case ItemId.HellstoneBar: return HellstoneBar;
                case ItemId.DungeonBrick: return DungeonBrick;
                // The closed and opened door states are separate ids, each with its own table of
                // three and six frames. decorId alone cannot move a door from one state to the
                // other.
                case ItemId.WoodenDoorClosed: return WoodenDoorClosed[decorId];
                case ItemId.WoodenDoorOpened: return WoodenDoorOpened[decorId];
                case ItemId.Bed: return Bed[decorId];
                case ItemId.Sawmill: return Sawmill[decorId];
                case ItemId.Loom: return Loom[decorId];
                case ItemId.Vines: return Vines[decorId];
                // Pumpkin, Coral, Starfish and Seashell return fixed pairs. PumpkinBlock, further
                // down, is a separate id whose pair sits in column 0 at row 40.
                case ItemId.Pumpkin: return Pumpkin;
                case ItemId.Coral: return Coral;
                case ItemId.Starfish: return Starfish;
                case ItemId.Seashell: return Seashell;
                case ItemId.PumpkinBlock: return PumpkinBlock;
                case ItemId.Sandstone: return Sandstone;
                case ItemId.HardenedSand: return HardenedSand;
                case ItemId.Glass: return Glass;
                case ItemId.Chain: return Chain;
                case ItemId.Cobweb: return Cobweb;
                // Cactus indexes thirteen entries and Torch three, so decorId must stay below
                // those counts on the index route.
                case ItemId.Cactus: return Cactus[decorId];
                case ItemId.Torch: return Torch[decorId];
                // Each pot id indexes its own four-entry 2x2 table, and the pots lie side by side
                // along rows 30 and 31.
                case ItemId.Pot_forest_2: return Pot_forest_2[decorId];
                case ItemId.Pot_dungeon_1: return Pot_dungeon_1[decorId];
                case ItemId.Pot_snow_1: return Pot_snow_1[decorId];
                case ItemId.Pot_desert_1: return Pot_desert_1[decorId];
                case ItemId.Pot_snow_2: return Pot_snow_2[decorId];
                case ItemId.Pot_hell_1: return Pot_hell_1[decorId];
                case ItemId.Pot_dungeon_2: return Pot_dungeon_2[decorId];
                case ItemId.Pot_forest_1: return Pot_forest_1[decorId];
                case ItemId.Pot_jungle_1: return Pot_jungle_1[decorId];
                case ItemId.Pot_jungle_2: return Pot_jungle_2[decorId];
                case ItemId.Pot_jungle_3: return Pot_jungle_3[decorId];
                case ItemId.Pot_desert_2: return Pot_desert_2[decorId];
                case ItemId.Pot_desert_3: return Pot_desert_3[decorId];
                case ItemId.Pot_hell_2: return Pot_hell_2[decorId];
                // Sunflower indexes eight frames, so decorId 0 to 7 is valid.
                case ItemId.Sunflower: return Sunflower[decorId];
                case ItemId.BlueBrick: return BlueBrick;
                case ItemId.GreenBrick: return GreenBrick;
                case ItemId.PinkBrick: return PinkBrick;
                // WoodenTable and WoodenChair resolve to the tables named Table and Chair.
                case ItemId.WoodenTable: return Table[decorId];
                case ItemId.WoodenChair: return Chair[decorId];
                case ItemId.Banner: return Banner[decorId];
                case ItemId.Statue: return Statue[decorId];
                case ItemId.GreenGrass: return GreenGrass;
                case ItemId.JungleGrass: return JungleGrass;
                case ItemId.CopperChandelier: return CopperChandelier[decorId];
                case ItemId.Hellstone: return Hellstone;
                case ItemId.AshBlock: return AshBlock;
                case ItemId.HellstoneBrick: return HellstoneBrick;
                case ItemId.SiltBlock: return SiltBlock;
                // WoodenPlatform indexes four pairs. WoodenBeam and Bottle next to it return fixed
                // pairs and ignore decorId.
                case ItemId.WoodenPlatform: return WoodenPlatform[decorId];
                case ItemId.WoodenBeam: return WoodenBeam;
                case ItemId.Bottle: return Bottle;
                case ItemId.Bookcase: return Bookcase[decorId];
                case ItemId.GrandfatherClock: return GrandfatherClock[decorId];
                case ItemId.Book: return Book[decorId];
                // The twelve snow ground decos are single cells along row 6 at x 18 to 29, and
                // they ignore decorId.
                case ItemId.SnowGroundDecos1x1_1: return SnowGroundDecos1x1_1;
                case ItemId.SnowGroundDecos1x1_2: return SnowGroundDecos1x1_2;
                case ItemId.SnowGroundDecos1x1_3: return SnowGroundDecos1x1_3;
                case ItemId.SnowGroundDecos1x1_4: return SnowGroundDecos1x1_4;
                case ItemId.SnowGroundDecos1x1_5: return SnowGroundDecos1x1_5;
                case ItemId.SnowGroundDecos1x1_6: return SnowGroundDecos1x1_6;
                case ItemId.SnowGroundDecos1x1_7: return SnowGroundDecos1x1_7;
                case ItemId.SnowGroundDecos1x1_8: return SnowGroundDecos1x1_8;
                case ItemId.SnowGroundDecos1x1_9: return SnowGroundDecos1x1_9;
                case ItemId.SnowGroundDecos1x1_10: return SnowGroundDecos1x1_10;
                case ItemId.SnowGroundDecos1x1_11: return SnowGroundDecos1x1_11;
                case ItemId.SnowGroundDecos1x1_12: return SnowGroundDecos1x1_12;
                // The 2x1 snow decos index two-entry tables, where decorId 0 is the left cell and
                // 1 the right.
                case ItemId.SnowDecos2x1_1: return SnowDecos2x1_1[decorId];
                case ItemId.SnowDecos2x1_2: return SnowDecos2x1_2[decorId];
                case ItemId.SnowDecos2x1_3: return SnowDecos2x1_3[decorId];
                case ItemId.SnowDecos2x1_4: return SnowDecos2x1_4[decorId];
                case ItemId.SnowDecos2x1_5: return SnowDecos2x1_5[decorId];
                case ItemId.SnowDecos2x1_6: return SnowDecos2x1_6[decorId];
                // Every 3x2 deco table has six entries, lower-y row first, with index = row * 3 +
                // column, so decorId runs from 0 to 5.
                case ItemId.SnowDecos3x2_1: return SnowDecos3x2_1[decorId];
                case ItemId.SnowDecos3x2_2: return SnowDecos3x2_2[decorId];
                case ItemId.SnowDecos3x2_3: return SnowDecos3x2_3[decorId];
                case ItemId.SnowDecos3x2_4: return SnowDecos3x2_4[decorId];
                case ItemId.SnowDecos3x2_5: return SnowDecos3x2_5[decorId];
                case ItemId.SnowDecos3x2_6: return SnowDecos3x2_6[decorId];
                case ItemId.WoodDecos3x2_1: return WoodDecos3x2_1[decorId];
                case ItemId.WoodDecos3x2_2: return WoodDecos3x2_2[decorId];
                case ItemId.WoodDecos3x2_3: return WoodDecos3x2_3[decorId];
                case ItemId.WoodDecos2x1_1: return WoodDecos2x1_1[decorId];
                case ItemId.WoodDecos2x1_2: return WoodDecos2x1_2[decorId];
                case ItemId.WoodDecos2x1_3: return WoodDecos2x1_3[decorId];
                case ItemId.JungleDecos3x2_1: return JungleDecos3x2_1[decorId];
                case ItemId.JungleDecos3x2_2: return JungleDecos3x2_2[decorId];
                case ItemId.JungleDecos3x2_3: return JungleDecos3x2_3[decorId];
                case ItemId.JungleDecos3x2_4: return JungleDecos3x2_4[decorId];
                case ItemId.JungleDecos3x2_5: return JungleDecos3x2_5[decorId];
                case ItemId.JungleDecos3x2_6: return JungleDecos3x2_6[decorId];
                case ItemId.Decos3x2_1: return Decos3x2_1[decorId];
                case ItemId.Decos3x2_2: return Decos3x2_2[decorId];
                case ItemId.Decos3x2_3: return Decos3x2_3[decorId];
                case ItemId.Decos3x2_4: return Decos3x2_4[decorId];
                case ItemId.Decos3x2_5: return Decos3x2_5[decorId];
                case ItemId.Decos3x2_6: return Decos3x2_6[decorId];
                // The 1x1 decos return fixed pairs on row 0 and ignore decorId.
                case ItemId.Decos1x1_1: return Decos1x1_1;
                case ItemId.Decos1x1_2: return Decos1x1_2;
                case ItemId.Decos1x1_3: return Decos1x1_3;
                case ItemId.Decos1x1_4: return Decos1x1_4;
                case ItemId.Decos1x1_5: return Decos1x1_5;
                case ItemId.Decos1x1_6: return Decos1x1_6;
                case ItemId.Decos2x1_1: return Decos2x1_1[decorId];
                case ItemId.Decos2x1_2: return Decos2x1_2[decorId];
                case ItemId.Decos2x1_3: return Decos2x1_3[decorId];
                case ItemId.Decos2x1_4: return Decos2x1_4[decorId];
                case ItemId.Decos2x1_5: return Decos2x1_5[decorId];
                case ItemId.Decos2x1_6: return Decos2x1_6[decorId];
                // The underground 3x2 ids _1 to _12 each index a six-entry table, like the other
                // 3x2 families.
                case ItemId.UndergroundDecos3x2_1: return UndergroundDecos3x2_1[decorId];
                case ItemId.UndergroundDecos3x2_2: return UndergroundDecos3x2_2[decorId];
                case ItemId.UndergroundDecos3x2_3: return UndergroundDecos3x2_3[decorId];
                case ItemId.UndergroundDecos3x2_4: return UndergroundDecos3x2_4[decorId];
                case ItemId.UndergroundDecos3x2_5: return UndergroundDecos3x2_5[decorId];
                case ItemId.UndergroundDecos3x2_6: return UndergroundDecos3x2_6[decorId];
                case ItemId.UndergroundDecos3x2_7: return UndergroundDecos3x2_7[decorId];
                case ItemId.UndergroundDecos3x2_8: return UndergroundDecos3x2_8[decorId];
                case ItemId.UndergroundDecos3x2_9: return UndergroundDecos3x2_9[decorId];
                case ItemId.UndergroundDecos3x2_10: return UndergroundDecos3x2_10[decorId];
                case ItemId.UndergroundDecos3x2_11: return UndergroundDecos3x2_11[decorId];
                case ItemId.UndergroundDecos3x2_12: return UndergroundDecos3x2_12[decorId];
                case ItemId.RuinDecos3x2_1: return RuinDecos3x2_1[decorId];
                case ItemId.RuinDecos3x2_2: return RuinDecos3x2_2[decorId];
                case ItemId.RuinDecos3x2_3: return RuinDecos3x2_3[decorId];
                case ItemId.DirtDecos1x1_1: return DirtDecos1x1_1;
                case ItemId.DirtDecos1x1_2: return DirtDecos1x1_2;
                case ItemId.DirtDecos1x1_3: return DirtDecos1x1_3;
                case ItemId.DirtDecos1x1_4: return DirtDecos1x1_4;
                case ItemId.DirtDecos1x1_5: return DirtDecos1x1_5;
                case ItemId.DirtDecos1x1_6: return DirtDecos1x1_6;
                // Web decos come in three shapes: 3x2 and 2x1 ids index tables, and 1x1 ids return
                // fixed pairs.
                case ItemId.WebDecos3x2_1: return WebDecos3x2_1[decorId];
                case ItemId.WebDecos3x2_2: return WebDecos3x2_2[decorId];
                case ItemId.WebDecos3x2_3: return WebDecos3x2_3[decorId];
                case ItemId.WebDecos3x2_4: return WebDecos3x2_4[decorId];
                case ItemId.WebDecos3x2_5: return WebDecos3x2_5[decorId];
                case ItemId.WebDecos2x1_1: return WebDecos2x1_1[decorId];
                case ItemId.WebDecos2x1_2: return WebDecos2x1_2[decorId];
                case ItemId.WebDecos2x1_3: return WebDecos2x1_3[decorId];
                case ItemId.WebDecos2x1_4: return WebDecos2x1_4[decorId];
                case ItemId.WebDecos2x1_5: return WebDecos2x1_5[decorId];
                case ItemId.WebDecos2x1_6: return WebDecos2x1_6[decorId];
                case ItemId.WebDecos2x1_7: return WebDecos2x1_7[decorId];
                case ItemId.WebDecos1x1_1: return WebDecos1x1_1;
                case ItemId.WebDecos1x1_2: return WebDecos1x1_2;
                case ItemId.WebDecos1x1_3: return WebDecos1x1_3;
                case ItemId.WebDecos1x1_4: return WebDecos1x1_4;
                case ItemId.WebDecos1x1_5: return WebDecos1x1_5;
                case ItemId.WebDecos1x1_6: return WebDecos1x1_6;
                case ItemId.BonesDecos3x2_1: return BonesDecos3x2_1[decorId];
                case ItemId.BonesDecos3x2_2: return BonesDecos3x2_2[decorId];
                case ItemId.BonesDecos3x2_3: return BonesDecos3x2_3[decorId];
                case ItemId.BonesDecos3x2_4: return BonesDecos3x2_4[decorId];
                case ItemId.BonesDecos3x2_5: return BonesDecos3x2_5[decorId];
                case ItemId.BonesDecos3x2_6: return BonesDecos3x2_6[decorId];
                case ItemId.BonesDecos3x2_7: return BonesDecos3x2_7[decorId];
                case ItemId.BonesDecos2x1_1: return BonesDecos2x1_1[decorId];
                case ItemId.BonesDecos2x1_2: return BonesDecos2x1_2[decorId];
                case ItemId.BonesDecos2x1_3: return BonesDecos2x1_3[decorId];
                case ItemId.BonesDecos2x1_4: return BonesDecos2x1_4[decorId];
                case ItemId.BonesDecos2x1_5: return BonesDecos2x1_5[decorId];
                // The battlefield decos are all 1x1 and return fixed pairs on row 8.
                case ItemId.BattlefieldDecos1x1_1: return BattlefieldDecos1x1_1;
                case ItemId.BattlefieldDecos1x1_2: return BattlefieldDecos1x1_2;
                case ItemId.BattlefieldDecos1x1_3: return BattlefieldDecos1x1_3;
                case ItemId.BattlefieldDecos1x1_4: return BattlefieldDecos1x1_4;
                case ItemId.BattlefieldDecos1x1_5: return BattlefieldDecos1x1_5;
                case ItemId.BattlefieldDecos1x1_6: return BattlefieldDecos1x1_6;
                case ItemId.BattlefieldDecos1x1_7: return BattlefieldDecos1x1_7;
                case ItemId.BattlefieldDecos1x1_8: return BattlefieldDecos1x1_8;
                case ItemId.BattlefieldDecos1x1_9: return BattlefieldDecos1x1_9;
                case ItemId.BattlefieldDecos1x1_10: return BattlefieldDecos1x1_10;
                case ItemId.HellDecos3x2_1: return HellDecos3x2_1[decorId];
                case ItemId.HellDecos3x2_2: return HellDecos3x2_2[decorId];
                case ItemId.HellDecos3x2_3: return HellDecos3x2_3[decorId];
                // Small stalactites and stalagmites return fixed pairs on row 25. The large ones
                // further down index two-entry tables on rows 23 and 24.
                case ItemId.SmallStoneStalactites_1: return SmallStoneStalactites_1;
                case ItemId.SmallStoneStalactites_2: return SmallStoneStalactites_2;
                case ItemId.SmallStoneStalactites_3: return SmallStoneStalactites_3;
                case ItemId.SmallStoneStalagmites_1: return SmallStoneStalagmites_1;
                case ItemId.SmallStoneStalagmites_2: return SmallStoneStalagmites_2;
                case ItemId.SmallStoneStalagmites_3: return SmallStoneStalagmites_3;
                case ItemId.LargeStoneStalactites_1: return LargeStoneStalactites_1[decorId];
                case ItemId.LargeStoneStalactites_2: return LargeStoneStalactites_2[decorId];
                case ItemId.LargeStoneStalactites_3: return LargeStoneStalactites_3[decorId];
                case ItemId.LargeStoneStalagmites_1: return LargeStoneStalagmites_1[decorId];
                case ItemId.LargeStoneStalagmites_2: return LargeStoneStalagmites_2[decorId];
                case ItemId.LargeStoneStalagmites_3: return LargeStoneStalagmites_3[decorId];
                case ItemId.SmallSandstoneStalactites_1: return SmallSandstoneStalactites_1;
                case ItemId.SmallSandstoneStalactites_2: return SmallSandstoneStalactites_2;
                case ItemId.SmallSandstoneStalactites_3: return SmallSandstoneStalactites_3;
                case ItemId.SmallSandstoneStalagmites_1: return SmallSandstoneStalagmites_1;
                case ItemId.SmallSandstoneStalagmites_2: return SmallSandstoneStalagmites_2;
                case ItemId.SmallSandstoneStalagmites_3: return SmallSandstoneStalagmites_3;
                case ItemId.LargeSandstoneStalactites_1: return LargeSandstoneStalactites_1[decorId];
                case ItemId.LargeSandstoneStalactites_2: return LargeSandstoneStalactites_2[decorId];
                case ItemId.LargeSandstoneStalactites_3: return LargeSandstoneStalactites_3[decorId];
                case ItemId.LargeSandstoneStalagmites_1: return LargeSandstoneStalagmites_1[decorId];
                case ItemId.LargeSandstoneStalagmites_2: return LargeSandstoneStalagmites_2[decorId];
                case ItemId.LargeSandstoneStalagmites_3: return LargeSandstoneStalagmites_3[decorId];
                case ItemId.SmallMarbleStalactites_1: return SmallMarbleStalactites_1;
                case ItemId.SmallMarbleStalactites_2: return SmallMarbleStalactites_2;
                case ItemId.SmallMarbleStalactites_3: return SmallMarbleStalactites_3;
                case ItemId.SmallMarbleStalagmites_1: return SmallMarbleStalagmites_1;
                case ItemId.SmallMarbleStalagmites_2: return SmallMarbleStalagmites_2;
                case ItemId.SmallMarbleStalagmites_3: return SmallMarbleStalagmites_3;
                case ItemId.LargeMarbleStalactites_1: return LargeMarbleStalactites_1[decorId];
                case ItemId.LargeMarbleStalactites_2: return LargeMarbleStalactites_2[decorId];
                case ItemId.LargeMarbleStalactites_3: return LargeMarbleStalactites_3[decorId];
                case ItemId.LargeMarbleStalagmites_1: return LargeMarbleStalagmites_1[decorId];
                case ItemId.LargeMarbleStalagmites_2: return LargeMarbleStalagmites_2[decorId];
                case ItemId.LargeMarbleStalagmites_3: return LargeMarbleStalagmites_3[decorId];
                case ItemId.SmallGraniteStalactites_1: return SmallGraniteStalactites_1;
                case ItemId.SmallGraniteStalactites_2: return SmallGraniteStalactites_2;
                case ItemId.SmallGraniteStalactites_3: return SmallGraniteStalactites_3;
                case ItemId.SmallGraniteStalagmites_1: return SmallGraniteStalagmites_1;
                case ItemId.SmallGraniteStalagmites_2: return SmallGraniteStalagmites_2;
                case ItemId.SmallGraniteStalagmites_3: return SmallGraniteStalagmites_3;
                case ItemId.LargeGraniteStalactites_1: return LargeGraniteStalactites_1[decorId];
                case ItemId.LargeGraniteStalactites_2: return LargeGraniteStalactites_2[decorId];
                case ItemId.LargeGraniteStalactites_3: return LargeGraniteStalactites_3[decorId];
                case ItemId.LargeGraniteStalagmites_1: return LargeGraniteStalagmites_1[decorId];
                case ItemId.LargeGraniteStalagmites_2: return LargeGraniteStalagmites_2[decorId];
                case ItemId.LargeGraniteStalagmites_3: return LargeGraniteStalagmites_3[decorId];
                // The snow stalactite ids read the fields named SmallIciclesStalactites and
                // LargeIciclesStalactites; there are no snow-named fields. Only stalactites exist
                // for this material.
                case ItemId.SmallSnowStalactites_1: return SmallIciclesStalactites_1;
                case ItemId.SmallSnowStalactites_2: return SmallIciclesStalactites_2;
                case ItemId.SmallSnowStalactites_3: return SmallIciclesStalactites_3;
                case ItemId.LargeSnowStalactites_1: return LargeIciclesStalactites_1[decorId];
                case ItemId.LargeSnowStalactites_2: return LargeIciclesStalactites_2[decorId];
                case ItemId.LargeSnowStalactites_3: return LargeIciclesStalactites_3[decorId];
                // The dungeon 3x2 ids _1 to _11 each index a six-entry table.
                case ItemId.DungeonDecos3x2_1: return DungeonDecos3x2_1[decorId];
                case ItemId.DungeonDecos3x2_2: return DungeonDecos3x2_2[decorId];
                case ItemId.DungeonDecos3x2_3: return DungeonDecos3x2_3[decorId];
                case ItemId.DungeonDecos3x2_4: return DungeonDecos3x2_4[decorId];
                case ItemId.DungeonDecos3x2_5: return DungeonDecos3x2_5[decorId];
                case ItemId.DungeonDecos3x2_6: return DungeonDecos3x2_6[decorId];
                case ItemId.DungeonDecos3x2_7: return DungeonDecos3x2_7[decorId];
                case ItemId.DungeonDecos3x2_8: return DungeonDecos3x2_8[decorId];
                case ItemId.DungeonDecos3x2_9: return DungeonDecos3x2_9[decorId];
                case ItemId.DungeonDecos3x2_10: return DungeonDecos3x2_10[decorId];
                case ItemId.DungeonDecos3x2_11: return DungeonDecos3x2_11[decorId];
                case ItemId.DungeonDecos2x1_1: return DungeonDecos2x1_1[decorId];
                case ItemId.DungeonDecos2x1_2: return DungeonDecos2x1_2[decorId];
                // CrystalHeart indexes a four-entry 2x2 table, and Rope indexes sixteen frames, so
                // Rope's decorId must stay below 16.
                case ItemId.CrystalHeart: return CrystalHeart[decorId];
                case ItemId.Rope: return Rope[decorId];
                // Any id without a case returns (0, 0), whatever decorId is, and does not throw.
                default: return new Vector2i(0, 0);
            }
        }
        /// <summary>
        /// Block pairs sit in column 0, one row per block, counting down from Dirt at row 63 to
        /// SiltBlock at row 8. The shift route adds the variant to x, so each pair is the left end
        /// of that block's row of variants.
        /// </summary>
        private static readonly Vector2i Dirt = new Vector2i(0, 63);
        private static readonly Vector2i GreenGrassBlock = new Vector2i(0, 62);
        private static readonly Vector2i Stone = new Vector2i(0, 61);
        private static readonly Vector2i Sand = new Vector2i(0, 60);
        /// <summary>
        /// Water shares the block column, but no switch case returns it. Only the Liquid branch of
        /// the TileData overload reads it, as the base for the water offset.
        /// </summary>
        private static readonly Vector2i Water = new Vector2i(0, 59);
        private static readonly Vector2i CopperOre = new Vector2i(0, 58);
        private static readonly Vector2i IronOre = new Vector2i(0, 57);
        private static readonly Vector2i SilverOre = new Vector2i(0, 56);
        private static readonly Vector2i GoldOre = new Vector2i(0, 55);
        private static readonly Vector2i PlatinumOre = new Vector2i(0, 54);
        private static readonly Vector2i ObsidianOre = new Vector2i(0, 53);
        private static readonly Vector2i Marble = new Vector2i(0, 52);
        private static readonly Vector2i Granite = new Vector2i(0, 51);
        private static readonly Vector2i AmethystOre = new Vector2i(0, 50);
        private static readonly Vector2i TopazOre = new Vector2i(0, 49);
        private static readonly Vector2i SapphireOre = new Vector2i(0, 48);
        private static readonly Vector2i EmeraldOre = new Vector2i(0, 47);
        private static readonly Vector2i RubyOre = new Vector2i(0, 46);
        private static readonly Vector2i DiamondOre = new Vector2i(0, 45);
        private static readonly Vector2i Ice = new Vector2i(0, 44);
        private static readonly Vector2i Snow = new Vector2i(0, 43);
        private static readonly Vector2i JungleGrassBlock = new Vector2i(0, 42);
        private static readonly Vector2i SnowGrassBlock = new Vector2i(0, 41);
        private static readonly Vector2i PumpkinBlock = new Vector2i(0, 40);
        private static readonly Vector2i Clay = new Vector2i(0, 39);
        private static readonly Vector2i Mud = new Vector2i(0, 38);
        private static readonly Vector2i WoodBlock = new Vector2i(0, 37);
        private static readonly Vector2i BlueBrick = new Vector2i(0, 36);
        private static readonly Vector2i GreenBrick = new Vector2i(0, 35);
        private static readonly Vector2i PinkBrick = new Vector2i(0, 34);
        private static readonly Vector2i GrayBrick = new Vector2i(0, 33);
        private static readonly Vector2i SandstoneBrick = new Vector2i(0, 32);
        private static readonly Vector2i CopperBrick = new Vector2i(0, 31);
        private static readonly Vector2i IronBrick = new Vector2i(0, 30);
        private static readonly Vector2i SilverBrick = new Vector2i(0, 29);
        private static readonly Vector2i GoldBrick = new Vector2i(0, 28);
        private static readonly Vector2i PlatinumBrick = new Vector2i(0, 27);
        private static readonly Vector2i ObsidianBrick = new Vector2i(0, 26);
        private static readonly Vector2i MudstoneBrick = new Vector2i(0, 25);
        private static readonly Vector2i IceBrick = new Vector2i(0, 24);
        private static readonly Vector2i SnowBrick = new Vector2i(0, 23);
        private static readonly Vector2i RedBrick = new Vector2i(0, 22);
        private static readonly Vector2i Sandstone = new Vector2i(0, 21);
        private static readonly Vector2i HardenedSand = new Vector2i(0, 20);
        private static readonly Vector2i SlushBlock = new Vector2i(0, 19);
        private static readonly Vector2i Glass = new Vector2i(0, 18);
        private static readonly Vector2i Cobweb = new Vector2i(0, 17);
        private static readonly Vector2i Chain = new Vector2i(0, 16);
        private static readonly Vector2i LivingWood = new Vector2i(0, 15);
        private static readonly Vector2i LeafBlock = new Vector2i(0, 14);
        /// <summary>
        /// Lava, like Water, is read only by the Liquid branch. Example: TileDecorId 2 gives (0,
        /// 13) + (2, 0) = (2, 13).
        /// </summary>
        private static readonly Vector2i Lava = new Vector2i(0, 13);
        private static readonly Vector2i DungeonBrick = new Vector2i(0, 12);
        private static readonly Vector2i Hellstone = new Vector2i(0, 11);
        private static readonly Vector2i AshBlock = new Vector2i(0, 10);
        private static readonly Vector2i HellstoneBrick = new Vector2i(0, 9);
        /// <summary>
        /// SiltBlock at row 8 ends the column-0 block run; rows 0 to 7 of column 0 hold no block
        /// pair.
        /// </summary>
        private static readonly Vector2i SiltBlock = new Vector2i(0, 8);

        /// <summary>
        /// Wall pairs restart at row 31 and count down column 0 to BlueBrickWall at row 1. They
        /// then continue in column 16 from row 31 down to row 11. These numbers repeat block pairs,
        /// so a wall pair and a block pair with the same values are told apart only by which id
        /// produced them.
        /// </summary>
        private static readonly Vector2i DirtWall = new Vector2i(0, 31);
        private static readonly Vector2i GrassWall = new Vector2i(0, 30);
        private static readonly Vector2i StoneWall = new Vector2i(0, 29);
        private static readonly Vector2i WoodWall = new Vector2i(0, 28);
        private static readonly Vector2i AmethystWall = new Vector2i(0, 27);
        private static readonly Vector2i TopazWall = new Vector2i(0, 26);
        private static readonly Vector2i SaphireWall = new Vector2i(0, 25);
        private static readonly Vector2i EmeraldWall = new Vector2i(0, 24);
        private static readonly Vector2i RubyWall = new Vector2i(0, 23);
        private static readonly Vector2i DiamondWall = new Vector2i(0, 22);
        private static readonly Vector2i GraniteWall = new Vector2i(0, 21);
        private static readonly Vector2i MarbleWall = new Vector2i(0, 20);
        private static readonly Vector2i GlassWall = new Vector2i(0, 19);
        private static readonly Vector2i PumpkinWall = new Vector2i(0, 18);
        private static readonly Vector2i SandstoneBrickWall = new Vector2i(0, 17);
        private static readonly Vector2i CopperBrickWall = new Vector2i(0, 16);
        private static readonly Vector2i IronBrickWall = new Vector2i(0, 15);
        private static readonly Vector2i SilverBrickWall = new Vector2i(0, 14);
        private static readonly Vector2i GoldBrickWall = new Vector2i(0, 13);
        private static readonly Vector2i PlatinumBrickWall = new Vector2i(0, 12);
        private static readonly Vector2i ObsidianBrickWall = new Vector2i(0, 11);
        private static readonly Vector2i SnowBrickWall = new Vector2i(0, 10);
        private static readonly Vector2i IceBrickWall = new Vector2i(0, 9);
        private static readonly Vector2i PlankedWall = new Vector2i(0, 8);
        private static readonly Vector2i LivingWoodWall = new Vector2i(0, 7);
        private static readonly Vector2i FlowerWall = new Vector2i(0, 6);
        private static readonly Vector2i JungleWall = new Vector2i(0, 5);
        private static readonly Vector2i MudstoneBrickWall = new Vector2i(0, 4);
        private static readonly Vector2i GrayBrickWall = new Vector2i(0, 3);
        private static readonly Vector2i RedBrickWall = new Vector2i(0, 2);
        private static readonly Vector2i BlueBrickWall = new Vector2i(0, 1);
        /// <summary>
        /// Column 16 holds the second run of walls. Under the Wall branch's x shift, a column-16
        /// wall with WallDecorId 16 reaches x 32.
        /// </summary>
        private static readonly Vector2i PinkBrickWall = new Vector2i(16, 31);
        private static readonly Vector2i BlueSlabWall = new Vector2i(16, 30);
        private static readonly Vector2i GreenSlabWall = new Vector2i(16, 29);
        private static readonly Vector2i PinkSlabWall = new Vector2i(16, 28);
        private static readonly Vector2i BlueTiledWall = new Vector2i(16, 27);
        private static readonly Vector2i GreenTiledWall = new Vector2i(16, 26);
        private static readonly Vector2i PinkTiledWall = new Vector2i(16, 25);
        private static readonly Vector2i SnowWall = new Vector2i(16, 24);
        private static readonly Vector2i CaveWall = new Vector2i(16, 23);
        private static readonly Vector2i SandstoneWall = new Vector2i(16, 22);
        private static readonly Vector2i MudWall = new Vector2i(16, 21);
        private static readonly Vector2i RocksWall = new Vector2i(16, 20);
        private static readonly Vector2i HardenedSandWall = new Vector2i(16, 19);
        private static readonly Vector2i BrickWall = new Vector2i(16, 18);
        private static readonly Vector2i LavaWall = new Vector2i(16, 17);
        private static readonly Vector2i SpiderWall = new Vector2i(16, 16);
        private static readonly Vector2i DungeonBrickWall = new Vector2i(16, 15);
        private static readonly Vector2i IceWall = new Vector2i(16, 14);
        private static readonly Vector2i HellstoneBrickWall = new Vector2i(16, 13);
        private static readonly Vector2i SandWall = new Vector2i(16, 12);
        /// <summary>
        /// GreenBrickWall at (16, 11) ends the column-16 run; its case sits among the brick walls
        /// in the switch, not next to the other column-16 ids.
        /// </summary>
        private static readonly Vector2i GreenBrickWall = new Vector2i(16, 11);
        /// <summary>
        /// Nine frames cover columns 3 to 5 of rows 15 to 17, but not in row-major order. Indices 0
        /// and 1 are (4, 16) and (4, 17), indices 2 to 4 run down column 3, index 5 is (4, 15), and
        /// indices 6 to 8 run down column 5. The other wood tables repeat this order shifted 7, 14
        /// and 21 columns right.
        /// </summary>
        private static readonly Vector2i[] TreeWood = new Vector2i[]
        {
            new Vector2i(4, 16),
            new Vector2i(4, 17),
            new Vector2i(3, 15),
            new Vector2i(3, 16),
            new Vector2i(3, 17),
            new Vector2i(4, 15),
            new Vector2i(5, 15),
            new Vector2i(5, 16),
            new Vector2i(5, 17),
        };

        /// <summary>
        /// Indices 0 to 8 cover columns 0 to 2 of rows 15 to 17 in row-major order, with index = (y
        /// - 15) * 3 + x. Index 9 is an extra pair at (6, 16), just right of the wood block.
        /// Example: index 5 is row 1, column 2, which is (2, 16).
        /// </summary>
        private static readonly Vector2i[] Leaves = new Vector2i[]
        {
            new Vector2i(0, 15),
            new Vector2i(1, 15),
            new Vector2i(2, 15),
            new Vector2i(0, 16),
            new Vector2i(1, 16),
            new Vector2i(2, 16),
            new Vector2i(0, 17),
            new Vector2i(1, 17),
            new Vector2i(2, 17),
            new Vector2i(6, 16),
        };

        /// <summary>
        /// Rich mahogany wood follows the TreeWood order moved 7 columns right, to columns 10 to
        /// 12. Example: index 2 is (10, 15), which is TreeWood's (3, 15) plus 7 in x.
        /// </summary>
        private static readonly Vector2i[] RichMahoganyTreeWood = new Vector2i[]
        {
            new Vector2i(11, 16),
            new Vector2i(11, 17),
            new Vector2i(10, 15),
            new Vector2i(10, 16),
            new Vector2i(10, 17),
            new Vector2i(11, 15),
            new Vector2i(12, 15),
            new Vector2i(12, 16),
            new Vector2i(12, 17),
        };

        /// <summary>
        /// Rich mahogany leaves follow the Leaves layout moved 7 columns right, to columns 7 to 9,
        /// and the tenth entry is at (13, 16).
        /// </summary>
        private static readonly Vector2i[] RichMahoganyLeaves = new Vector2i[]
        {
            new Vector2i(7, 15),
            new Vector2i(8, 15),
            new Vector2i(9, 15),
            new Vector2i(7, 16),
            new Vector2i(8, 16),
            new Vector2i(9, 16),
            new Vector2i(7, 17),
            new Vector2i(8, 17),
            new Vector2i(9, 17),
            new Vector2i(13, 16),
        };

        /// <summary>
        /// Boreal wood follows the TreeWood order moved 14 columns right, to columns 17 to 19.
        /// Example: index 0 is (18, 16).
        /// </summary>
        private static readonly Vector2i[] BorealTreeWood = new Vector2i[]
        {
            new Vector2i(18, 16),
            new Vector2i(18, 17),
            new Vector2i(17, 15),
            new Vector2i(17, 16),
            new Vector2i(17, 17),
            new Vector2i(18, 15),
            new Vector2i(19, 15),
            new Vector2i(19, 16),
            new Vector2i(19, 17),
        };

        /// <summary>
        /// Boreal leaves follow the Leaves layout at columns 14 to 16, and the tenth entry is at
        /// (20, 16).
        /// </summary>
        private static readonly Vector2i[] BorealLeaves = new Vector2i[]
        {
            new Vector2i(14, 15),
            new Vector2i(15, 15),
            new Vector2i(16, 15),
            new Vector2i(14, 16),
            new Vector2i(15, 16),
            new Vector2i(16, 16),
            new Vector2i(14, 17),
            new Vector2i(15, 17),
            new Vector2i(16, 17),
            new Vector2i(20, 16),
        };

        /// <summary>
        /// Palm wood follows the TreeWood order moved 21 columns right, to columns 24 to 26.
        /// Example: index 5 is (25, 15).
        /// </summary>
        private static readonly Vector2i[] PalmTreeWood = new Vector2i[]
        {
            new Vector2i(25, 16),
            new Vector2i(25, 17),
            new Vector2i(24, 15),
            new Vector2i(24, 16),
            new Vector2i(24, 17),
            new Vector2i(25, 15),
            new Vector2i(26, 15),
            new Vector2i(26, 16),
            new Vector2i(26, 17),
        };

        /// <summary>
        /// Palm leaves fill columns 21 to 23 of rows 15 to 17 in row-major order for indices 0 to
        /// 8, and index 9 is the extra pair (24, 17).
        /// </summary>
        private static readonly Vector2i[] PalmLeaves = new Vector2i[]
        {
            new Vector2i(21, 15),
            new Vector2i(22, 15),
            new Vector2i(23, 15),
            new Vector2i(21, 16),
            new Vector2i(22, 16),
            new Vector2i(23, 16),
            new Vector2i(21, 17),
            new Vector2i(22, 17),
            new Vector2i(23, 17),
            new Vector2i(24, 17),
        };

        /// <summary>
        /// Thirteen frames. Indices 0 to 2 run down column 26 over rows 15 to 17, and index 3 is
        /// (30, 17). Indices 4 to 12 run down columns 27, 28 and 29 in turn, so for i from 4 on, x
        /// = 27 + (i - 4) / 3 and y = 15 + (i - 4) % 3. Example: index 10 gives 6 / 3 = 2 and 6 % 3
        /// = 0, which is (29, 15).
        /// </summary>
        private static readonly Vector2i[] Cactus = new Vector2i[]
        {
            new Vector2i(26, 15),
            new Vector2i(26, 16),
            new Vector2i(26, 17),
            new Vector2i(30, 17),
            new Vector2i(27, 15),
            new Vector2i(27, 16),
            new Vector2i(27, 17),
            new Vector2i(28, 15),
            new Vector2i(28, 16),
            new Vector2i(28, 17),
            new Vector2i(29, 15),
            new Vector2i(29, 16),
            new Vector2i(29, 17),
        };
        /// <summary>
        /// Bars occupy column 63, one row each, from CopperBar at row 7 down to HellstoneBar at row
        /// 1.
        /// </summary>
        private static readonly Vector2i CopperBar = new Vector2i(63, 7);
        private static readonly Vector2i IronBar = new Vector2i(63, 6);
        private static readonly Vector2i SilverBar = new Vector2i(63, 5);
        private static readonly Vector2i GoldBar = new Vector2i(63, 4);
        private static readonly Vector2i PlatinumBar = new Vector2i(63, 3);
        private static readonly Vector2i ObsidianBar = new Vector2i(63, 2);
        private static readonly Vector2i HellstoneBar = new Vector2i(63, 1);
        /// <summary>
        /// These herb pairs, together with Mushroom, Waterleaf, Shiverthorn and Starfish, fill the
        /// 3x3 block at columns 27 to 29 and rows 2 to 4 exactly once.
        /// </summary>
        private static readonly Vector2i Blinkroot = new Vector2i(29, 3);
        private static readonly Vector2i Daybloom = new Vector2i(27, 4);
        private static readonly Vector2i Moonglow = new Vector2i(27, 3);
        private static readonly Vector2i JungleRose = new Vector2i(28, 3);
        private static readonly Vector2i Fireblossom = new Vector2i(28, 4);

        /// <summary>
        /// Vines has three frames along row 1 at x 27 to 29, so index = x - 27; decorId 3 or more
        /// throws.
        /// </summary>
        private static readonly Vector2i[] Vines = new Vector2i[]
        {
            new Vector2i(27, 1),
            new Vector2i(28, 1),
            new Vector2i(29, 1),
        };
        /// <summary>
        /// The grass decos take the last column used by the decos, x 31, at rows 0 and 1.
        /// </summary>
        private static readonly Vector2i JungleGrass = new Vector2i(31, 0);
        private static readonly Vector2i GreenGrass = new Vector2i(31, 1);
        private static readonly Vector2i Mushroom = new Vector2i(27, 2);
        private static readonly Vector2i Waterleaf = new Vector2i(28, 2);
        private static readonly Vector2i Shiverthorn = new Vector2i(29, 2);
        private static readonly Vector2i Pumpkin = new Vector2i(30, 1);
        private static readonly Vector2i Starfish = new Vector2i(29, 4);
        private static readonly Vector2i Seashell = new Vector2i(30, 6);
        private static readonly Vector2i Coral = new Vector2i(31, 6);
        /// <summary>
        /// WoodenBeam and Bottle are fixed pairs in column 2, directly below the two Chair frames
        /// at rows 19 and 20.
        /// </summary>
        private static readonly Vector2i WoodenBeam = new Vector2i(2, 22);
        private static readonly Vector2i Bottle = new Vector2i(2, 21);

        /// <summary>
        /// Eight frames form a block 2 wide and 4 tall in columns 30 and 31, rows 2 to 5, lower-y
        /// row first: index = (y - 2) * 2 + (x - 30). Example: index 5 is (31, 4).
        /// </summary>
        private static readonly Vector2i[] Sunflower = new Vector2i[]
        {
            new Vector2i(30, 2),
            new Vector2i(31, 2),
            new Vector2i(30, 3),
            new Vector2i(31, 3),
            new Vector2i(30, 4),
            new Vector2i(31, 4),
            new Vector2i(30, 5),
            new Vector2i(31, 5),
        };

        /// <summary>
        /// Ten frames form a block 2 wide and 5 tall in columns 0 and 1, rows 18 to 22, with index
        /// = (y - 18) * 2 + x. Example: index 7 is (1, 21).
        /// </summary>
        private static readonly Vector2i[] GrandfatherClock = new Vector2i[]
        {
            new Vector2i(0, 18),
            new Vector2i(1, 18),
            new Vector2i(0, 19),
            new Vector2i(1, 19),
            new Vector2i(0, 20),
            new Vector2i(1, 20),
            new Vector2i(0, 21),
            new Vector2i(1, 21),
            new Vector2i(0, 22),
            new Vector2i(1, 22),
        };

        /// <summary>
        /// Two frames are stacked in column 2: index 0 is row 19 and index 1 is row 20.
        /// </summary>
        private static readonly Vector2i[] Chair = new Vector2i[]
        {
            new Vector2i(2, 19),
            new Vector2i(2, 20),
        };
        
        /// <summary>
        /// Eight frames form a block 4 wide and 2 tall in columns 3 to 6, rows 18 and 19, with
        /// index = (y - 18) * 4 + (x - 3). Example: index 6 is (5, 19).
        /// </summary>
        private static readonly Vector2i[] Bed = new Vector2i[]
        {
            new Vector2i(3, 18),
            new Vector2i(4, 18),
            new Vector2i(5, 18),
            new Vector2i(6, 18),
            new Vector2i(3, 19),
            new Vector2i(4, 19),
            new Vector2i(5, 19),
            new Vector2i(6, 19),
        };
        
        /// <summary>
        /// Nine frames form a 3x3 block in columns 7 to 9, rows 18 to 20, with index = (y - 18) * 3
        /// + (x - 7). Example: index 4 is the centre cell, (8, 19).
        /// </summary>
        private static readonly Vector2i[] Sawmill = new Vector2i[]
        {
            new Vector2i(7, 18),
            new Vector2i(8, 18),
            new Vector2i(9, 18),
            new Vector2i(7, 19),
            new Vector2i(8, 19),
            new Vector2i(9, 19),
            new Vector2i(7, 20),
            new Vector2i(8, 20),
            new Vector2i(9, 20),
        };

        /// <summary>
        /// Six frames form a 3x2 block in columns 3 to 5, rows 20 and 21. Example: index 3 starts
        /// the second row at (3, 21).
        /// </summary>
        private static readonly Vector2i[] Table = new Vector2i[]
        {
            new Vector2i(3, 20),
            new Vector2i(4, 20),
            new Vector2i(5, 20),
            new Vector2i(3, 21),
            new Vector2i(4, 21),
            new Vector2i(5, 21),
        };

        /// <summary>
        /// Three frames lie along row 21, but index 0 is the middle cell (7, 21), index 1 the left
        /// cell (6, 21) and index 2 the right cell (8, 21).
        /// </summary>
        private static readonly Vector2i[] Torch = new Vector2i[]
        {
            new Vector2i(7, 21),
            new Vector2i(6, 21),
            new Vector2i(8, 21),
        };
        
        /// <summary>
        /// The chest tables are 2x2 blocks on rows 28 and 29. This one sits at columns 15 and 16,
        /// after the chests from column 3 to 14 and before Chest_dungeon_2 at columns 17 and 18.
        /// </summary>
        private static readonly Vector2i[] Chest_forest_1 = new Vector2i[]
        {
            new Vector2i(15, 28),
            new Vector2i(16, 28),
            new Vector2i(15, 29),
            new Vector2i(16, 29),
        };
        
        /// <summary>
        /// Chest_jungle_1 is the leftmost chest, at columns 3 and 4; each following chest table
        /// moves two columns right.
        /// </summary>
        private static readonly Vector2i[] Chest_jungle_1 = new Vector2i[]
        {
            new Vector2i(3, 28),
            new Vector2i(4, 28),
            new Vector2i(3, 29),
            new Vector2i(4, 29),
        };
        
        private static readonly Vector2i[] Chest_jungle_2 = new Vector2i[]
        {
            new Vector2i(5, 28),
            new Vector2i(6, 28),
            new Vector2i(5, 29),
            new Vector2i(6, 29),
        };
        
        private static readonly Vector2i[] Chest_hell_1 = new Vector2i[]
        {
            new Vector2i(7, 28),
            new Vector2i(8, 28),
            new Vector2i(7, 29),
            new Vector2i(8, 29),
        };
        
        private static readonly Vector2i[] Chest_hell_2 = new Vector2i[]
        {
            new Vector2i(9, 28),
            new Vector2i(10, 28),
            new Vector2i(9, 29),
            new Vector2i(10, 29),
        };
        
        private static readonly Vector2i[] Chest_dungeon_1 = new Vector2i[]
        {
            new Vector2i(11, 28),
            new Vector2i(12, 28),
            new Vector2i(11, 29),
            new Vector2i(12, 29),
        };
        
        private static readonly Vector2i[] Chest_snow_1 = new Vector2i[]
        {
            new Vector2i(13, 28),
            new Vector2i(14, 28),
            new Vector2i(13, 29),
            new Vector2i(14, 29),
        };
        
        private static readonly Vector2i[] Chest_dungeon_2 = new Vector2i[]
        {
            new Vector2i(17, 28),
            new Vector2i(18, 28),
            new Vector2i(17, 29),
            new Vector2i(18, 29),
        };
        
        /// <summary>
        /// Two frames lie along row 20 at x 10 and 11, so index = x - 10.
        /// </summary>
        private static readonly Vector2i[] Workbench = new Vector2i[]
        {
            new Vector2i(10, 20),
            new Vector2i(11, 20),
        };
        
        /// <summary>
        /// Three frames run down column 14 at rows 18 to 20, so index = y - 18.
        /// </summary>
        private static readonly Vector2i[] WoodenDoorClosed = new Vector2i[]
        {
            new Vector2i(14, 18),
            new Vector2i(14, 19),
            new Vector2i(14, 20),
        };
        
        /// <summary>
        /// Six frames form a block 2 wide and 3 tall in columns 15 and 16, rows 18 to 20, with
        /// index = (y - 18) * 2 + (x - 15). Example: index 3 is (16, 19).
        /// </summary>
        private static readonly Vector2i[] WoodenDoorOpened = new Vector2i[]
        {
            new Vector2i(15, 18),
            new Vector2i(16, 18),
            new Vector2i(15, 19),
            new Vector2i(16, 19),
            new Vector2i(15, 20),
            new Vector2i(16, 20),
        };
        
        /// <summary>
        /// Nine frames form a 3x3 block in columns 20 to 22, rows 18 to 20. Example: index 8 is the
        /// last cell, (22, 20).
        /// </summary>
        private static readonly Vector2i[] CopperChandelier = new Vector2i[]
        {
            new Vector2i(20, 18),
            new Vector2i(21, 18),
            new Vector2i(22, 18),
            new Vector2i(20, 19),
            new Vector2i(21, 19),
            new Vector2i(22, 19),
            new Vector2i(20, 20),
            new Vector2i(21, 20),
            new Vector2i(22, 20),
        };
        
        /// <summary>
        /// Twelve frames form a block 3 wide and 4 tall in columns 29 to 31, rows 18 to 21, with
        /// index = (y - 18) * 3 + (x - 29). Example: index 10 is (30, 21).
        /// </summary>
        private static readonly Vector2i[] Bookcase = new Vector2i[]
        {
            new Vector2i(29, 18),
            new Vector2i(30, 18),
            new Vector2i(31, 18),
            new Vector2i(29, 19),
            new Vector2i(30, 19),
            new Vector2i(31, 19),
            new Vector2i(29, 20),
            new Vector2i(30, 20),
            new Vector2i(31, 20),
            new Vector2i(29, 21),
            new Vector2i(30, 21),
            new Vector2i(31, 21),
        };
        
        /// <summary>
        /// Six frames form a 3x2 block in columns 26 to 28, rows 18 and 19. Example: index 4 is
        /// (27, 19).
        /// </summary>
        private static readonly Vector2i[] Furnace = new Vector2i[]
        {
            new Vector2i(26, 18),
            new Vector2i(27, 18),
            new Vector2i(28, 18),
            new Vector2i(26, 19),
            new Vector2i(27, 19),
            new Vector2i(28, 19),
        };
        
        /// <summary>
        /// The Loom uses the same columns as Furnace but rows 20 and 21, with index = (y - 20) * 3
        /// + (x - 26).
        /// </summary>
        private static readonly Vector2i[] Loom = new Vector2i[]
        {
            new Vector2i(26, 20),
            new Vector2i(27, 20),
            new Vector2i(28, 20),
            new Vector2i(26, 21),
            new Vector2i(27, 21),
            new Vector2i(28, 21),
        };
        
        /// <summary>
        /// Six frames form a block 2 wide and 3 tall in columns 24 and 25, rows 18 to 20. Example:
        /// index 5 is (25, 20).
        /// </summary>
        private static readonly Vector2i[] Statue = new Vector2i[]
        {
            new Vector2i(24, 18),
            new Vector2i(25, 18),
            new Vector2i(24, 19),
            new Vector2i(25, 19),
            new Vector2i(24, 20),
            new Vector2i(25, 20),
        };
        
        /// <summary>
        /// Three frames run down column 23 at rows 18 to 20, so index = y - 18.
        /// </summary>
        private static readonly Vector2i[] Banner = new Vector2i[]
        {
            new Vector2i(23, 18),
            new Vector2i(23, 19),
            new Vector2i(23, 20),
        };
        
        /// <summary>
        /// Indices 0 to 2 run along row 21 at x 23 to 25, and index 3 stands apart at (19, 21).
        /// </summary>
        private static readonly Vector2i[] WoodenPlatform = new Vector2i[]
        {
            new Vector2i(23, 21),
            new Vector2i(24, 21),
            new Vector2i(25, 21),
            new Vector2i(19, 21),
        };
        
        /// <summary>
        /// Two frames lie along row 21 at x 21 and 22.
        /// </summary>
        private static readonly Vector2i[] IronAnvil = new Vector2i[]
        {
            new Vector2i(21, 21),
            new Vector2i(22, 21),
        };
        
        /// <summary>
        /// The pot tables are 2x2 blocks on rows 30 and 31, with index = (y - 30) * 2 + (x - left
        /// column). Pot_forest_2 sits at columns 26 and 27, right of the run that goes from
        /// Pot_dungeon_1 at column 0 to Pot_hell_2 at columns 24 and 25.
        /// </summary>
        private static readonly Vector2i[] Pot_forest_2 = new Vector2i[]
        {
            new Vector2i(26, 30),
            new Vector2i(27, 30),
            new Vector2i(26, 31),
            new Vector2i(27, 31),
        };
        
        /// <summary>
        /// Pot_dungeon_1 starts that run at column 0, and each following pot moves two columns
        /// right. Example: index 2 here is (0, 31).
        /// </summary>
        private static readonly Vector2i[] Pot_dungeon_1 = new Vector2i[]
        {
            new Vector2i(0, 30),
            new Vector2i(1, 30),
            new Vector2i(0, 31),
            new Vector2i(1, 31),
        };
        
        private static readonly Vector2i[] Pot_snow_1 = new Vector2i[]
        {
            new Vector2i(2, 30),
            new Vector2i(3, 30),
            new Vector2i(2, 31),
            new Vector2i(3, 31),
        };
        
        private static readonly Vector2i[] Pot_desert_1 = new Vector2i[]
        {
            new Vector2i(4, 30),
            new Vector2i(5, 30),
            new Vector2i(4, 31),
            new Vector2i(5, 31),
        };
        
        private static readonly Vector2i[] Pot_snow_2 = new Vector2i[]
        {
            new Vector2i(6, 30),
            new Vector2i(7, 30),
            new Vector2i(6, 31),
            new Vector2i(7, 31),
        };
        
        private static readonly Vector2i[] Pot_hell_1 = new Vector2i[]
        {
            new Vector2i(8, 30),
            new Vector2i(9, 30),
            new Vector2i(8, 31),
            new Vector2i(9, 31),
        };
        
        private static readonly Vector2i[] Pot_dungeon_2 = new Vector2i[]
        {
            new Vector2i(10, 30),
            new Vector2i(11, 30),
            new Vector2i(10, 31),
            new Vector2i(11, 31),
        };
        
        private static readonly Vector2i[] Pot_forest_1 = new Vector2i[]
        {
            new Vector2i(12, 30),
            new Vector2i(13, 30),
            new Vector2i(12, 31),
            new Vector2i(13, 31),
        };
        
        private static readonly Vector2i[] Pot_jungle_1 = new Vector2i[]
        {
            new Vector2i(14, 30),
            new Vector2i(15, 30),
            new Vector2i(14, 31),
            new Vector2i(15, 31),
        };
        
        private static readonly Vector2i[] Pot_jungle_2 = new Vector2i[]
        {
            new Vector2i(16, 30),
            new Vector2i(17, 30),
            new Vector2i(16, 31),
            new Vector2i(17, 31),
        };
        
        private static readonly Vector2i[] Pot_jungle_3 = new Vector2i[]
        {
            new Vector2i(18, 30),
            new Vector2i(19, 30),
            new Vector2i(18, 31),
            new Vector2i(19, 31),
        };
        
        private static readonly Vector2i[] Pot_desert_2 = new Vector2i[]
        {
            new Vector2i(20, 30),
            new Vector2i(21, 30),
            new Vector2i(20, 31),
            new Vector2i(21, 31),
        };
        
        private static readonly Vector2i[] Pot_desert_3 = new Vector2i[]
        {
            new Vector2i(22, 30),
            new Vector2i(23, 30),
            new Vector2i(22, 31),
            new Vector2i(23, 31),
        };
        
        private static readonly Vector2i[] Pot_hell_2 = new Vector2i[]
        {
            new Vector2i(24, 30),
            new Vector2i(25, 30),
            new Vector2i(24, 31),
            new Vector2i(25, 31),
        };
        
        /// <summary>
        /// Three frames lie along row 21 at x 9 to 11, so index = x - 9.
        /// </summary>
        private static readonly Vector2i[] Book = new Vector2i[]
        {
            new Vector2i(9, 21),
            new Vector2i(10, 21),
            new Vector2i(11, 21),
        };
        
        /// <summary>
        /// Indices 0 to 2 run along row 21 at x 16 to 18.
        /// </summary>
        private static readonly Vector2i[] Campfire = new Vector2i[]
        {
            new Vector2i(16, 21),
            new Vector2i(17, 21),
            new Vector2i(18, 21),
            new Vector2i(0, 0),
            new Vector2i(0, 0),
            new Vector2i(0, 0),
        };
        
        /// <summary>
        /// Each 2x1 deco table holds two cells side by side on row 0, where index 0 is the left
        /// cell and index 1 the right. Decos2x1_1 to _6 fill x 1 to 12 in pairs, with _n covering x
        /// 2n - 1 and 2n.
        /// </summary>
        private static readonly Vector2i[] Decos2x1_1 = new Vector2i[]
        {
            new Vector2i(1, 0),
            new Vector2i(2, 0),
        };
        
        private static readonly Vector2i[] Decos2x1_2 = new Vector2i[]
        {
            new Vector2i(3, 0),
            new Vector2i(4, 0),
        };
        
        private static readonly Vector2i[] Decos2x1_3 = new Vector2i[]
        {
            new Vector2i(5, 0),
            new Vector2i(6, 0),
        };
        
        private static readonly Vector2i[] Decos2x1_4 = new Vector2i[]
        {
            new Vector2i(7, 0),
            new Vector2i(8, 0),
        };
        
        private static readonly Vector2i[] Decos2x1_5 = new Vector2i[]
        {
            new Vector2i(9, 0),
            new Vector2i(10, 0),
        };
        
        private static readonly Vector2i[] Decos2x1_6 = new Vector2i[]
        {
            new Vector2i(11, 0),
            new Vector2i(12, 0),
        };
        
        /// <summary>
        /// The 1x1 decos follow on row 0, with Decos1x1_n at x 12 + n, covering x 13 to 18.
        /// </summary>
        private static readonly Vector2i Decos1x1_1 = new Vector2i(13, 0);
        
        private static readonly Vector2i Decos1x1_2 = new Vector2i(14, 0);
        
        private static readonly Vector2i Decos1x1_3 = new Vector2i(15, 0);
        
        private static readonly Vector2i Decos1x1_4 = new Vector2i(16, 0);
        
        private static readonly Vector2i Decos1x1_5 = new Vector2i(17, 0);
        
        private static readonly Vector2i Decos1x1_6 = new Vector2i(18, 0);
        
        /// <summary>
        /// The wood 2x1 decos continue row 0 in pairs at x 19-20, 21-22 and 23-24.
        /// </summary>
        private static readonly Vector2i[] WoodDecos2x1_1 = new Vector2i[]
        {
            new Vector2i(19, 0),
            new Vector2i(20, 0),
        };
        
        private static readonly Vector2i[] WoodDecos2x1_2 = new Vector2i[]
        {
            new Vector2i(21, 0),
            new Vector2i(22, 0),
        };
        
        private static readonly Vector2i[] WoodDecos2x1_3 = new Vector2i[]
        {
            new Vector2i(23, 0),
            new Vector2i(24, 0),
        };

        /// <summary>
        /// DirtDecos1x1_n is the single cell at x 24 + n on row 0. Together with JungleGrass at
        /// (31, 0), this fills row 0 from x 1 to 31.
        /// </summary>
        private static readonly Vector2i DirtDecos1x1_1 = new Vector2i(25, 0);

        private static readonly Vector2i DirtDecos1x1_2 = new Vector2i(26, 0);

        private static readonly Vector2i DirtDecos1x1_3 = new Vector2i(27, 0);

        private static readonly Vector2i DirtDecos1x1_4 = new Vector2i(28, 0);

        private static readonly Vector2i DirtDecos1x1_5 = new Vector2i(29, 0);

        private static readonly Vector2i DirtDecos1x1_6 = new Vector2i(30, 0);
        
        /// <summary>
        /// In the 3x2 tables, index = (y - first row) * 3 + (x - left column), first row first.
        /// Decos3x2_1 to _6 tile rows 1 and 2 in steps of 3 columns from x 0 to 17. Example:
        /// Decos3x2_4 starts at x 9, so index 4 is row 1, column 1, which is (10, 2).
        /// </summary>
        private static readonly Vector2i[] Decos3x2_1 = new Vector2i[]
        {
            new Vector2i(0, 1),
            new Vector2i(1, 1),
            new Vector2i(2, 1),
            new Vector2i(0, 2),
            new Vector2i(1, 2),
            new Vector2i(2, 2),
        };
        
        private static readonly Vector2i[] Decos3x2_2 = new Vector2i[]
        {
            new Vector2i(3, 1),
            new Vector2i(4, 1),
            new Vector2i(5, 1),
            new Vector2i(3, 2),
            new Vector2i(4, 2),
            new Vector2i(5, 2),
        };
        
        private static readonly Vector2i[] Decos3x2_3 = new Vector2i[]
        {
            new Vector2i(6, 1),
            new Vector2i(7, 1),
            new Vector2i(8, 1),
            new Vector2i(6, 2),
            new Vector2i(7, 2),
            new Vector2i(8, 2),
        };
        
        private static readonly Vector2i[] Decos3x2_4 = new Vector2i[]
        {
            new Vector2i(9, 1),
            new Vector2i(10, 1),
            new Vector2i(11, 1),
            new Vector2i(9, 2),
            new Vector2i(10, 2),
            new Vector2i(11, 2),
        };
        
        private static readonly Vector2i[] Decos3x2_5 = new Vector2i[]
        {
            new Vector2i(12, 1),
            new Vector2i(13, 1),
            new Vector2i(14, 1),
            new Vector2i(12, 2),
            new Vector2i(13, 2),
            new Vector2i(14, 2),
        };
        
        private static readonly Vector2i[] Decos3x2_6 = new Vector2i[]
        {
            new Vector2i(15, 1),
            new Vector2i(16, 1),
            new Vector2i(17, 1),
            new Vector2i(15, 2),
            new Vector2i(16, 2),
            new Vector2i(17, 2),
        };
        
        /// <summary>
        /// The hell 3x2 decos continue rows 1 and 2 at x 18 to 26, three columns each.
        /// </summary>
        private static readonly Vector2i[] HellDecos3x2_1 = new Vector2i[]
        {
            new Vector2i(18, 1),
            new Vector2i(19, 1),
            new Vector2i(20, 1),
            new Vector2i(18, 2),
            new Vector2i(19, 2),
            new Vector2i(20, 2),
        };
        
        private static readonly Vector2i[] HellDecos3x2_2 = new Vector2i[]
        {
            new Vector2i(21, 1),
            new Vector2i(22, 1),
            new Vector2i(23, 1),
            new Vector2i(21, 2),
            new Vector2i(22, 2),
            new Vector2i(23, 2),
        };
        
        private static readonly Vector2i[] HellDecos3x2_3 = new Vector2i[]
        {
            new Vector2i(24, 1),
            new Vector2i(25, 1),
            new Vector2i(26, 1),
            new Vector2i(24, 2),
            new Vector2i(25, 2),
            new Vector2i(26, 2),
        };
        
        /// <summary>
        /// The wood 3x2 decos, followed by the jungle ones, tile rows 3 and 4: wood covers x 0 to 8
        /// and jungle x 9 to 26.
        /// </summary>
        private static readonly Vector2i[] WoodDecos3x2_1 = new Vector2i[]
        {
            new Vector2i(0, 3),
            new Vector2i(1, 3),
            new Vector2i(2, 3),
            new Vector2i(0, 4),
            new Vector2i(1, 4),
            new Vector2i(2, 4),
        };
        
        private static readonly Vector2i[] WoodDecos3x2_2 = new Vector2i[]
        {
            new Vector2i(3, 3),
            new Vector2i(4, 3),
            new Vector2i(5, 3),
            new Vector2i(3, 4),
            new Vector2i(4, 4),
            new Vector2i(5, 4),
        };
        
        private static readonly Vector2i[] WoodDecos3x2_3 = new Vector2i[]
        {
            new Vector2i(6, 3),
            new Vector2i(7, 3),
            new Vector2i(8, 3),
            new Vector2i(6, 4),
            new Vector2i(7, 4),
            new Vector2i(8, 4),
        };
        
        /// <summary>
        /// JungleDecos3x2_n starts at x 3n + 6. Example: JungleDecos3x2_6 index 5 is (26, 4).
        /// </summary>
        private static readonly Vector2i[] JungleDecos3x2_1 = new Vector2i[]
        {
            new Vector2i(9, 3),
            new Vector2i(10, 3),
            new Vector2i(11, 3),
            new Vector2i(9, 4),
            new Vector2i(10, 4),
            new Vector2i(11, 4),
        };
        
        private static readonly Vector2i[] JungleDecos3x2_2 = new Vector2i[]
        {
            new Vector2i(12, 3),
            new Vector2i(13, 3),
            new Vector2i(14, 3),
            new Vector2i(12, 4),
            new Vector2i(13, 4),
            new Vector2i(14, 4),
        };
        
        private static readonly Vector2i[] JungleDecos3x2_3 = new Vector2i[]
        {
            new Vector2i(15, 3),
            new Vector2i(16, 3),
            new Vector2i(17, 3),
            new Vector2i(15, 4),
            new Vector2i(16, 4),
            new Vector2i(17, 4),
        };
        
        private static readonly Vector2i[] JungleDecos3x2_4 = new Vector2i[]
        {
            new Vector2i(18, 3),
            new Vector2i(19, 3),
            new Vector2i(20, 3),
            new Vector2i(18, 4),
            new Vector2i(19, 4),
            new Vector2i(20, 4),
        };
        
        private static readonly Vector2i[] JungleDecos3x2_5 = new Vector2i[]
        {
            new Vector2i(21, 3),
            new Vector2i(22, 3),
            new Vector2i(23, 3),
            new Vector2i(21, 4),
            new Vector2i(22, 4),
            new Vector2i(23, 4),
        };
        
        private static readonly Vector2i[] JungleDecos3x2_6 = new Vector2i[]
        {
            new Vector2i(24, 3),
            new Vector2i(25, 3),
            new Vector2i(26, 3),
            new Vector2i(24, 4),
            new Vector2i(25, 4),
            new Vector2i(26, 4),
        };
        
        /// <summary>
        /// The snow 3x2 decos tile rows 5 and 6 at x 0 to 17, with SnowDecos3x2_n starting at x 3n
        /// - 3.
        /// </summary>
        private static readonly Vector2i[] SnowDecos3x2_1 = new Vector2i[]
        {
            new Vector2i(0, 5),
            new Vector2i(1, 5),
            new Vector2i(2, 5),
            new Vector2i(0, 6),
            new Vector2i(1, 6),
            new Vector2i(2, 6),
        };
        
        private static readonly Vector2i[] SnowDecos3x2_2 = new Vector2i[]
        {
            new Vector2i(3, 5),
            new Vector2i(4, 5),
            new Vector2i(5, 5),
            new Vector2i(3, 6),
            new Vector2i(4, 6),
            new Vector2i(5, 6),
        };
        
        private static readonly Vector2i[] SnowDecos3x2_3 = new Vector2i[]
        {
            new Vector2i(6, 5),
            new Vector2i(7, 5),
            new Vector2i(8, 5),
            new Vector2i(6, 6),
            new Vector2i(7, 6),
            new Vector2i(8, 6),
        };
        
        private static readonly Vector2i[] SnowDecos3x2_4 = new Vector2i[]
        {
            new Vector2i(9, 5),
            new Vector2i(10, 5),
            new Vector2i(11, 5),
            new Vector2i(9, 6),
            new Vector2i(10, 6),
            new Vector2i(11, 6),
        };
        
        private static readonly Vector2i[] SnowDecos3x2_5 = new Vector2i[]
        {
            new Vector2i(12, 5),
            new Vector2i(13, 5),
            new Vector2i(14, 5),
            new Vector2i(12, 6),
            new Vector2i(13, 6),
            new Vector2i(14, 6),
        };
        
        private static readonly Vector2i[] SnowDecos3x2_6 = new Vector2i[]
        {
            new Vector2i(15, 5),
            new Vector2i(16, 5),
            new Vector2i(17, 5),
            new Vector2i(15, 6),
            new Vector2i(16, 6),
            new Vector2i(17, 6),
        };
        
        /// <summary>
        /// The snow ground 1x1 cells sit on row 6 after the last snow 3x2 block, with
        /// SnowGroundDecos1x1_n at x 17 + n, covering x 18 to 29.
        /// </summary>
        private static readonly Vector2i SnowGroundDecos1x1_1 = new Vector2i(18, 6);
        
        private static readonly Vector2i SnowGroundDecos1x1_2 = new Vector2i(19, 6);
        
        private static readonly Vector2i SnowGroundDecos1x1_3 = new Vector2i(20, 6);
        
        private static readonly Vector2i SnowGroundDecos1x1_4 = new Vector2i(21, 6);
        
        private static readonly Vector2i SnowGroundDecos1x1_5 = new Vector2i(22, 6);
        
        private static readonly Vector2i SnowGroundDecos1x1_6 = new Vector2i(23, 6);
        
        private static readonly Vector2i SnowGroundDecos1x1_7 = new Vector2i(24, 6);
        
        private static readonly Vector2i SnowGroundDecos1x1_8 = new Vector2i(25, 6);
        
        private static readonly Vector2i SnowGroundDecos1x1_9 = new Vector2i(26, 6);
        
        private static readonly Vector2i SnowGroundDecos1x1_10 = new Vector2i(27, 6);
        
        private static readonly Vector2i SnowGroundDecos1x1_11 = new Vector2i(28, 6);
        
        private static readonly Vector2i SnowGroundDecos1x1_12 = new Vector2i(29, 6);
        
        /// <summary>
        /// The snow 2x1 tables sit on row 5 in pairs above the ground cells: SnowDecos2x1_n covers
        /// x 16 + 2n and 17 + 2n.
        /// </summary>
        private static readonly Vector2i[] SnowDecos2x1_1 = new Vector2i[]
        {
            new Vector2i(18, 5),
            new Vector2i(19, 5),
        };
        
        private static readonly Vector2i[] SnowDecos2x1_2 = new Vector2i[]
        {
            new Vector2i(20, 5),
            new Vector2i(21, 5),
        };
        
        private static readonly Vector2i[] SnowDecos2x1_3 = new Vector2i[]
        {
            new Vector2i(22, 5),
            new Vector2i(23, 5),
        };
        
        private static readonly Vector2i[] SnowDecos2x1_4 = new Vector2i[]
        {
            new Vector2i(24, 5),
            new Vector2i(25, 5),
        };
        
        private static readonly Vector2i[] SnowDecos2x1_5 = new Vector2i[]
        {
            new Vector2i(26, 5),
            new Vector2i(27, 5),
        };
        
        private static readonly Vector2i[] SnowDecos2x1_6 = new Vector2i[]
        {
            new Vector2i(28, 5),
            new Vector2i(29, 5),
        };
        
        /// <summary>
        /// The web 3x2 decos tile rows 7 and 8 at x 0 to 14, with WebDecos3x2_n starting at x 3n -
        /// 3.
        /// </summary>
        private static readonly Vector2i[] WebDecos3x2_1 = new Vector2i[]
        {
            new Vector2i(0, 7),
            new Vector2i(1, 7),
            new Vector2i(2, 7),
            new Vector2i(0, 8),
            new Vector2i(1, 8),
            new Vector2i(2, 8),
        };
        
        private static readonly Vector2i[] WebDecos3x2_2 = new Vector2i[]
        {
            new Vector2i(3, 7),
            new Vector2i(4, 7),
            new Vector2i(5, 7),
            new Vector2i(3, 8),
            new Vector2i(4, 8),
            new Vector2i(5, 8),
        };
        
        private static readonly Vector2i[] WebDecos3x2_3 = new Vector2i[]
        {
            new Vector2i(6, 7),
            new Vector2i(7, 7),
            new Vector2i(8, 7),
            new Vector2i(6, 8),
            new Vector2i(7, 8),
            new Vector2i(8, 8),
        };
        
        private static readonly Vector2i[] WebDecos3x2_4 = new Vector2i[]
        {
            new Vector2i(9, 7),
            new Vector2i(10, 7),
            new Vector2i(11, 7),
            new Vector2i(9, 8),
            new Vector2i(10, 8),
            new Vector2i(11, 8),
        };
        
        private static readonly Vector2i[] WebDecos3x2_5 = new Vector2i[]
        {
            new Vector2i(12, 7),
            new Vector2i(13, 7),
            new Vector2i(14, 7),
            new Vector2i(12, 8),
            new Vector2i(13, 8),
            new Vector2i(14, 8),
        };
        
        /// <summary>
        /// WebDecos1x1_n is at (14 + n, 8), covering x 15 to 20. The battlefield cells continue row
        /// 8 from x 21.
        /// </summary>
        private static readonly Vector2i WebDecos1x1_1 = new Vector2i(15, 8);
        
        private static readonly Vector2i WebDecos1x1_2 = new Vector2i(16, 8);
        
        private static readonly Vector2i WebDecos1x1_3 = new Vector2i(17, 8);
        
        private static readonly Vector2i WebDecos1x1_4 = new Vector2i(18, 8);
        
        private static readonly Vector2i WebDecos1x1_5 = new Vector2i(19, 8);
        
        private static readonly Vector2i WebDecos1x1_6 = new Vector2i(20, 8);
        
        /// <summary>
        /// BattlefieldDecos1x1_n is at (20 + n, 8), covering x 21 to 30.
        /// </summary>
        private static readonly Vector2i BattlefieldDecos1x1_1 = new Vector2i(21, 8);
        
        private static readonly Vector2i BattlefieldDecos1x1_2 = new Vector2i(22, 8);
        
        private static readonly Vector2i BattlefieldDecos1x1_3 = new Vector2i(23, 8);
        
        private static readonly Vector2i BattlefieldDecos1x1_4 = new Vector2i(24, 8);
        
        private static readonly Vector2i BattlefieldDecos1x1_5 = new Vector2i(25, 8);
        
        private static readonly Vector2i BattlefieldDecos1x1_6 = new Vector2i(26, 8);
        
        private static readonly Vector2i BattlefieldDecos1x1_7 = new Vector2i(27, 8);
        
        private static readonly Vector2i BattlefieldDecos1x1_8 = new Vector2i(28, 8);
        
        private static readonly Vector2i BattlefieldDecos1x1_9 = new Vector2i(29, 8);
        
        private static readonly Vector2i BattlefieldDecos1x1_10 = new Vector2i(30, 8);
        
        /// <summary>
        /// The web 2x1 pairs lie on row 7, above the web 1x1 cells: WebDecos2x1_n covers x 13 + 2n
        /// and 14 + 2n, covering x 15 to 28.
        /// </summary>
        private static readonly Vector2i[] WebDecos2x1_1 = new Vector2i[]
        {
            new Vector2i(15, 7),
            new Vector2i(16, 7),
        };
        
        private static readonly Vector2i[] WebDecos2x1_2 = new Vector2i[]
        {
            new Vector2i(17, 7),
            new Vector2i(18, 7),
        };
        
        private static readonly Vector2i[] WebDecos2x1_3 = new Vector2i[]
        {
            new Vector2i(19, 7),
            new Vector2i(20, 7),
        };
        
        private static readonly Vector2i[] WebDecos2x1_4 = new Vector2i[]
        {
            new Vector2i(21, 7),
            new Vector2i(22, 7),
        };
        
        private static readonly Vector2i[] WebDecos2x1_5 = new Vector2i[]
        {
            new Vector2i(23, 7),
            new Vector2i(24, 7),
        };
        
        private static readonly Vector2i[] WebDecos2x1_6 = new Vector2i[]
        {
            new Vector2i(25, 7),
            new Vector2i(26, 7),
        };
        
        private static readonly Vector2i[] WebDecos2x1_7 = new Vector2i[]
        {
            new Vector2i(27, 7),
            new Vector2i(28, 7),
        };
        
        /// <summary>
        /// The bones 3x2 decos tile rows 9 and 10 at x 0 to 20. The bones 2x1 pairs continue row 9
        /// from x 21.
        /// </summary>
        private static readonly Vector2i[] BonesDecos3x2_1 = new Vector2i[]
        {
            new Vector2i(0, 9),
            new Vector2i(1, 9),
            new Vector2i(2, 9),
            new Vector2i(0, 10),
            new Vector2i(1, 10),
            new Vector2i(2, 10),
        };
        
        private static readonly Vector2i[] BonesDecos3x2_2 = new Vector2i[]
        {
            new Vector2i(3, 9),
            new Vector2i(4, 9),
            new Vector2i(5, 9),
            new Vector2i(3, 10),
            new Vector2i(4, 10),
            new Vector2i(5, 10),
        };
        
        private static readonly Vector2i[] BonesDecos3x2_3 = new Vector2i[]
        {
            new Vector2i(6, 9),
            new Vector2i(7, 9),
            new Vector2i(8, 9),
            new Vector2i(6, 10),
            new Vector2i(7, 10),
            new Vector2i(8, 10),
        };
        
        private static readonly Vector2i[] BonesDecos3x2_4 = new Vector2i[]
        {
            new Vector2i(9, 9),
            new Vector2i(10, 9),
            new Vector2i(11, 9),
            new Vector2i(9, 10),
            new Vector2i(10, 10),
            new Vector2i(11, 10),
        };
        
        private static readonly Vector2i[] BonesDecos3x2_5 = new Vector2i[]
        {
            new Vector2i(12, 9),
            new Vector2i(13, 9),
            new Vector2i(14, 9),
            new Vector2i(12, 10),
            new Vector2i(13, 10),
            new Vector2i(14, 10),
        };
        
        private static readonly Vector2i[] BonesDecos3x2_6 = new Vector2i[]
        {
            new Vector2i(15, 9),
            new Vector2i(16, 9),
            new Vector2i(17, 9),
            new Vector2i(15, 10),
            new Vector2i(16, 10),
            new Vector2i(17, 10),
        };
        
        private static readonly Vector2i[] BonesDecos3x2_7 = new Vector2i[]
        {
            new Vector2i(18, 9),
            new Vector2i(19, 9),
            new Vector2i(20, 9),
            new Vector2i(18, 10),
            new Vector2i(19, 10),
            new Vector2i(20, 10),
        };
        
        /// <summary>
        /// BonesDecos2x1_n covers x 19 + 2n and 20 + 2n on row 9, covering x 21 to 30.
        /// </summary>
        private static readonly Vector2i[] BonesDecos2x1_1 = new Vector2i[]
        {
            new Vector2i(21, 9),
            new Vector2i(22, 9),
        };
        
        private static readonly Vector2i[] BonesDecos2x1_2 = new Vector2i[]
        {
            new Vector2i(23, 9),
            new Vector2i(24, 9),
        };
        
        private static readonly Vector2i[] BonesDecos2x1_3 = new Vector2i[]
        {
            new Vector2i(25, 9),
            new Vector2i(26, 9),
        };
        
        private static readonly Vector2i[] BonesDecos2x1_4 = new Vector2i[]
        {
            new Vector2i(27, 9),
            new Vector2i(28, 9),
        };
        
        private static readonly Vector2i[] BonesDecos2x1_5 = new Vector2i[]
        {
            new Vector2i(29, 9),
            new Vector2i(30, 9),
        };
        
        /// <summary>
        /// The underground 3x2 decos _1 to _10 tile rows 11 and 12 at x 0 to 29, with _n starting
        /// at x 3n - 3.
        /// </summary>
        private static readonly Vector2i[] UndergroundDecos3x2_1 = new Vector2i[]
        {
            new Vector2i(0, 11),
            new Vector2i(1, 11),
            new Vector2i(2, 11),
            new Vector2i(0, 12),
            new Vector2i(1, 12),
            new Vector2i(2, 12),
        };
        
        private static readonly Vector2i[] UndergroundDecos3x2_2 = new Vector2i[]
        {
            new Vector2i(3, 11),
            new Vector2i(4, 11),
            new Vector2i(5, 11),
            new Vector2i(3, 12),
            new Vector2i(4, 12),
            new Vector2i(5, 12),
        };
        
        private static readonly Vector2i[] UndergroundDecos3x2_3 = new Vector2i[]
        {
            new Vector2i(6, 11),
            new Vector2i(7, 11),
            new Vector2i(8, 11),
            new Vector2i(6, 12),
            new Vector2i(7, 12),
            new Vector2i(8, 12),
        };
        
        private static readonly Vector2i[] UndergroundDecos3x2_4 = new Vector2i[]
        {
            new Vector2i(9, 11),
            new Vector2i(10, 11),
            new Vector2i(11, 11),
            new Vector2i(9, 12),
            new Vector2i(10, 12),
            new Vector2i(11, 12),
        };
        
        private static readonly Vector2i[] UndergroundDecos3x2_5 = new Vector2i[]
        {
            new Vector2i(12, 11),
            new Vector2i(13, 11),
            new Vector2i(14, 11),
            new Vector2i(12, 12),
            new Vector2i(13, 12),
            new Vector2i(14, 12),
        };
        
        private static readonly Vector2i[] UndergroundDecos3x2_6 = new Vector2i[]
        {
            new Vector2i(15, 11),
            new Vector2i(16, 11),
            new Vector2i(17, 11),
            new Vector2i(15, 12),
            new Vector2i(16, 12),
            new Vector2i(17, 12),
        };
        
        private static readonly Vector2i[] UndergroundDecos3x2_7 = new Vector2i[]
        {
            new Vector2i(18, 11),
            new Vector2i(19, 11),
            new Vector2i(20, 11),
            new Vector2i(18, 12),
            new Vector2i(19, 12),
            new Vector2i(20, 12),
        };
        
        private static readonly Vector2i[] UndergroundDecos3x2_8 = new Vector2i[]
        {
            new Vector2i(21, 11),
            new Vector2i(22, 11),
            new Vector2i(23, 11),
            new Vector2i(21, 12),
            new Vector2i(22, 12),
            new Vector2i(23, 12),
        };
        
        private static readonly Vector2i[] UndergroundDecos3x2_9 = new Vector2i[]
        {
            new Vector2i(24, 11),
            new Vector2i(25, 11),
            new Vector2i(26, 11),
            new Vector2i(24, 12),
            new Vector2i(25, 12),
            new Vector2i(26, 12),
        };
        
        private static readonly Vector2i[] UndergroundDecos3x2_10 = new Vector2i[]
        {
            new Vector2i(27, 11),
            new Vector2i(28, 11),
            new Vector2i(29, 11),
            new Vector2i(27, 12),
            new Vector2i(28, 12),
            new Vector2i(29, 12),
        };
        
        /// <summary>
        /// _11 and _12 continue on rows 13 and 14 at x 0 to 5, where the ruin decos follow.
        /// </summary>
        private static readonly Vector2i[] UndergroundDecos3x2_11 = new Vector2i[]
        {
            new Vector2i(0, 13),
            new Vector2i(1, 13),
            new Vector2i(2, 13),
            new Vector2i(0, 14),
            new Vector2i(1, 14),
            new Vector2i(2, 14),
        };
        
        private static readonly Vector2i[] UndergroundDecos3x2_12 = new Vector2i[]
        {
            new Vector2i(3, 13),
            new Vector2i(4, 13),
            new Vector2i(5, 13),
            new Vector2i(3, 14),
            new Vector2i(4, 14),
            new Vector2i(5, 14),
        };
        
        /// <summary>
        /// The ruin 3x2 decos take rows 13 and 14 at x 6 to 14. CrystalHeart follows at x 15 and 16
        /// of the same rows.
        /// </summary>
        private static readonly Vector2i[] RuinDecos3x2_1 = new Vector2i[]
        {
            new Vector2i(6, 13),
            new Vector2i(7, 13),
            new Vector2i(8, 13),
            new Vector2i(6, 14),
            new Vector2i(7, 14),
            new Vector2i(8, 14),
        };
        
        private static readonly Vector2i[] RuinDecos3x2_2 = new Vector2i[]
        {
            new Vector2i(9, 13),
            new Vector2i(10, 13),
            new Vector2i(11, 13),
            new Vector2i(9, 14),
            new Vector2i(10, 14),
            new Vector2i(11, 14),
        };
        
        private static readonly Vector2i[] RuinDecos3x2_3 = new Vector2i[]
        {
            new Vector2i(12, 13),
            new Vector2i(13, 13),
            new Vector2i(14, 13),
            new Vector2i(12, 14),
            new Vector2i(13, 14),
            new Vector2i(14, 14),
        };        
        
        /// <summary>
        /// The small stalactites and stalagmites are single cells along row 25 at x 0 to 26, three
        /// per kind, in the order stone, sandstone, marble, granite, icicles. Within each material
        /// three stalactites come before three stalagmites, and icicles have only stalactites.
        /// </summary>
        private static readonly Vector2i SmallStoneStalactites_1 = new Vector2i(0, 25);
        
        private static readonly Vector2i SmallStoneStalactites_2 = new Vector2i(1, 25);
        
        private static readonly Vector2i SmallStoneStalactites_3 = new Vector2i(2, 25);
        
        private static readonly Vector2i SmallStoneStalagmites_1 = new Vector2i(3, 25);
        
        private static readonly Vector2i SmallStoneStalagmites_2 = new Vector2i(4, 25);
        
        private static readonly Vector2i SmallStoneStalagmites_3 = new Vector2i(5, 25);
        
        private static readonly Vector2i SmallSandstoneStalactites_1 = new Vector2i(6, 25);
        
        private static readonly Vector2i SmallSandstoneStalactites_2 = new Vector2i(7, 25);
        
        private static readonly Vector2i SmallSandstoneStalactites_3 = new Vector2i(8, 25);
        
        private static readonly Vector2i SmallSandstoneStalagmites_1 = new Vector2i(9, 25);
        
        private static readonly Vector2i SmallSandstoneStalagmites_2 = new Vector2i(10, 25);
        
        private static readonly Vector2i SmallSandstoneStalagmites_3 = new Vector2i(11, 25);
        
        private static readonly Vector2i SmallMarbleStalactites_1 = new Vector2i(12, 25);
        
        private static readonly Vector2i SmallMarbleStalactites_2 = new Vector2i(13, 25);
        
        private static readonly Vector2i SmallMarbleStalactites_3 = new Vector2i(14, 25);
        
        private static readonly Vector2i SmallMarbleStalagmites_1 = new Vector2i(15, 25);
        
        private static readonly Vector2i SmallMarbleStalagmites_2 = new Vector2i(16, 25);
        
        private static readonly Vector2i SmallMarbleStalagmites_3 = new Vector2i(17, 25);
        
        private static readonly Vector2i SmallGraniteStalactites_1 = new Vector2i(18, 25);
        
        private static readonly Vector2i SmallGraniteStalactites_2 = new Vector2i(19, 25);
        
        private static readonly Vector2i SmallGraniteStalactites_3 = new Vector2i(20, 25);
        
        private static readonly Vector2i SmallGraniteStalagmites_1 = new Vector2i(21, 25);
        
        private static readonly Vector2i SmallGraniteStalagmites_2 = new Vector2i(22, 25);
        
        private static readonly Vector2i SmallGraniteStalagmites_3 = new Vector2i(23, 25);
        
        /// <summary>
        /// The icicle stalactites end the row-25 run at x 24 to 26.
        /// </summary>
        private static readonly Vector2i SmallIciclesStalactites_1 = new Vector2i(24, 25);
        
        private static readonly Vector2i SmallIciclesStalactites_2 = new Vector2i(25, 25);
        
        private static readonly Vector2i SmallIciclesStalactites_3 = new Vector2i(26, 25);
        
        /// <summary>
        /// The large stalactites and stalagmites are 1x2 tables in rows 23 and 24, directly above
        /// the small ones: index 0 is y 23 and index 1 is y 24. They keep the small cells' column
        /// order, so LargeStoneStalactites_1 and SmallStoneStalactites_1 both use x 0.
        /// </summary>
        private static readonly Vector2i[] LargeStoneStalactites_1 = new Vector2i[]
        {
            new Vector2i(0, 23),
            new Vector2i(0, 24),
        };
        
        private static readonly Vector2i[] LargeStoneStalactites_2 = new Vector2i[]
        {
            new Vector2i(1, 23),
            new Vector2i(1, 24),
        };
        
        private static readonly Vector2i[] LargeStoneStalactites_3 = new Vector2i[]
        {
            new Vector2i(2, 23),
            new Vector2i(2, 24),
        };
        
        private static readonly Vector2i[] LargeStoneStalagmites_1 = new Vector2i[]
        {
            new Vector2i(3, 23),
            new Vector2i(3, 24),
        };
        
        private static readonly Vector2i[] LargeStoneStalagmites_2 = new Vector2i[]
        {
            new Vector2i(4, 23),
            new Vector2i(4, 24),
        };
        
        private static readonly Vector2i[] LargeStoneStalagmites_3 = new Vector2i[]
        {
            new Vector2i(5, 23),
            new Vector2i(5, 24),
        };
        
        private static readonly Vector2i[] LargeSandstoneStalactites_1 = new Vector2i[]
        {
            new Vector2i(6, 23),
            new Vector2i(6, 24),
        };
        
        private static readonly Vector2i[] LargeSandstoneStalactites_2 = new Vector2i[]
        {
            new Vector2i(7, 23),
            new Vector2i(7, 24),
        };
        
        private static readonly Vector2i[] LargeSandstoneStalactites_3 = new Vector2i[]
        {
            new Vector2i(8, 23),
            new Vector2i(8, 24),
        };
        
        private static readonly Vector2i[] LargeSandstoneStalagmites_1 = new Vector2i[]
        {
            new Vector2i(9, 23),
            new Vector2i(9, 24),
        };
        
        private static readonly Vector2i[] LargeSandstoneStalagmites_2 = new Vector2i[]
        {
            new Vector2i(10, 23),
            new Vector2i(10, 24),
        };
        
        private static readonly Vector2i[] LargeSandstoneStalagmites_3 = new Vector2i[]
        {
            new Vector2i(11, 23),
            new Vector2i(11, 24),
        };
        
        private static readonly Vector2i[] LargeMarbleStalactites_1 = new Vector2i[]
        {
            new Vector2i(12, 23),
            new Vector2i(12, 24),
        };
        
        private static readonly Vector2i[] LargeMarbleStalactites_2 = new Vector2i[]
        {
            new Vector2i(13, 23),
            new Vector2i(13, 24),
        };
        
        private static readonly Vector2i[] LargeMarbleStalactites_3 = new Vector2i[]
        {
            new Vector2i(14, 23),
            new Vector2i(14, 24),
        };
        
        private static readonly Vector2i[] LargeMarbleStalagmites_1 = new Vector2i[]
        {
            new Vector2i(15, 23),
            new Vector2i(15, 24),
        };
        
        private static readonly Vector2i[] LargeMarbleStalagmites_2 = new Vector2i[]
        {
            new Vector2i(16, 23),
            new Vector2i(16, 24),
        };
        
        private static readonly Vector2i[] LargeMarbleStalagmites_3 = new Vector2i[]
        {
            new Vector2i(17, 23),
            new Vector2i(17, 24),
        };
        
        private static readonly Vector2i[] LargeGraniteStalactites_1 = new Vector2i[]
        {
            new Vector2i(18, 23),
            new Vector2i(18, 24),
        };
        
        private static readonly Vector2i[] LargeGraniteStalactites_2 = new Vector2i[]
        {
            new Vector2i(19, 23),
            new Vector2i(19, 24),
        };
        
        private static readonly Vector2i[] LargeGraniteStalactites_3 = new Vector2i[]
        {
            new Vector2i(20, 23),
            new Vector2i(20, 24),
        };
        
        private static readonly Vector2i[] LargeGraniteStalagmites_1 = new Vector2i[]
        {
            new Vector2i(21, 23),
            new Vector2i(21, 24),
        };
        
        private static readonly Vector2i[] LargeGraniteStalagmites_2 = new Vector2i[]
        {
            new Vector2i(22, 23),
            new Vector2i(22, 24),
        };
        
        private static readonly Vector2i[] LargeGraniteStalagmites_3 = new Vector2i[]
        {
            new Vector2i(23, 23),
            new Vector2i(23, 24),
        };
        
        /// <summary>
        /// The large icicle stalactites sit at x 24 to 26, above their small counterparts on row
        /// 25.
        /// </summary>
        private static readonly Vector2i[] LargeIciclesStalactites_1 = new Vector2i[]
        {
            new Vector2i(24, 23),
            new Vector2i(24, 24),
        };
        
        private static readonly Vector2i[] LargeIciclesStalactites_2 = new Vector2i[]
        {
            new Vector2i(25, 23),
            new Vector2i(25, 24),
        };
        
        private static readonly Vector2i[] LargeIciclesStalactites_3 = new Vector2i[]
        {
            new Vector2i(26, 23),
            new Vector2i(26, 24),
        };
        
        /// <summary>
        /// Four frames form a 2x2 block in columns 15 and 16, rows 13 and 14. Example: index 3 is
        /// (16, 14).
        /// </summary>
        private static readonly Vector2i[] CrystalHeart = new Vector2i[]
        {
            new Vector2i(15, 13),
            new Vector2i(16, 13),
            new Vector2i(15, 14),
            new Vector2i(16, 14),
        };

        /// <summary>
        /// The dungeon 3x2 decos _1 to _9 tile rows 26 and 27 at x 0 to 26, with _n starting at x
        /// 3n - 3. Example: DungeonDecos3x2_9 index 2 is (26, 26).
        /// </summary>
        private static readonly Vector2i[] DungeonDecos3x2_1 = new Vector2i[]
        {
            new Vector2i(0, 26),
            new Vector2i(1, 26),
            new Vector2i(2, 26),
            new Vector2i(0, 27),
            new Vector2i(1, 27),
            new Vector2i(2, 27),
        };

        private static readonly Vector2i[] DungeonDecos3x2_2 = new Vector2i[]
        {
            new Vector2i(3, 26),
            new Vector2i(4, 26),
            new Vector2i(5, 26),
            new Vector2i(3, 27),
            new Vector2i(4, 27),
            new Vector2i(5, 27),
        };

        private static readonly Vector2i[] DungeonDecos3x2_3 = new Vector2i[]
        {
            new Vector2i(6, 26),
            new Vector2i(7, 26),
            new Vector2i(8, 26),
            new Vector2i(6, 27),
            new Vector2i(7, 27),
            new Vector2i(8, 27),
        };

        private static readonly Vector2i[] DungeonDecos3x2_4 = new Vector2i[]
        {
            new Vector2i(9, 26),
            new Vector2i(10, 26),
            new Vector2i(11, 26),
            new Vector2i(9, 27),
            new Vector2i(10, 27),
            new Vector2i(11, 27),
        };

        private static readonly Vector2i[] DungeonDecos3x2_5 = new Vector2i[]
        {
            new Vector2i(12, 26),
            new Vector2i(13, 26),
            new Vector2i(14, 26),
            new Vector2i(12, 27),
            new Vector2i(13, 27),
            new Vector2i(14, 27),
        };

        private static readonly Vector2i[] DungeonDecos3x2_6 = new Vector2i[]
        {
            new Vector2i(15, 26),
            new Vector2i(16, 26),
            new Vector2i(17, 26),
            new Vector2i(15, 27),
            new Vector2i(16, 27),
            new Vector2i(17, 27),
        };

        private static readonly Vector2i[] DungeonDecos3x2_7 = new Vector2i[]
        {
            new Vector2i(18, 26),
            new Vector2i(19, 26),
            new Vector2i(20, 26),
            new Vector2i(18, 27),
            new Vector2i(19, 27),
            new Vector2i(20, 27),
        };

        private static readonly Vector2i[] DungeonDecos3x2_8 = new Vector2i[]
        {
            new Vector2i(21, 26),
            new Vector2i(22, 26),
            new Vector2i(23, 26),
            new Vector2i(21, 27),
            new Vector2i(22, 27),
            new Vector2i(23, 27),
        };

        private static readonly Vector2i[] DungeonDecos3x2_9 = new Vector2i[]
        {
            new Vector2i(24, 26),
            new Vector2i(25, 26),
            new Vector2i(26, 26),
            new Vector2i(24, 27),
            new Vector2i(25, 27),
            new Vector2i(26, 27),
        };

        /// <summary>
        /// DungeonDecos3x2_10 moves to rows 28 and 29 at x 0 to 2, left of the chest blocks, which
        /// start at x 3.
        /// </summary>
        private static readonly Vector2i[] DungeonDecos3x2_10 = new Vector2i[]
        {
            new Vector2i(0, 28),
            new Vector2i(1, 28),
            new Vector2i(2, 28),
            new Vector2i(0, 29),
            new Vector2i(1, 29),
            new Vector2i(2, 29),
        };

        private static readonly Vector2i[] DungeonDecos3x2_11 = new Vector2i[]
        {
            new Vector2i(0, 28),
            new Vector2i(1, 28),
            new Vector2i(2, 28),
            new Vector2i(0, 29),
            new Vector2i(1, 29),
            new Vector2i(2, 29),
        };

        /// <summary>
        /// Two cells lie on row 22 at x 27 and 28, where index 0 is the left cell.
        /// </summary>
        private static readonly Vector2i[] DungeonDecos2x1_1 = new Vector2i[]
        {
            new Vector2i(27, 22),
            new Vector2i(28, 22),
        };

        private static readonly Vector2i[] DungeonDecos2x1_2 = new Vector2i[]
        {
            new Vector2i(27, 23),
            new Vector2i(28, 23),
        };

        /// <summary>
        /// Sixteen frames run along row 22 from x 3 to 18, so index i maps to (3 + i, 22), and
        /// decorId must be below 16. Example: index 9 gives (12, 22).
        /// </summary>
        private static readonly Vector2i[] Rope = new Vector2i[]
        {
            new Vector2i(3, 22),
            new Vector2i(4, 22),
            new Vector2i(5, 22),
            new Vector2i(6, 22),
            new Vector2i(7, 22),
            new Vector2i(8, 22),
            new Vector2i(9, 22),
            new Vector2i(10, 22),
            new Vector2i(11, 22),
            new Vector2i(12, 22),
            new Vector2i(13, 22),
            new Vector2i(14, 22),
            new Vector2i(15, 22),
            new Vector2i(16, 22),
            new Vector2i(17, 22),
            new Vector2i(18, 22),
        };
    }
}
