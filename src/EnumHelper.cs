/*
 * Sorts game ids into groups through extension methods: ItemId values by tile, decoration,
 * resource and item kind, EntityId values by zombie or slime kind, WeaponType by projectile
 * weapons, and TileData by whether a cell counts as empty on a chunklet layer. Most checks are
 * fixed equality chains over enum members, so an id is in a group only if it is written into that
 * chain, and a new enum member has to be added to each chain it should join. IsWall instead tests
 * the member's name, IsLightSource reads per-tile settings, and IsSameGroup builds on IsDirt and
 * IsMud. The methods keep no state.
 */
using System;
using Terraria;
using Terraria.Enums;
using WELDAZO.Terraria.Tiles;

public static class EnumHelper
{
    /// <summary>
    /// True only for the four trunk block ids. Leaf blocks of the same trees are matched by
    /// IsLeavesTile, so a check that covers a whole tree needs both methods.
    /// </summary>
    public static bool IsTreeTile(this ItemId itemId)
    {
        return itemId == ItemId.WoodTreeBlock
            || itemId == ItemId.RichMahoganyTreeBlock
            || itemId == ItemId.PalmWoodTreeBlock
            || itemId == ItemId.BorealWoodTreeBlock;
    }
    /// <summary>
    /// Matches the leaves of the same four tree kinds that IsTreeTile covers: plain, rich mahogany,
    /// boreal and palm.
    /// </summary>
    public static bool IsLeavesTile(this ItemId itemId)
    {
        return itemId == ItemId.Leaves
            || itemId == ItemId.RichMahoganyLeaves
            || itemId == ItemId.BorealLeaves
            || itemId == ItemId.PalmLeaves;
    }
    /// <summary>
    /// Grass blocks of three biomes. GreenGrassBlock also counts as dirt in IsDirt and
    /// JungleGrassBlock as mud in IsMud, so a grass block can be in two groups at once.
    /// </summary>
    public static bool IsGrassTile(this ItemId itemId)
    {
        return itemId == ItemId.GreenGrassBlock
            || itemId == ItemId.SnowGrassBlock
            || itemId == ItemId.JungleGrassBlock;
    }
    /// <summary>
    /// Only the Wood resource item matches; the tree block ids of IsTreeTile are different members
    /// and return false here.
    /// </summary>
    public static bool IsWoodResource(this ItemId itemId)
    {
        return itemId == ItemId.Wood;
    }
    /// <summary>
    /// Seven arrow ids. Any other id returns false, even one whose name looks like an arrow.
    /// </summary>
    public static bool IsArrow(this ItemId itemId)
    {
        return itemId == ItemId.WoodenArrow
            || itemId == ItemId.CopperArrow
            || itemId == ItemId.IronArrow
            || itemId == ItemId.SilverArrow
            || itemId == ItemId.GoldArrow
            || itemId == ItemId.PlatinumArrow
            || itemId == ItemId.SkeletonArrow;
    }
    /// <summary>
    /// Empty and filled buckets both count, so a caller that cares about the contents has to
    /// compare the id itself.
    /// </summary>
    public static bool IsBucket(this ItemId itemId)
    {
        return itemId == ItemId.Bucket
            || itemId == ItemId.WaterBucket
            || itemId == ItemId.LavaBucket;
    }
    /// <summary>
    /// Accepts 30 stalactite ids: three numbered variants each of large and small stone, sandstone,
    /// marble, granite and snow. This is exactly the set IsStalactite accepts.
    /// </summary>
    public static bool IsUpDecos(this ItemId itemId)
    {
        return itemId == ItemId.LargeStoneStalactites_1
            || itemId == ItemId.LargeStoneStalactites_2
            || itemId == ItemId.LargeStoneStalactites_3
            || itemId == ItemId.LargeSandstoneStalactites_1
            || itemId == ItemId.LargeSandstoneStalactites_2
            || itemId == ItemId.LargeSandstoneStalactites_3
            || itemId == ItemId.LargeMarbleStalactites_1
            || itemId == ItemId.LargeMarbleStalactites_2
            || itemId == ItemId.LargeMarbleStalactites_3
            || itemId == ItemId.LargeGraniteStalactites_1
            || itemId == ItemId.LargeGraniteStalactites_2
            || itemId == ItemId.LargeGraniteStalactites_3
            || itemId == ItemId.LargeSnowStalactites_1
            || itemId == ItemId.LargeSnowStalactites_2
            || itemId == ItemId.LargeSnowStalactites_3
            || itemId == ItemId.SmallStoneStalactites_1
            || itemId == ItemId.SmallStoneStalactites_2
            || itemId == ItemId.SmallStoneStalactites_3
            || itemId == ItemId.SmallSandstoneStalactites_1
            || itemId == ItemId.SmallSandstoneStalactites_2
            || itemId == ItemId.SmallSandstoneStalactites_3
            || itemId == ItemId.SmallMarbleStalactites_1
            || itemId == ItemId.SmallMarbleStalactites_2
            || itemId == ItemId.SmallMarbleStalactites_3
            || itemId == ItemId.SmallGraniteStalactites_1
            || itemId == ItemId.SmallGraniteStalactites_2
            || itemId == ItemId.SmallGraniteStalactites_3
            || itemId == ItemId.SmallSnowStalactites_1
            || itemId == ItemId.SmallSnowStalactites_2
            || itemId == ItemId.SmallSnowStalactites_3;
    }
    /// <summary>
    /// Decorations that stand on the ground. The chain holds 1x1, 2x1 and 3x2 sets of several
    /// themes (snow, wood, jungle, web, bones, ruin, hell, dungeon and more), with the size in each
    /// member name, plus large and small stalagmites of stone, sandstone, marble and granite.
    /// </summary>
    public static bool IsDownDecos(this ItemId itemId)
    {
        return itemId == ItemId.SnowGroundDecos1x1_1
            || itemId == ItemId.SnowGroundDecos1x1_2
            || itemId == ItemId.SnowGroundDecos1x1_3
            || itemId == ItemId.SnowGroundDecos1x1_4
            || itemId == ItemId.SnowGroundDecos1x1_5
            || itemId == ItemId.SnowGroundDecos1x1_6
            || itemId == ItemId.SnowGroundDecos1x1_7
            || itemId == ItemId.SnowGroundDecos1x1_8
            || itemId == ItemId.SnowGroundDecos1x1_9
            || itemId == ItemId.SnowGroundDecos1x1_10
            || itemId == ItemId.SnowGroundDecos1x1_11
            || itemId == ItemId.SnowGroundDecos1x1_12
            || itemId == ItemId.Decos1x1_1
            || itemId == ItemId.Decos1x1_2
            || itemId == ItemId.Decos1x1_3
            || itemId == ItemId.Decos1x1_4
            || itemId == ItemId.Decos1x1_5
            || itemId == ItemId.Decos1x1_6
            || itemId == ItemId.DirtDecos1x1_1
            || itemId == ItemId.DirtDecos1x1_2
            || itemId == ItemId.DirtDecos1x1_3
            || itemId == ItemId.DirtDecos1x1_4
            || itemId == ItemId.DirtDecos1x1_5
            || itemId == ItemId.DirtDecos1x1_6
            || itemId == ItemId.WebDecos1x1_1
            || itemId == ItemId.WebDecos1x1_2
            || itemId == ItemId.WebDecos1x1_3
            || itemId == ItemId.WebDecos1x1_4
            || itemId == ItemId.WebDecos1x1_5
            || itemId == ItemId.WebDecos1x1_6
            || itemId == ItemId.BattlefieldDecos1x1_1
            || itemId == ItemId.BattlefieldDecos1x1_2
            || itemId == ItemId.BattlefieldDecos1x1_3
            || itemId == ItemId.BattlefieldDecos1x1_4
            || itemId == ItemId.BattlefieldDecos1x1_5
            || itemId == ItemId.BattlefieldDecos1x1_6
            || itemId == ItemId.BattlefieldDecos1x1_7
            || itemId == ItemId.BattlefieldDecos1x1_8
            || itemId == ItemId.BattlefieldDecos1x1_9
            || itemId == ItemId.BattlefieldDecos1x1_10
            || itemId == ItemId.SnowDecos2x1_1
            || itemId == ItemId.SnowDecos2x1_2
            || itemId == ItemId.SnowDecos2x1_3
            || itemId == ItemId.SnowDecos2x1_4
            || itemId == ItemId.SnowDecos2x1_5
            || itemId == ItemId.SnowDecos2x1_6
            || itemId == ItemId.WoodDecos2x1_1
            || itemId == ItemId.WoodDecos2x1_2
            || itemId == ItemId.WoodDecos2x1_3
            || itemId == ItemId.Decos2x1_1
            || itemId == ItemId.Decos2x1_2
            || itemId == ItemId.Decos2x1_3
            || itemId == ItemId.Decos2x1_4
            || itemId == ItemId.Decos2x1_5
            || itemId == ItemId.Decos2x1_6
            || itemId == ItemId.WebDecos2x1_1
            || itemId == ItemId.WebDecos2x1_2
            || itemId == ItemId.WebDecos2x1_3
            || itemId == ItemId.WebDecos2x1_4
            || itemId == ItemId.WebDecos2x1_5
            || itemId == ItemId.WebDecos2x1_6
            || itemId == ItemId.WebDecos2x1_7
            || itemId == ItemId.BonesDecos2x1_1
            || itemId == ItemId.BonesDecos2x1_2
            || itemId == ItemId.BonesDecos2x1_3
            || itemId == ItemId.BonesDecos2x1_4
            || itemId == ItemId.BonesDecos2x1_5
            || itemId == ItemId.SnowDecos3x2_1
            || itemId == ItemId.SnowDecos3x2_2
            || itemId == ItemId.SnowDecos3x2_3
            || itemId == ItemId.SnowDecos3x2_4
            || itemId == ItemId.SnowDecos3x2_5
            || itemId == ItemId.SnowDecos3x2_6
            || itemId == ItemId.WoodDecos3x2_1
            || itemId == ItemId.WoodDecos3x2_2
            || itemId == ItemId.WoodDecos3x2_3
            || itemId == ItemId.JungleDecos3x2_1
            || itemId == ItemId.JungleDecos3x2_2
            || itemId == ItemId.JungleDecos3x2_3
            || itemId == ItemId.JungleDecos3x2_4
            || itemId == ItemId.JungleDecos3x2_5
            || itemId == ItemId.JungleDecos3x2_6
            || itemId == ItemId.Decos3x2_1
            || itemId == ItemId.Decos3x2_2
            || itemId == ItemId.Decos3x2_3
            || itemId == ItemId.Decos3x2_4
            || itemId == ItemId.Decos3x2_5
            || itemId == ItemId.Decos3x2_6
            || itemId == ItemId.UndergroundDecos3x2_1
            || itemId == ItemId.UndergroundDecos3x2_2
            || itemId == ItemId.UndergroundDecos3x2_3
            || itemId == ItemId.UndergroundDecos3x2_4
            || itemId == ItemId.UndergroundDecos3x2_5
            || itemId == ItemId.UndergroundDecos3x2_6
            || itemId == ItemId.UndergroundDecos3x2_7
            || itemId == ItemId.UndergroundDecos3x2_8
            || itemId == ItemId.UndergroundDecos3x2_9
            || itemId == ItemId.UndergroundDecos3x2_10
            || itemId == ItemId.UndergroundDecos3x2_11
            || itemId == ItemId.UndergroundDecos3x2_12
            || itemId == ItemId.RuinDecos3x2_1
            || itemId == ItemId.RuinDecos3x2_2
            || itemId == ItemId.RuinDecos3x2_3
            || itemId == ItemId.WebDecos3x2_1
            || itemId == ItemId.WebDecos3x2_2
            || itemId == ItemId.WebDecos3x2_3
            || itemId == ItemId.WebDecos3x2_4
            || itemId == ItemId.WebDecos3x2_5
            || itemId == ItemId.BonesDecos3x2_1
            || itemId == ItemId.BonesDecos3x2_2
            || itemId == ItemId.BonesDecos3x2_3
            || itemId == ItemId.BonesDecos3x2_4
            || itemId == ItemId.BonesDecos3x2_5
            || itemId == ItemId.BonesDecos3x2_6
            || itemId == ItemId.BonesDecos3x2_7
            || itemId == ItemId.HellDecos3x2_1
            || itemId == ItemId.HellDecos3x2_2
            || itemId == ItemId.HellDecos3x2_3
            || itemId == ItemId.LargeStoneStalagmites_1
            || itemId == ItemId.LargeStoneStalagmites_2
            || itemId == ItemId.LargeStoneStalagmites_3
            || itemId == ItemId.LargeSandstoneStalagmites_1
            || itemId == ItemId.LargeSandstoneStalagmites_2
            || itemId == ItemId.LargeSandstoneStalagmites_3
            || itemId == ItemId.LargeMarbleStalagmites_1
            || itemId == ItemId.LargeMarbleStalagmites_2
            || itemId == ItemId.LargeMarbleStalagmites_3
            || itemId == ItemId.LargeGraniteStalagmites_1
            || itemId == ItemId.LargeGraniteStalagmites_2
            || itemId == ItemId.LargeGraniteStalagmites_3
            || itemId == ItemId.SmallStoneStalagmites_1
            || itemId == ItemId.SmallStoneStalagmites_2
            || itemId == ItemId.SmallStoneStalagmites_3
            || itemId == ItemId.SmallSandstoneStalagmites_1
            || itemId == ItemId.SmallSandstoneStalagmites_2
            || itemId == ItemId.SmallSandstoneStalagmites_3
            || itemId == ItemId.SmallMarbleStalagmites_1
            || itemId == ItemId.SmallMarbleStalagmites_2
            || itemId == ItemId.SmallMarbleStalagmites_3
            || itemId == ItemId.SmallGraniteStalagmites_1
            || itemId == ItemId.SmallGraniteStalagmites_2
            || itemId == ItemId.SmallGraniteStalagmites_3
            || itemId == ItemId.DungeonDecos3x2_1
            || itemId == ItemId.DungeonDecos3x2_2
            || itemId == ItemId.DungeonDecos3x2_3
            || itemId == ItemId.DungeonDecos3x2_4
            || itemId == ItemId.DungeonDecos3x2_5
            || itemId == ItemId.DungeonDecos3x2_6
            || itemId == ItemId.DungeonDecos3x2_7
            || itemId == ItemId.DungeonDecos3x2_8
            || itemId == ItemId.DungeonDecos3x2_9
            || itemId == ItemId.DungeonDecos3x2_10
            || itemId == ItemId.DungeonDecos3x2_11
            || itemId == ItemId.DungeonDecos2x1_1
            || itemId == ItemId.DungeonDecos2x1_2;
    }
    /// <summary>
    /// Eleven mask ids. MushroomGrassMaks is matched by its enum name exactly as it is spelled.
    /// </summary>
    public static bool IsMask(this ItemId itemId)
    {
        return itemId == ItemId.DirtMask
            || itemId == ItemId.WaterMask
            || itemId == ItemId.GreenGrassMask
            || itemId == ItemId.WarmGrassMask
            || itemId == ItemId.SnowGrassMask
            || itemId == ItemId.LavaMask
            || itemId == ItemId.HoneyMask
            || itemId == ItemId.CorruptGrassMask
            || itemId == ItemId.CrimsonGrassMask
            || itemId == ItemId.MushroomGrassMaks
            || itemId == ItemId.MudMask;
    }
    /// <summary>
    /// What counts as empty depends on the layer. Main ignores the wall but treats liquid as
    /// filling the cell. Wall looks only at WallId. Any other layer needs the tile, the liquid and
    /// the wall to all be empty.
    /// </summary>
    public static bool IsAir(this TileData tileData, ChunkletLayer layer)
    {
        if (layer == ChunkletLayer.Main)
        {
            // Example: a cell whose TileId is Air but which holds water is not air on Main. The
            // same cell is air on Wall if its WallId is Air.
            return tileData.TileId == ItemId.Air && tileData.ContainsLiquid == false;
        }
        else if (layer == ChunkletLayer.Wall)
        {
            return tileData.WallId == ItemId.Air;
        }
        else
        {
            // Every ChunkletLayer value other than Main and Wall reaches this branch, so a newly
            // added layer value gets this strictest test.
            return tileData.TileId == ItemId.Air && tileData.ContainsLiquid == false && tileData.WallId == ItemId.Air;
        }
    }
    public static bool IsLightSource(this ItemId id)
    {
        // The result comes from the settings that TileSettingsSet.GetTileSettings returns for the
        // id, not from a list here. Changing which tiles give light means editing those settings.
        return TileSettingsSet.GetTileSettings(id).IsLightSource;
    }
    public static bool IsPlatform(this ItemId id)
    {
        // Only the wooden platform counts as a platform.
        return id == ItemId.WoodenPlatform;
    }
    public static bool IsChest(this ItemId id)
    {
        // Eight chest ids across forest, dungeon, hell, jungle and snow. Each numbered variant of
        // a biome has to be listed on its own.
        return id == ItemId.Chest_forest_1 ||
            id == ItemId.Chest_dungeon_1 ||
            id == ItemId.Chest_dungeon_2 ||
            id == ItemId.Chest_hell_1 ||
            id == ItemId.Chest_hell_2 ||
            id == ItemId.Chest_jungle_1 ||
            id == ItemId.Chest_jungle_2 ||
            id == ItemId.Chest_snow_1;
    }
    public static bool IsPot(this ItemId id)
    {
        // Numbered pot variants of the dungeon, snow, desert, hell, forest and jungle biomes.
        return id == ItemId.Pot_dungeon_1 ||
            id == ItemId.Pot_snow_1 ||
            id == ItemId.Pot_desert_1 ||
            id == ItemId.Pot_snow_2 ||
            id == ItemId.Pot_hell_1 ||
            id == ItemId.Pot_dungeon_2 ||
            id == ItemId.Pot_forest_1 ||
            id == ItemId.Pot_jungle_1 ||
            id == ItemId.Pot_jungle_2 ||
            id == ItemId.Pot_jungle_3 ||
            id == ItemId.Pot_desert_1 ||
            id == ItemId.Pot_desert_2 ||
            id == ItemId.Pot_desert_3 ||
            id == ItemId.Pot_forest_2;
    }
    public static bool IsDoor(this ItemId id)
    {
        // The open and the closed door both match, so callers can treat a door the same way
        // whichever state it is in.
        return id == ItemId.WoodenDoorClosed
            || id == ItemId.WoodenDoorOpened;
    }
    public static bool IsVines(this ItemId id)
    {
        return id == ItemId.Vines;
    }
    public static bool IsChandelier(this ItemId id)
    {
        return id == ItemId.CopperChandelier;
    }
    public static bool IsCampfire(this ItemId id)
    {
        return id == ItemId.Campfire;
    }
    /// <summary>
    /// Works on WeaponType rather than ItemId. Bow and SnowCannon are the only weapon types that
    /// return true.
    /// </summary>
    public static bool IsProjectileGunWeapon(this WeaponType weaponType)
    {
        return weaponType == WeaponType.Bow || weaponType == WeaponType.SnowCannon;
    }
    public static bool IsDirt(this ItemId id)
    {
        // Grass-covered dirt counts as dirt, which is what lets IsSameGroup join Dirt and
        // GreenGrassBlock.
        return id == ItemId.Dirt || id == ItemId.GreenGrassBlock;
    }
    public static bool IsMud(this ItemId id)
    {
        // The same pairing for the jungle: Mud and JungleGrassBlock.
        return id == ItemId.Mud || id == ItemId.JungleGrassBlock;
    }
    public static bool IsBar(this ItemId id)
    {
        // Seven bars, including hellstone and obsidian bars as well as the metal bars.
        return id == ItemId.IronBar ||
            id == ItemId.CopperBar ||
            id == ItemId.GoldBar ||
            id == ItemId.HellstoneBar ||
            id == ItemId.ObsidianBar ||
            id == ItemId.PlatinumBar ||
            id == ItemId.SilverBar;
    }
    public static bool IsGemstone(this ItemId id)
    {
        // Six gem items. Their ores are matched by IsOre, not here.
        return id == ItemId.Amethyst ||
            id == ItemId.Topaz ||
            id == ItemId.Sapphire ||
            id == ItemId.Emerald ||
            id == ItemId.Ruby ||
            id == ItemId.Diamond;
    }
    public static bool IsSameGroup(this ItemId id, ItemId checkId)
    {
        // True when the ids are equal, when both are in the dirt pair, or when both are in the mud
        // pair; swapping the arguments gives the same answer. Examples: Dirt with GreenGrassBlock
        // gives true. Dirt with Mud gives false. GreenGrassBlock with JungleGrassBlock gives
        // false, because no single pair holds both.
        return id == checkId || (id.IsDirt() && checkId.IsDirt()) || (id.IsMud() && checkId.IsMud());
    }
    public static bool IsTorch(this ItemId id)
    {
        return id == ItemId.Torch;
    }
    public static bool IsOre(this ItemId id)
    {
        // Twelve ore ids: copper, iron, silver, gold, platinum, obsidian, and the six gem ores
        // that match the items of IsGemstone.
        return id == ItemId.AmethystOre ||
            id == ItemId.CopperOre ||
            id == ItemId.DiamondOre ||
            id == ItemId.EmeraldOre ||
            id == ItemId.GoldOre ||
            id == ItemId.IronOre ||
            id == ItemId.ObsidianOre ||
            id == ItemId.PlatinumOre ||
            id == ItemId.RubyOre ||
            id == ItemId.SapphireOre ||
            id == ItemId.SilverOre ||
            id == ItemId.TopazOre;
    }
    public static bool IsShiningFlower(this ItemId id)
    {
        // Blinkroot, Fireblossom, Moonglow and Shiverthorn are the only ids that match.
        return id == ItemId.Blinkroot ||
            id == ItemId.Fireblossom ||
            id == ItemId.Moonglow ||
            id == ItemId.Shiverthorn;
    }
    public static bool IsRope(this ItemId id)
    {
        return id == ItemId.Rope;
    }
    public static bool IsPotion(this ItemId id)
    {
        // Four potion ids: two healing potions, the recall potion and the obsidian skin potion.
        return id == ItemId.LesserHealingPotion ||
            id == ItemId.HealingPotion ||
            id == ItemId.RecallPotion ||
            id == ItemId.ObsidianSkinPotion;
    }
    public static bool IsDungeonWall(this ItemId id)
    {
        // Matches the blue, green and pink brick blocks as well as their brick, slab and tiled
        // walls. So IsDungeonWall(BlueBrick) is true, while IsWall(BlueBrick) is false because
        // that name does not end in "Wall".
        return id == ItemId.BlueBrick ||
        id == ItemId.BlueBrickWall ||
        id == ItemId.GreenBrick ||
        id == ItemId.GreenBrickWall ||
        id == ItemId.PinkBrick ||
        id == ItemId.PinkBrickWall ||
        id == ItemId.BlueSlabWall ||
        id == ItemId.GreenSlabWall ||
        id == ItemId.PinkSlabWall ||
        id == ItemId.BlueTiledWall ||
        id == ItemId.GreenTiledWall ||
        id == ItemId.PinkTiledWall;
    }
    public static bool IsStalactite(this ItemId id)
    {
        // The same 30 stalactite ids that IsUpDecos accepts.
        return id == ItemId.LargeStoneStalactites_1 ||
        id == ItemId.LargeStoneStalactites_2 ||
        id == ItemId.LargeStoneStalactites_3 ||
        id == ItemId.SmallStoneStalactites_1 ||
        id == ItemId.SmallStoneStalactites_2 ||
        id == ItemId.SmallStoneStalactites_3 ||
        id == ItemId.LargeSandstoneStalactites_1 ||
        id == ItemId.LargeSandstoneStalactites_2 ||
        id == ItemId.LargeSandstoneStalactites_3 ||
        id == ItemId.SmallSandstoneStalactites_1 ||
        id == ItemId.SmallSandstoneStalactites_2 ||
        id == ItemId.SmallSandstoneStalactites_3 ||
        id == ItemId.LargeMarbleStalactites_1 ||
        id == ItemId.LargeMarbleStalactites_2 ||
        id == ItemId.LargeMarbleStalactites_3 ||
        id == ItemId.SmallMarbleStalactites_1 ||
        id == ItemId.SmallMarbleStalactites_2 ||
        id == ItemId.SmallMarbleStalactites_3 ||
        id == ItemId.LargeGraniteStalactites_1 ||
        id == ItemId.LargeGraniteStalactites_2 ||
        id == ItemId.LargeGraniteStalactites_3 ||
        id == ItemId.SmallGraniteStalactites_1 ||
        id == ItemId.SmallGraniteStalactites_2 ||
        id == ItemId.SmallGraniteStalactites_3 ||
        id == ItemId.LargeSnowStalactites_1 ||
        id == ItemId.LargeSnowStalactites_2 ||
        id == ItemId.LargeSnowStalactites_3 ||
        id == ItemId.SmallSnowStalactites_1 ||
        id == ItemId.SmallSnowStalactites_2 ||
        id == ItemId.SmallSnowStalactites_3;
    }
    /// <summary>
    /// Decides by the enum member name rather than a list, so any member whose name ends in "Wall"
    /// counts as a wall without any change here.
    /// </summary>
    public static bool IsWall(this ItemId id)
    {
        // ToString gives the member name. For a value with no named member it gives the number,
        // which never ends in "Wall".
        var idName = id.ToString();
        // Names shorter than four characters are compared whole instead of making Substring throw.
        // Example: "Air" stays "Air" and returns false, while "BlueBrickWall" yields "Wall".
        var last4 = idName.Substring(idName.Length < 4 ? 0 : idName.Length - 4);
        // string.Equals compares ordinally and is case-sensitive, so a name ending in "wall" would
        // not match.
        return last4.Equals("Wall");
    }
    public static bool CausesBurningEffect(this ItemId id)
    {
        // Hellstone and HellstoneBrick are the only ids that return true.
        return id == ItemId.Hellstone || id == ItemId.HellstoneBrick;
    }
    public static bool IsZombie(this EntityId id)
    {
        // Eighteen zombie kinds, with names as they stand in EntityId, ZombieTwiggiy among them.
        return id == EntityId.ZombieDesert  ||
            id == EntityId.ZombieBald ||
            id == EntityId.ZombieBlood ||
            id == EntityId.ZombieBride ||
            id == EntityId.ZombieFemale ||
            id == EntityId.ZombieForest ||
            id == EntityId.ZombieGroom ||
            id == EntityId.ZombieHell ||
            id == EntityId.ZombieJungle ||
            id == EntityId.ZombieNurse ||
            id == EntityId.ZombiePincushion ||
            id == EntityId.ZombieSanta ||
            id == EntityId.ZombieSlimed ||
            id == EntityId.ZombieSnow ||
            id == EntityId.ZombieSpored ||
            id == EntityId.ZombieSwamp ||
            id == EntityId.ZombieTourist ||
            id == EntityId.ZombieTwiggiy;
    }
    public static bool IsSlime(this EntityId id)
    {
        // Five biome slimes and three spiked slimes, matched by their EntityId names as spelled.
        return id == EntityId.SlimeDesert ||
            id == EntityId.SlimeForest ||
            id == EntityId.SlimeHell ||
            id == EntityId.SlimeJungle ||
            id == EntityId.SlimeSnow ||
            id == EntityId.SpickedSlimeJungle ||
            id == EntityId.SpickedSlimeDesert ||
            id == EntityId.SpickedSlimeSnow;
    }
}
