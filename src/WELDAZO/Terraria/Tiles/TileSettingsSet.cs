/*
 * Maps item identifiers to tile settings objects, holding one shared instance per settings kind in
 * private static readonly fields and handing them out through one lookup method. The fields are
 * built together when the class is first initialized and are never reassigned, so every lookup for
 * a given identifier returns the same object for the life of the process. GetTileSettings is the
 * only way in: it switches on the identifier and lets groups of variant identifiers fall through
 * to one shared instance. Any identifier without a case gets a general fallback instance. No call
 * order is needed beyond the runtime's own type initialization before first use.
 */
namespace WELDAZO.Terraria.Tiles
{
    /// <summary>
    /// Static, so callers need no instance and all share one set of objects. Every field is
    /// private, so the switch in GetTileSettings is the only way to reach them. Adding a settings
    /// kind therefore takes two steps: declare a field here, then add at least one case that
    /// returns it. A field with no case is still built at initialization but is never handed out.
    /// </summary>
    public static class TileSettingsSet
    {
        #region Default

        /// <summary>
        /// Fallback returned by the default branch for every identifier without a case of its own,
        /// including integer values cast to ItemId that the enum does not define. Because it
        /// catches everything unmatched, a new ItemId member left out of the switch silently gets
        /// these settings, with no error at compile time or at run time.
        /// </summary>
        private static readonly TileSettings Default = new DefaultTileSettings();
        /// <summary>
        /// Kept apart from Default: ItemId.Void has its own case and returns this object, so Void
        /// never falls back to Default even though both sit in the same region.
        /// </summary>
        private static readonly TileSettings Void = new VoidTileSettings();

        #endregion

        #region Dirt

        /// <summary>
        /// Each field is created once by its initializer when the class is initialized, and the
        /// runtime runs static initializers in the order they appear in the file. A settings
        /// constructor that called GetTileSettings during this initialization would get null for
        /// any field declared after its own, because that initializer has not run yet.
        /// </summary>
        private static readonly TileSettings Dirt = new DirtTileSettings();

        #endregion

        #region Stone

        /// <summary>
        /// If any constructor in these initializers throws, the runtime wraps the failure in a
        /// TypeInitializationException. Every later use of TileSettingsSet then throws again, so
        /// one failing settings class stops lookups for every tile, not just its own.
        /// </summary>
        private static readonly TileSettings Stone = new StoneTileSettings();

        #endregion

        #region Slush

        /// <summary>
        /// Readonly only stops the field from pointing at another object after initialization; it
        /// does not freeze the object itself. Whatever a caller changes on a returned instance is
        /// therefore seen by every later caller that asks for the same identifier, and by every
        /// other identifier mapped to that instance.
        /// </summary>
        private static readonly TileSettings Slush = new SlushTileSettings();

        #endregion

        #region Air

        /// <summary>
        /// Returned for ItemId.Air. Its case comes first in the switch, but case order has no
        /// effect on the result: C# forbids duplicate labels, so each identifier can match exactly
        /// one case.
        /// </summary>
        private static readonly TileSettings Air = new AirTileSettings();

        #endregion

        #region Water

        /// <summary>
        /// Water, Lava and Air are single-identifier entries: one field, one case and one object,
        /// with no other identifier sharing any of them.
        /// </summary>
        private static readonly TileSettings Water = new WaterTileSettings();

        #endregion

        #region Lava

        private static readonly TileSettings Lava = new LavaTileSettings();

        #endregion

        #region Chest

        /// <summary>
        /// Shared by every chest identifier in the switch. Since all chests get this same object,
        /// anything that must differ between chest variants cannot come from this lookup and has to
        /// be keyed on the identifier itself.
        /// </summary>
        private static readonly TileSettings Chest = new ChestTileSettings();

        #endregion

        #region Furnace

        private static readonly TileSettings Furnace = new FurnaceTileSettings();

        #endregion

        #region Workbench

        private static readonly TileSettings Workbench = new WorkbenchTileSettings();

        #endregion

        #region Sand

        private static readonly TileSettings Sand = new SandTileSettings();

        #endregion

        #region Leaves

        private static readonly TileSettings Leaves = new LeavesTileSettings();

        #endregion

        #region Blinkroot

        private static readonly TileSettings Blinkroot = new BlinkrootTileSettings();

        #endregion

        #region Fireblossom

        private static readonly TileSettings Fireblossom = new FireblossomTileSettings();

        #endregion

        #region Moonglow

        private static readonly TileSettings Moonglow = new MoonglowTileSettings();

        #endregion

        #region Shiverthorn

        private static readonly TileSettings Shiverthorn = new ShiverthornTileSettings();

        #endregion

        #region Ice

        private static readonly TileSettings Ice = new IceTileSettings();

        #endregion

        #region WoodenDoorClosed

        /// <summary>
        /// The closed and opened door states map to two distinct objects. Code that switches a door
        /// between states gets the other settings only if it also changes the identifier it looks
        /// up.
        /// </summary>
        private static readonly TileSettings WoodenDoorClosed = new WoodenDoorClosedTileSettings();

        #endregion

        #region WoodenDoorOpened

        private static readonly TileSettings WoodenDoorOpened = new WoodenDoorOpenedTileSettings();

        #endregion

        #region WoodWall

        private static readonly TileSettings WoodWall = new WoodWallTileSettings();

        #endregion

        #region GlassWall

        private static readonly TileSettings GlassWall = new GlassWallTileSettings();

        #endregion

        #region SnowWall

        private static readonly TileSettings SnowWall = new SnowWallTileSettings();

        #endregion

        #region StoneWall

        private static readonly TileSettings StoneWall = new StoneWallTileSettings();

        #endregion

        #region DirtWall

        private static readonly TileSettings DirtWall = new DirtWallTileSettings();

        #endregion

        #region IceWall

        /// <summary>
        /// Shared by two identifiers: both ItemId.IceBrickWall and ItemId.IceWall return this
        /// object, and there is no separate field for IceBrickWall.
        /// </summary>
        private static readonly TileSettings IceWall = new IceWallTileSettings();

        #endregion

        #region SnowBrick

        private static readonly TileSettings SnowBrick = new SnowBrickTileSettings();

        #endregion

        #region IceBrick

        private static readonly TileSettings IceBrick = new IceBrickTileSettings();

        #endregion

        #region Sawmill

        private static readonly TileSettings Sawmill = new SawmillTileSettings();

        #endregion

        #region Loom

        private static readonly TileSettings Loom = new LoomTileSettings();

        #endregion

        #region Torch

        private static readonly TileSettings Torch = new TorchTileSettings();

        #endregion

        #region Cactus

        private static readonly TileSettings Cactus = new CactusTileSettings();

        #endregion

        #region Glass

        private static readonly TileSettings Glass = new GlassTileSettings();

        #endregion

        #region Clay

        private static readonly TileSettings Clay = new ClayTileSettings();

        #endregion

        #region Vines

        /// <summary>
        /// Its settings type is VinesSettings, without Tile in the name, as is SunflowerSettings
        /// below. Both are still assigned to TileSettings fields and are returned by the switch
        /// like every other entry.
        /// </summary>
        private static readonly TileSettings Vines = new VinesSettings();

        #endregion

        #region Pot

        /// <summary>
        /// As with Chest, one object serves every pot identifier in the switch, whatever biome or
        /// number the identifier carries.
        /// </summary>
        private static readonly TileSettings Pot = new PotTileSettings();

        #endregion

        #region Sunflower

        private static readonly TileSettings Sunflower = new SunflowerSettings();

        #endregion

        #region Table

        /// <summary>
        /// Reached through ItemId.WoodenTable rather than an identifier named Table. The lookup
        /// matches on the identifier in the switch, not on field names, so renaming a field never
        /// changes which identifier reaches it.
        /// </summary>
        private static readonly TileSettings Table = new TableTileSettings();

        #endregion

        #region Chair

        private static readonly TileSettings Chair = new ChairTileSettings();

        #endregion

        #region Banner

        private static readonly TileSettings Banner = new BannerTileSettings();

        #endregion

        #region Statue

        private static readonly TileSettings Statue = new StatueTileSettings();

        #endregion

        #region Chandelier

        /// <summary>
        /// Reached only through ItemId.CopperChandelier. No other chandelier identifier has a case
        /// here, so any other one would fall back to Default.
        /// </summary>
        private static readonly TileSettings Chandelier = new ChandelierTileSettings();

        #endregion

        #region Cobweb

        private static readonly TileSettings Cobweb = new CobwebTileSettings();

        #endregion

        #region Chain

        private static readonly TileSettings Chain = new ChainTileSettings();

        #endregion

        #region Platform

        /// <summary>
        /// Reached only through ItemId.WoodenPlatform, just as Table and Chair are reached only
        /// through their wooden identifiers.
        /// </summary>
        private static readonly TileSettings Platform = new PlatformTileSettings();

        #endregion

        #region Bed

        private static readonly TileSettings Bed = new BedTileSettings();

        #endregion

        #region Mud

        private static readonly TileSettings Mud = new MudTileSettings();

        #endregion

        #region Granite

        private static readonly TileSettings Granite = new GraniteTileSettings();

        #endregion

        #region Marble

        private static readonly TileSettings Marble = new MarbleTileSettings();

        #endregion

        #region Ores

        /// <summary>
        /// The six gem fields end in Block, but the switch reaches them through identifiers ending
        /// in Ore; for example ItemId.AmethystOre returns AmethystBlock. A search by identifier
        /// name alone will not find these fields.
        /// </summary>
        private static readonly TileSettings AmethystBlock = new AmethystOreTileSettings();
        private static readonly TileSettings DiamondBlock = new DiamondOreTileSettings();
        private static readonly TileSettings EmeraldBlock = new EmeraldOreTileSettings();
        private static readonly TileSettings TopazBlock = new TopazOreTileSettings();
        private static readonly TileSettings RubyBlock = new RubyOreTileSettings();
        private static readonly TileSettings SapphireBlock = new SapphireOreTileSettings();
        /// <summary>
        /// Unlike the gem fields above, the metal and obsidian ore fields share the names of their
        /// identifiers, so ItemId.CopperOre returns CopperOre.
        /// </summary>
        private static readonly TileSettings CopperOre = new CopperOreTileSettings();
        private static readonly TileSettings GoldOre = new GoldOreTileSettings();
        private static readonly TileSettings IronOre = new IronOreTileSettings();
        private static readonly TileSettings ObsidianOre = new ObsidianOreTileSettings();
        private static readonly TileSettings PlatinumOre = new PlatinumOreTileSettings();
        private static readonly TileSettings SilverOre = new SilverOreTileSettings();

        #endregion

        #region Sandstone

        private static readonly TileSettings Sandstone = new SandstoneTileSettings();

        #endregion

        #region HardenedSand

        private static readonly TileSettings HardenedSand = new HardenedSandTileSettings();

        #endregion

        #region Hellstone

        private static readonly TileSettings Hellstone = new HellstoneTileSettings();

        #endregion

        #region AshBlock

        private static readonly TileSettings AshBlock = new AshBlockTileSettings();

        #endregion

        #region SiltBlock

        private static readonly TileSettings SiltBlock = new SiltBlockTileSettings();

        #endregion

        #region Snow

        private static readonly TileSettings Snow = new SnowTileSettings();

        #endregion

        #region CopperBrick

        private static readonly TileSettings CopperBrick = new CopperBrickTileSettings();

        #endregion

        #region GoldBrick

        private static readonly TileSettings GoldBrick = new GoldBrickTileSettings();

        #endregion

        #region IronBrick

        private static readonly TileSettings IronBrick = new IronBrickTileSettings();

        #endregion

        #region DungeonBrick

        private static readonly TileSettings DungeonBrick = new DungeonBrickTileSettings();

        #endregion

        #region GreenBrick

        private static readonly TileSettings GreenBrick = new GreenBrickTileSettings();

        #endregion

        #region PinkBrick

        private static readonly TileSettings PinkBrick = new PinkBrickTileSettings();

        #endregion

        #region GrayBrick

        private static readonly TileSettings GrayBrick = new GrayBrickTileSettings();

        #endregion

        #region SilverBrick

        private static readonly TileSettings SilverBrick = new SilverBrickTileSettings();

        #endregion

        #region PlatinumBrick

        private static readonly TileSettings PlatinumBrick = new PlatinumBrickTileSettings();

        #endregion

        #region ObsidianBrick

        private static readonly TileSettings ObsidianBrick = new ObsidianBrickTileSettings();

        #endregion

        #region MudstoneBrick

        private static readonly TileSettings MudstoneBrick = new MudstoneBrickTileSettings();

        #endregion

        #region SandstoneBrick

        private static readonly TileSettings SandstoneBrick = new SandstoneBrickTileSettings();

        #endregion

        #region RedBrick

        private static readonly TileSettings RedBrick = new RedBrickTileSettings();

        #endregion

        #region BlueBrick

        private static readonly TileSettings BlueBrick = new BlueBrickTileSettings();

        #endregion

        #region HellstoneBrick

        private static readonly TileSettings HellstoneBrick = new HellstoneBrickTileSettings();

        #endregion

        #region Bars

        /// <summary>
        /// Each of the seven bars has its own field and its own case, so no two bar identifiers
        /// share an object.
        /// </summary>
        private static readonly TileSettings CopperBar = new CopperBarTileSettings();
        private static readonly TileSettings GoldBar = new GoldBarTileSettings();
        private static readonly TileSettings IronBar = new IronBarTileSettings();
        private static readonly TileSettings PlatinumBar = new PlatinumBarTileSettings();
        private static readonly TileSettings SilverBar = new SilverBarTileSettings();
        private static readonly TileSettings ObsidianBar = new ObsidianBarTileSettings();
        private static readonly TileSettings HellstoneBar = new HellstoneBarTileSettings();

        #endregion

        #region WoodenBeam

        private static readonly TileSettings WoodenBeam = new WoodenBeamTileSettings();

        #endregion

        #region IronAnvil

        private static readonly TileSettings IronAnvil = new IronAnvilTileSettings();

        #endregion

        #region GreenGrassBlock

        private static readonly TileSettings GreenGrassBlock = new GreenGrassBlockTileSettings();

        #endregion

        #region JungleGrassBlock

        private static readonly TileSettings JungleGrassBlock = new JungleGrassBlockTileSettings();

        #endregion

        #region SnowGrassBlock

        private static readonly TileSettings SnowGrassBlock = new SnowGrassBlockTileSettings();

        #endregion

        #region TreeBlocks

        /// <summary>
        /// Four tree block kinds, each with its own object. These are distinct from WoodBlock and
        /// LivingWood below, which have their own identifiers and fields.
        /// </summary>
        private static readonly TileSettings WoodTreeBlock = new WoodTreeBlockTileSettings();
        private static readonly TileSettings RichMahoganyTreeBlock = new RichMahoganyTreeBlockTileSettings();
        private static readonly TileSettings BorealWoodTreeBlock = new BorealWoodTreeBlockTileSettings();
        private static readonly TileSettings PalmWoodTreeBlock = new PalmWoodTreeBlockTileSettings();

        #endregion

        #region Wood

        /// <summary>
        /// Reached through ItemId.Wood, not through a WoodBlock identifier; the field name and the
        /// identifier differ here.
        /// </summary>
        private static readonly TileSettings WoodBlock = new WoodBlockTileSettings();

        #endregion

        #region LivingWood

        private static readonly TileSettings LivingWood = new LivingWoodTileSettings();

        #endregion

        #region LeafBlock

        /// <summary>
        /// LeafBlock, the plain Leaves field declared further up and the three wood-specific leaves
        /// fields below are five separate objects, each reached by its own identifier.
        /// </summary>
        private static readonly TileSettings LeafBlock = new LeafBlockTileSettings();

        #endregion

        #region Leaves

        private static readonly TileSettings RichMahoganyLeaves = new RichMahoganyLeavesTileSettings();
        private static readonly TileSettings BorealLeaves = new BorealLeavesTileSettings();
        private static readonly TileSettings PalmLeaves = new PalmLeavesTileSettings();

        #endregion

        #region Daybloom

        private static readonly TileSettings Daybloom = new DaybloomTileSettings();

        #endregion

        #region Waterleaf

        private static readonly TileSettings Waterleaf = new WaterleafTileSettings();

        #endregion

        #region JungleRose

        private static readonly TileSettings JungleRose = new JungleRoseTileSettings();

        #endregion

        #region Mushroom

        private static readonly TileSettings Mushroom = new MushroomTileSettings();

        #endregion

        #region GreenGrass

        private static readonly TileSettings GreenGrass = new GreenGrassTileSettings();

        #endregion

        #region JungleGrass

        private static readonly TileSettings JungleGrass = new JungleGrassTileSettings();

        #endregion

        #region LivingWoodWall

        private static readonly TileSettings LivingWoodWall = new LivingWoodWallTileSettings();

        #endregion

        #region PumpkinWall

        private static readonly TileSettings PumpkinWall = new PumpkinWallTileSettings();

        #endregion

        #region SnowBrickWall

        private static readonly TileSettings SnowBrickWall = new SnowBrickWallTileSettings();

        #endregion

        #region GraniteWall

        private static readonly TileSettings GraniteWall = new GraniteWallTileSettings();

        #endregion

        #region MarbleWall

        private static readonly TileSettings MarbleWall = new MarbleWallTileSettings();

        #endregion

        #region SandstoneBrickWall

        private static readonly TileSettings SandstoneBrickWall = new SandstoneBrickWallTileSettings();

        #endregion

        #region CopperBrickWall

        private static readonly TileSettings CopperBrickWall = new CopperBrickWallTileSettings();

        #endregion

        #region SilverBrickWall

        private static readonly TileSettings SilverBrickWall = new SilverBrickWallTileSettings();

        #endregion

        #region GoldBrickWall

        private static readonly TileSettings GoldBrickWall = new GoldBrickWallTileSettings();

        #endregion

        #region PlatinumBrickWall

        private static readonly TileSettings PlatinumBrickWall = new PlatinumBrickWallTileSettings();

        #endregion

        #region ObsidianBrickWall

        private static readonly TileSettings ObsidianBrickWall = new ObsidianBrickWallTileSettings();

        #endregion

        #region GrayBrickWall

        private static readonly TileSettings GrayBrickWall = new GrayBrickWallTileSettings();

        #endregion

        #region RedBrickWall

        private static readonly TileSettings RedBrickWall = new RedBrickWallTileSettings();

        #endregion

        #region MudstoneBrickWall

        private static readonly TileSettings MudstoneBrickWall = new MudstoneBrickWallTileSettings();

        #endregion

        #region PlankedWall

        private static readonly TileSettings PlankedWall = new PlankedWallTileSettings();

        #endregion

        #region BlueBrickWall

        private static readonly TileSettings BlueBrickWall = new BlueBrickWallTileSettings();

        #endregion

        #region BlueTiledWall

        private static readonly TileSettings BlueTiledWall = new BlueTiledWallTileSettings();

        #endregion

        #region BlueSlabWall

        private static readonly TileSettings BlueSlabWall = new BlueSlabWallTileSettings();

        #endregion

        #region SandstoneWall

        private static readonly TileSettings SandstoneWall = new SandstoneWallTileSettings();

        #endregion

        #region MudWall

        private static readonly TileSettings MudWall = new MudWallTileSettings();

        #endregion

        #region RocksWall

        private static readonly TileSettings RocksWall = new RocksWallTileSettings();

        #endregion

        #region SpiderWall

        private static readonly TileSettings SpiderWall = new SpiderWallTileSettings();

        #endregion

        #region HardenedSandWall

        private static readonly TileSettings HardenedSandWall = new HardenedSandWallTileSettings();

        #endregion

        #region HellstoneBrickWall

        private static readonly TileSettings HellstoneBrickWall = new HellstoneBrickWallTileSettings();

        #endregion

        #region GreenBrickWall

        private static readonly TileSettings GreenBrickWall = new GreenBrickWallTileSettings();

        #endregion

        #region PinkBrickWall

        private static readonly TileSettings PinkBrickWall = new PinkBrickWallTileSettings();

        #endregion

        #region GreenSlabWall

        private static readonly TileSettings GreenSlabWall = new GreenSlabWallTileSettings();

        #endregion

        #region PinkSlabWall

        private static readonly TileSettings PinkSlabWall = new PinkSlabWallTileSettings();

        #endregion

        #region GreenTiledWall

        private static readonly TileSettings GreenTiledWall = new GreenTiledWallTileSettings();

        #endregion

        #region PinkTiledWall

        private static readonly TileSettings PinkTiledWall = new PinkTiledWallTileSettings();

        #endregion

        #region GrassWall

        private static readonly TileSettings GrassWall = new GrassWallTileSettings();

        #endregion

        #region FlowerWall

        private static readonly TileSettings FlowerWall = new FlowerWallTileSettings();

        #endregion

        #region CaveWall

        private static readonly TileSettings CaveWall = new CaveWallTileSettings();

        #endregion

        #region JungleWall

        private static readonly TileSettings JungleWall = new JungleWallTileSettings();

        #endregion

        #region PumpkinBlock

        private static readonly TileSettings PumpkinBlock = new PumpkinBlockTileSettings();

        #endregion

        #region Pumpkin

        private static readonly TileSettings Pumpkin = new PumpkinTileSettings();

        #endregion

        #region Bookcase

        private static readonly TileSettings Bookcase = new BookcaseTileSettings();

        #endregion

        #region GrandfatherClock

        private static readonly TileSettings GrandfatherClock = new GrandfatherClockTileSettings();

        #endregion

        #region Book

        private static readonly TileSettings Book = new BookTileSettings();

        #endregion

        #region PlacedBottle

        /// <summary>
        /// Reached through ItemId.Bottle; the field adds Placed to its name, but the identifier
        /// does not.
        /// </summary>
        private static readonly TileSettings PlacedBottle = new PlacedBottleTileSettings();

        #endregion

        #region Bedrock

        private static readonly TileSettings Bedrock = new BedrockTileSettings();

        #endregion

        #region BedrockWall

        private static readonly TileSettings BedrockWall = new BedrockWallTileSettings();

        #endregion

        #region AmethystWall

        private static readonly TileSettings AmethystWall = new AmethystWallTileSettings();

        #endregion

        #region TopazWall

        private static readonly TileSettings TopazWall = new TopazWallTileSettings();

        #endregion

        #region SaphireWall

        /// <summary>
        /// The spelling follows ItemId.SaphireWall, which differs from ItemId.SapphireOre and the
        /// SapphireBlock field above. A search for one spelling will not find the other.
        /// </summary>
        private static readonly TileSettings SaphireWall = new SaphireWallTileSettings();

        #endregion

        #region EmeraldWall

        private static readonly TileSettings EmeraldWall = new EmeraldWallTileSettings();

        #endregion

        #region RubyWall

        private static readonly TileSettings RubyWall = new RubyWallTileSettings();

        #endregion

        #region DiamondWall

        private static readonly TileSettings DiamondWall = new DiamondWallTileSettings();

        #endregion

        #region IronBrickWall

        private static readonly TileSettings IronBrickWall = new IronBrickWallTileSettings();

        #endregion

        #region BrickWall

        /// <summary>
        /// The plain BrickWall identifier has its own object, separate from the colored, metal and
        /// dungeon brick walls, each of which is reached by its own identifier.
        /// </summary>
        private static readonly TileSettings BrickWall = new BrickWallTileSettings();

        #endregion

        #region LavaWall

        private static readonly TileSettings LavaWall = new LavaWallTileSettings();

        #endregion

        #region DungeonBrickWall

        private static readonly TileSettings DungeonBrickWall = new DungeonBrickWallTileSettings();

        #endregion

        #region SandWall

        private static readonly TileSettings SandWall = new SandWallTileSettings();

        #endregion

        #region Campfire

        private static readonly TileSettings Campfire = new CampfireTileSettings();

        #endregion

        #region Coral

        private static readonly TileSettings Coral = new CoralTileSettings();

        #endregion

        #region Starfish

        private static readonly TileSettings Starfish = new StarfishTileSettings();

        #endregion

        #region Seashell

        private static readonly TileSettings Seashell = new SeashellTileSettings();

        #endregion

        #region GroundDecos1x1

        /// <summary>
        /// Shared by several families of 1x1 decoration identifiers; the case group that returns it
        /// is where the full set is listed.
        /// </summary>
        private static readonly TileSettings GroundDecos1x1 = new GroundDecos1x1TileSettings();

        #endregion

        #region Decos2x1

        /// <summary>
        /// Shared by the general, web, bones and dungeon 2x1 decoration identifiers. Snow 2x1
        /// decorations use SnowDecos2x1 instead.
        /// </summary>
        private static readonly TileSettings Decos2x1 = new Decos2x1TileSettings();

        #endregion

        #region Decos3x2

        /// <summary>
        /// The most widely shared object in this class, covering every non-snow 3x2 decoration
        /// family listed in its case group.
        /// </summary>
        private static readonly TileSettings Decos3x2 = new Decos3x2TileSettings();

        #endregion

        #region SnowGroundDecos1x1

        /// <summary>
        /// Snow 1x1 decorations are kept apart from GroundDecos1x1 and have their own twelve
        /// identifiers.
        /// </summary>
        private static readonly TileSettings SnowGroundDecos1x1 = new SnowGroundDecos1x1TileSettings();

        #endregion

        #region SnowDecos2x1

        /// <summary>
        /// Despite the name, this object also serves three wood decoration identifiers; see its
        /// case group.
        /// </summary>
        private static readonly TileSettings SnowDecos2x1 = new SnowDecos2x1TileSettings();

        #endregion

        #region SnowDecos3x2

        /// <summary>
        /// Covers the six snow 3x2 identifiers only. Every other 3x2 family returns Decos3x2.
        /// </summary>
        private static readonly TileSettings SnowDecos3x2 = new SnowDecos3x2TileSettings();

        #endregion

        #region SmallStalactites

        /// <summary>
        /// Shared by the small stone, sandstone, marble and granite stalactites. Snow ones use
        /// SnowSmallStalactites.
        /// </summary>
        private static readonly TileSettings SmallStalactites = new SmallStalactitesTileSettings();

        #endregion

        #region SmallStalagmites

        /// <summary>
        /// Small stalagmites of the four rock kinds share this object. No snow stalagmite field is
        /// declared, and no snow stalagmite identifier has a case.
        /// </summary>
        private static readonly TileSettings SmallStalagmites = new SmallStalagmitesTileSettings();

        #endregion

        #region LargeStalactites

        /// <summary>
        /// Large stalactites of the four rock kinds share this object, separate from the small ones
        /// and from SnowLargeStalactites.
        /// </summary>
        private static readonly TileSettings LargeStalactites = new LargeStalactitesTileSettings();

        #endregion

        #region LargeStalagmites

        /// <summary>
        /// Large stalagmites of the four rock kinds share this object, separate from
        /// SmallStalagmites.
        /// </summary>
        private static readonly TileSettings LargeStalagmites = new LargeStalagmitesTileSettings();

        #endregion

        #region SnowSmallStalactites

        /// <summary>
        /// Snow small stalactites have their own object, separate from SmallStalactites.
        /// </summary>
        private static readonly TileSettings SnowSmallStalactites = new SnowSmallStalactitesTileSettings();

        #endregion

        #region SnowLargeStalactites

        /// <summary>
        /// Snow large stalactites have their own object, separate from LargeStalactites.
        /// </summary>
        private static readonly TileSettings SnowLargeStalactites = new SnowLargeStalactitesTileSettings();

        #endregion

        #region CrystalHeart

        /// <summary>
        /// CrystalHeart and Rope are among the last initializers to run, so during initialization
        /// they are the last fields to stop being null.
        /// </summary>
        private static readonly TileSettings CrystalHeart = new CrystalHeartTileSettings();

        #endregion

        #region Rope

        private static readonly TileSettings Rope = new RopeTileSettings();

        #endregion

        /// <summary>
        /// Returns the shared settings object for an identifier. It only selects one of the fields
        /// built at initialization, so it never allocates and, once initialization has finished,
        /// never returns null. The parameter is named tileId but has type ItemId, and any ItemId
        /// value is accepted. Callers get a shared reference, not a copy, so a result must not be
        /// treated as private to one tile.
        /// </summary>
        public static TileSettings GetTileSettings(ItemId tileId)
        {
            // A switch on an enum compares its underlying integer value. An integer outside the
            // declared members can be cast to ItemId and passed in without error, and it goes to
            // the default branch. Labels stacked over one return all share that object.
            switch (tileId)
            {
                // Trace: GetTileSettings(ItemId.Air) matches this label and returns the Air field.
                // Calling it again returns the very same reference, not a new object.
                case ItemId.Air:
                    return Air;
                case ItemId.Lava:
                    return Lava;
                case ItemId.Water:
                    return Water;
                case ItemId.Dirt:
                    return Dirt;
                case ItemId.Mud:
                    return Mud;
                case ItemId.Clay:
                    return Clay;
                case ItemId.Torch:
                    return Torch;
                case ItemId.Glass:
                    return Glass;
                case ItemId.Stone:
                    return Stone;
                case ItemId.Slush:
                    return Slush;
                case ItemId.Granite:
                    return Granite;
                case ItemId.Marble:
                    return Marble;
                // Trace: ItemId.AmethystOre matches here and returns AmethystBlock. The same
                // pattern holds for diamond, emerald, topaz, ruby and sapphire, each returning its
                // own ...Block field.
                case ItemId.AmethystOre:
                    return AmethystBlock;
                case ItemId.DiamondOre:
                    return DiamondBlock;
                case ItemId.EmeraldOre:
                    return EmeraldBlock;
                case ItemId.TopazOre:
                    return TopazBlock;
                case ItemId.RubyOre:
                    return RubyBlock;
                case ItemId.SapphireOre:
                    return SapphireBlock;
                case ItemId.CopperOre:
                    return CopperOre;
                case ItemId.GoldOre:
                    return GoldOre;
                case ItemId.IronOre:
                    return IronOre;
                case ItemId.ObsidianOre:
                    return ObsidianOre;
                case ItemId.PlatinumOre:
                    return PlatinumOre;
                case ItemId.SilverOre:
                    return SilverOre;
                case ItemId.Sandstone:
                    return Sandstone;
                case ItemId.HardenedSand:
                    return HardenedSand;
                case ItemId.Hellstone:
                    return Hellstone;
                case ItemId.AshBlock:
                    return AshBlock;
                case ItemId.SiltBlock:
                    return SiltBlock;
                case ItemId.IceBrick:
                    return IceBrick;
                case ItemId.SnowBrick:
                    return SnowBrick;
                case ItemId.Snow:
                    return Snow;
                case ItemId.CopperBrick:
                    return CopperBrick;
                case ItemId.GoldBrick:
                    return GoldBrick;
                case ItemId.IronBrick:
                    return IronBrick;
                case ItemId.DungeonBrick:
                    return DungeonBrick;
                case ItemId.GreenBrick:
                    return GreenBrick;
                case ItemId.PinkBrick:
                    return PinkBrick;
                case ItemId.GrayBrick:
                    return GrayBrick;
                case ItemId.SilverBrick:
                    return SilverBrick;
                case ItemId.PlatinumBrick:
                    return PlatinumBrick;
                case ItemId.ObsidianBrick:
                    return ObsidianBrick;
                case ItemId.MudstoneBrick:
                    return MudstoneBrick;
                case ItemId.SandstoneBrick:
                    return SandstoneBrick;
                case ItemId.RedBrick:
                    return RedBrick;
                case ItemId.BlueBrick:
                    return BlueBrick;
                case ItemId.HellstoneBrick:
                    return HellstoneBrick;
                case ItemId.CopperBar:
                    return CopperBar;
                case ItemId.GoldBar:
                    return GoldBar;
                case ItemId.IronBar:
                    return IronBar;
                case ItemId.PlatinumBar:
                    return PlatinumBar;
                case ItemId.SilverBar:
                    return SilverBar;
                case ItemId.ObsidianBar:
                    return ObsidianBar;
                case ItemId.HellstoneBar:
                    return HellstoneBar;
                case ItemId.WoodenBeam:
                    return WoodenBeam;
                case ItemId.Sand:
                    return Sand;
                // Eight chest identifiers, from Chest_forest_1 to Chest_dungeon_2, fall through to
                // the single return below, so GetTileSettings(ItemId.Chest_hell_2) and
                // GetTileSettings(ItemId.Chest_snow_1) return the identical Chest object.
                case ItemId.Chest_forest_1:
                case ItemId.Chest_jungle_1:
                case ItemId.Chest_jungle_2:
                case ItemId.Chest_hell_1:
                case ItemId.Chest_hell_2:
                case ItemId.Chest_dungeon_1:
                case ItemId.Chest_snow_1:
                case ItemId.Chest_dungeon_2:
                    return Chest;
                case ItemId.Furnace:
                    return Furnace;
                case ItemId.Workbench:
                    return Workbench;
                case ItemId.IronAnvil:
                    return IronAnvil;
                case ItemId.GreenGrassBlock:
                    return GreenGrassBlock;
                case ItemId.JungleGrassBlock:
                    return JungleGrassBlock;
                case ItemId.SnowGrassBlock:
                    return SnowGrassBlock;
                case ItemId.WoodTreeBlock:
                    return WoodTreeBlock;
                case ItemId.RichMahoganyTreeBlock:
                    return RichMahoganyTreeBlock;
                case ItemId.BorealWoodTreeBlock:
                    return BorealWoodTreeBlock;
                case ItemId.PalmWoodTreeBlock:
                    return PalmWoodTreeBlock;
                case ItemId.LivingWood:
                    return LivingWood;
                case ItemId.LeafBlock:
                    return LeafBlock;
                case ItemId.Leaves:
                    return Leaves;
                case ItemId.RichMahoganyLeaves:
                    return RichMahoganyLeaves;
                case ItemId.BorealLeaves:
                    return BorealLeaves;
                case ItemId.PalmLeaves:
                    return PalmLeaves;
                case ItemId.Daybloom:
                    return Daybloom;
                case ItemId.Waterleaf:
                    return Waterleaf;
                case ItemId.JungleRose:
                    return JungleRose;
                case ItemId.Mushroom:
                    return Mushroom;
                case ItemId.GreenGrass:
                    return GreenGrass;
                case ItemId.JungleGrass:
                    return JungleGrass;
                case ItemId.Blinkroot:
                    return Blinkroot;
                case ItemId.Fireblossom:
                    return Fireblossom;
                case ItemId.Moonglow:
                    return Moonglow;
                case ItemId.Shiverthorn:
                    return Shiverthorn;
                case ItemId.Ice:
                    return Ice;
                // Each door state returns its own object. Looking up WoodenDoorClosed never yields
                // WoodenDoorOpened's settings, or the reverse.
                case ItemId.WoodenDoorClosed:
                    return WoodenDoorClosed;
                case ItemId.WoodenDoorOpened:
                    return WoodenDoorOpened;
                case ItemId.Sawmill:
                    return Sawmill;
                case ItemId.Loom:
                    return Loom;
                case ItemId.Bed:
                    return Bed;
                case ItemId.Campfire:
                    return Campfire;
                case ItemId.WoodWall:
                    return WoodWall;
                case ItemId.LivingWoodWall:
                    return LivingWoodWall;
                case ItemId.PumpkinWall:
                    return PumpkinWall;
                case ItemId.SnowBrickWall:
                    return SnowBrickWall;
                case ItemId.SnowWall:
                    return SnowWall;
                // IceBrickWall returns IceWall, the same object that ItemId.IceWall returns
                // further down, so these two identifiers share one settings instance.
                case ItemId.IceBrickWall:
                    return IceWall;
                case ItemId.GlassWall:
                    return GlassWall;
                case ItemId.StoneWall:
                    return StoneWall;
                case ItemId.GraniteWall:
                    return GraniteWall;
                case ItemId.MarbleWall:
                    return MarbleWall;
                case ItemId.SandstoneBrickWall:
                    return SandstoneBrickWall;
                case ItemId.CopperBrickWall:
                    return CopperBrickWall;
                case ItemId.SilverBrickWall:
                    return SilverBrickWall;
                case ItemId.GoldBrickWall:
                    return GoldBrickWall;
                case ItemId.PlatinumBrickWall:
                    return PlatinumBrickWall;
                case ItemId.ObsidianBrickWall:
                    return ObsidianBrickWall;
                case ItemId.GrayBrickWall:
                    return GrayBrickWall;
                case ItemId.RedBrickWall:
                    return RedBrickWall;
                case ItemId.MudstoneBrickWall:
                    return MudstoneBrickWall;
                case ItemId.PlankedWall:
                    return PlankedWall;
                case ItemId.BlueBrickWall:
                    return BlueBrickWall;
                case ItemId.BlueTiledWall:
                    return BlueTiledWall;
                case ItemId.BlueSlabWall:
                    return BlueSlabWall;
                case ItemId.SandstoneWall:
                    return SandstoneWall;
                case ItemId.MudWall:
                    return MudWall;
                case ItemId.RocksWall:
                    return RocksWall;
                case ItemId.SpiderWall:
                    return SpiderWall;
                case ItemId.HardenedSandWall:
                    return HardenedSandWall;
                case ItemId.HellstoneBrickWall:
                    return HellstoneBrickWall;
                // ItemId.Wood returns the WoodBlock field. Its case sits among the wall cases, but
                // position in the switch has no effect on matching.
                case ItemId.Wood:
                    return WoodBlock;
                case ItemId.GreenBrickWall:
                    return GreenBrickWall;
                case ItemId.PinkBrickWall:
                    return PinkBrickWall;
                case ItemId.GreenSlabWall:
                    return GreenSlabWall;
                case ItemId.PinkSlabWall:
                    return PinkSlabWall;
                case ItemId.GreenTiledWall:
                    return GreenTiledWall;
                case ItemId.PinkTiledWall:
                    return PinkTiledWall;
                case ItemId.DirtWall:
                    return DirtWall;
                case ItemId.GrassWall:
                    return GrassWall;
                case ItemId.FlowerWall:
                    return FlowerWall;
                case ItemId.CaveWall:
                    return CaveWall;
                case ItemId.JungleWall:
                    return JungleWall;
                case ItemId.AmethystWall:
                    return AmethystWall;
                case ItemId.TopazWall:
                    return TopazWall;
                case ItemId.SaphireWall:
                    return SaphireWall;
                case ItemId.EmeraldWall:
                    return EmeraldWall;
                case ItemId.RubyWall:
                    return RubyWall;
                case ItemId.DiamondWall:
                    return DiamondWall;
                case ItemId.IronBrickWall:
                    return IronBrickWall;
                case ItemId.BrickWall:
                    return BrickWall;
                case ItemId.LavaWall:
                    return LavaWall;
                case ItemId.DungeonBrickWall:
                    return DungeonBrickWall;
                // Second route to IceWall; see the IceBrickWall case above, which returns this
                // same object.
                case ItemId.IceWall:
                    return IceWall;
                case ItemId.SandWall:
                    return SandWall;
                case ItemId.Cactus:
                    return Cactus;
                case ItemId.PumpkinBlock:
                    return PumpkinBlock;
                case ItemId.Pumpkin:
                    return Pumpkin;
                case ItemId.Vines:
                    return Vines;
                case ItemId.Coral:
                    return Coral;
                case ItemId.Starfish:
                    return Starfish;
                case ItemId.Seashell:
                    return Seashell;
                // Fourteen pot identifiers across forest, dungeon, snow, desert, hell and jungle
                // fall through to one return. The labels are not in numeric or biome order, but
                // their order does not affect the result.
                case ItemId.Pot_forest_2:
                case ItemId.Pot_dungeon_1:
                case ItemId.Pot_snow_1:
                case ItemId.Pot_desert_1:
                case ItemId.Pot_snow_2:
                case ItemId.Pot_hell_1:
                case ItemId.Pot_dungeon_2:
                case ItemId.Pot_forest_1:
                case ItemId.Pot_jungle_1:
                case ItemId.Pot_jungle_2:
                case ItemId.Pot_jungle_3:
                case ItemId.Pot_desert_2:
                case ItemId.Pot_desert_3:
                case ItemId.Pot_hell_2:
                    return Pot;
                case ItemId.Sunflower:
                    return Sunflower;
                // The wooden table and chair identifiers return fields named without the material:
                // Table and Chair.
                case ItemId.WoodenTable:
                    return Table;
                case ItemId.WoodenChair:
                    return Chair;
                case ItemId.Banner:
                    return Banner;
                case ItemId.Statue:
                    return Statue;
                // CopperChandelier returns the Chandelier field; it is the only chandelier
                // identifier with a case.
                case ItemId.CopperChandelier:
                    return Chandelier;
                case ItemId.Cobweb:
                    return Cobweb;
                case ItemId.Chain:
                    return Chain;
                // WoodenPlatform returns the Platform field; it is the only platform identifier
                // with a case.
                case ItemId.WoodenPlatform:
                    return Platform;
                case ItemId.Bookcase:
                    return Bookcase;
                case ItemId.GrandfatherClock:
                    return GrandfatherClock;
                case ItemId.Book:
                    return Book;
                // ItemId.Bottle returns the PlacedBottle field.
                case ItemId.Bottle:
                    return PlacedBottle;
                case ItemId.Bedrock:
                    return Bedrock;
                case ItemId.BedrockWall:
                    return BedrockWall;

                // Twenty-eight identifiers share GroundDecos1x1: six general, six dirt, six web
                // and ten battlefield. For example, BattlefieldDecos1x1_10 and WebDecos1x1_1 both
                // return the same object.
                case ItemId.Decos1x1_1:
                case ItemId.Decos1x1_2:
                case ItemId.Decos1x1_3:
                case ItemId.Decos1x1_4:
                case ItemId.Decos1x1_5:
                case ItemId.Decos1x1_6:
                case ItemId.DirtDecos1x1_1:
                case ItemId.DirtDecos1x1_2:
                case ItemId.DirtDecos1x1_3:
                case ItemId.DirtDecos1x1_4:
                case ItemId.DirtDecos1x1_5:
                case ItemId.DirtDecos1x1_6:
                case ItemId.WebDecos1x1_1:
                case ItemId.WebDecos1x1_2:
                case ItemId.WebDecos1x1_3:
                case ItemId.WebDecos1x1_4:
                case ItemId.WebDecos1x1_5:
                case ItemId.WebDecos1x1_6:
                case ItemId.BattlefieldDecos1x1_1:
                case ItemId.BattlefieldDecos1x1_2:
                case ItemId.BattlefieldDecos1x1_3:
                case ItemId.BattlefieldDecos1x1_4:
                case ItemId.BattlefieldDecos1x1_5:
                case ItemId.BattlefieldDecos1x1_6:
                case ItemId.BattlefieldDecos1x1_7:
                case ItemId.BattlefieldDecos1x1_8:
                case ItemId.BattlefieldDecos1x1_9:
                case ItemId.BattlefieldDecos1x1_10:
                    return GroundDecos1x1;

                // Twelve snow 1x1 identifiers, numbered 1 to 12, all return SnowGroundDecos1x1.
                case ItemId.SnowGroundDecos1x1_1:
                case ItemId.SnowGroundDecos1x1_2:
                case ItemId.SnowGroundDecos1x1_3:
                case ItemId.SnowGroundDecos1x1_4:
                case ItemId.SnowGroundDecos1x1_5:
                case ItemId.SnowGroundDecos1x1_6:
                case ItemId.SnowGroundDecos1x1_7:
                case ItemId.SnowGroundDecos1x1_8:
                case ItemId.SnowGroundDecos1x1_9:
                case ItemId.SnowGroundDecos1x1_10:
                case ItemId.SnowGroundDecos1x1_11:
                case ItemId.SnowGroundDecos1x1_12:
                    return SnowGroundDecos1x1;

                // Twenty identifiers share Decos2x1: six general, seven web, five bones and two
                // dungeon.
                case ItemId.Decos2x1_1:
                case ItemId.Decos2x1_2:
                case ItemId.Decos2x1_3:
                case ItemId.Decos2x1_4:
                case ItemId.Decos2x1_5:
                case ItemId.Decos2x1_6:
                case ItemId.WebDecos2x1_1:
                case ItemId.WebDecos2x1_2:
                case ItemId.WebDecos2x1_3:
                case ItemId.WebDecos2x1_4:
                case ItemId.WebDecos2x1_5:
                case ItemId.WebDecos2x1_6:
                case ItemId.WebDecos2x1_7:
                case ItemId.BonesDecos2x1_1:
                case ItemId.BonesDecos2x1_2:
                case ItemId.BonesDecos2x1_3:
                case ItemId.BonesDecos2x1_4:
                case ItemId.BonesDecos2x1_5:
                case ItemId.DungeonDecos2x1_1:
                case ItemId.DungeonDecos2x1_2:
                    return Decos2x1;

                // Nine identifiers share SnowDecos2x1: the six snow ones plus WoodDecos2x1_1 to
                // _3. A wood 2x1 decoration therefore gets the same object as a snow one, not
                // Decos2x1.
                case ItemId.SnowDecos2x1_1:
                case ItemId.SnowDecos2x1_2:
                case ItemId.SnowDecos2x1_3:
                case ItemId.SnowDecos2x1_4:
                case ItemId.SnowDecos2x1_5:
                case ItemId.SnowDecos2x1_6:
                case ItemId.WoodDecos2x1_1:
                case ItemId.WoodDecos2x1_2:
                case ItemId.WoodDecos2x1_3:
                    return SnowDecos2x1;

                // Fifty-six identifiers fall through to Decos3x2: three wood, six jungle, six
                // general, twelve underground, three ruin, five web, seven bones, three hell and
                // eleven dungeon. For example, UndergroundDecos3x2_12 and HellDecos3x2_1 return
                // the same instance.
                case ItemId.WoodDecos3x2_1:
                case ItemId.WoodDecos3x2_2:
                case ItemId.WoodDecos3x2_3:
                case ItemId.JungleDecos3x2_1:
                case ItemId.JungleDecos3x2_2:
                case ItemId.JungleDecos3x2_3:
                case ItemId.JungleDecos3x2_4:
                case ItemId.JungleDecos3x2_5:
                case ItemId.JungleDecos3x2_6:
                case ItemId.Decos3x2_1:
                case ItemId.Decos3x2_2:
                case ItemId.Decos3x2_3:
                case ItemId.Decos3x2_4:
                case ItemId.Decos3x2_5:
                case ItemId.Decos3x2_6:
                case ItemId.UndergroundDecos3x2_1:
                case ItemId.UndergroundDecos3x2_2:
                case ItemId.UndergroundDecos3x2_3:
                case ItemId.UndergroundDecos3x2_4:
                case ItemId.UndergroundDecos3x2_5:
                case ItemId.UndergroundDecos3x2_6:
                case ItemId.UndergroundDecos3x2_7:
                case ItemId.UndergroundDecos3x2_8:
                case ItemId.UndergroundDecos3x2_9:
                case ItemId.UndergroundDecos3x2_10:
                case ItemId.UndergroundDecos3x2_11:
                case ItemId.UndergroundDecos3x2_12:
                case ItemId.RuinDecos3x2_1:
                case ItemId.RuinDecos3x2_2:
                case ItemId.RuinDecos3x2_3:
                case ItemId.WebDecos3x2_1:
                case ItemId.WebDecos3x2_2:
                case ItemId.WebDecos3x2_3:
                case ItemId.WebDecos3x2_4:
                case ItemId.WebDecos3x2_5:
                case ItemId.BonesDecos3x2_1:
                case ItemId.BonesDecos3x2_2:
                case ItemId.BonesDecos3x2_3:
                case ItemId.BonesDecos3x2_4:
                case ItemId.BonesDecos3x2_5:
                case ItemId.BonesDecos3x2_6:
                case ItemId.BonesDecos3x2_7:
                case ItemId.HellDecos3x2_1:
                case ItemId.HellDecos3x2_2:
                case ItemId.HellDecos3x2_3:
                case ItemId.DungeonDecos3x2_1:
                case ItemId.DungeonDecos3x2_2:
                case ItemId.DungeonDecos3x2_3:
                case ItemId.DungeonDecos3x2_4:
                case ItemId.DungeonDecos3x2_5:
                case ItemId.DungeonDecos3x2_6:
                case ItemId.DungeonDecos3x2_7:
                case ItemId.DungeonDecos3x2_8:
                case ItemId.DungeonDecos3x2_9:
                case ItemId.DungeonDecos3x2_10:
                case ItemId.DungeonDecos3x2_11:
                    return Decos3x2;

                // Six snow 3x2 identifiers return SnowDecos3x2 rather than Decos3x2.
                case ItemId.SnowDecos3x2_1:
                case ItemId.SnowDecos3x2_2:
                case ItemId.SnowDecos3x2_3:
                case ItemId.SnowDecos3x2_4:
                case ItemId.SnowDecos3x2_5:
                case ItemId.SnowDecos3x2_6:
                    return SnowDecos3x2;

                // Twelve large stalactite identifiers, three each for stone, sandstone, marble and
                // granite, share LargeStalactites.
                case ItemId.LargeStoneStalactites_1:
                case ItemId.LargeStoneStalactites_2:
                case ItemId.LargeStoneStalactites_3:
                case ItemId.LargeSandstoneStalactites_1:
                case ItemId.LargeSandstoneStalactites_2:
                case ItemId.LargeSandstoneStalactites_3:
                case ItemId.LargeMarbleStalactites_1:
                case ItemId.LargeMarbleStalactites_2:
                case ItemId.LargeMarbleStalactites_3:
                case ItemId.LargeGraniteStalactites_1:
                case ItemId.LargeGraniteStalactites_2:
                case ItemId.LargeGraniteStalactites_3:
                    return LargeStalactites;

                // The three large snow stalactites return SnowLargeStalactites instead of
                // LargeStalactites.
                case ItemId.LargeSnowStalactites_1:
                case ItemId.LargeSnowStalactites_2:
                case ItemId.LargeSnowStalactites_3:
                    return SnowLargeStalactites;

                // Twelve small stalactite identifiers, three per rock kind, share
                // SmallStalactites.
                case ItemId.SmallStoneStalactites_1:
                case ItemId.SmallStoneStalactites_2:
                case ItemId.SmallStoneStalactites_3:
                case ItemId.SmallSandstoneStalactites_1:
                case ItemId.SmallSandstoneStalactites_2:
                case ItemId.SmallSandstoneStalactites_3:
                case ItemId.SmallMarbleStalactites_1:
                case ItemId.SmallMarbleStalactites_2:
                case ItemId.SmallMarbleStalactites_3:
                case ItemId.SmallGraniteStalactites_1:
                case ItemId.SmallGraniteStalactites_2:
                case ItemId.SmallGraniteStalactites_3:
                    return SmallStalactites;

                // The three small snow stalactites return SnowSmallStalactites instead of
                // SmallStalactites.
                case ItemId.SmallSnowStalactites_1:
                case ItemId.SmallSnowStalactites_2:
                case ItemId.SmallSnowStalactites_3:
                    return SnowSmallStalactites;

                // Twelve large stalagmite identifiers, three per rock kind, share
                // LargeStalagmites. This group has no snow variant.
                case ItemId.LargeStoneStalagmites_1:
                case ItemId.LargeStoneStalagmites_2:
                case ItemId.LargeStoneStalagmites_3:
                case ItemId.LargeSandstoneStalagmites_1:
                case ItemId.LargeSandstoneStalagmites_2:
                case ItemId.LargeSandstoneStalagmites_3:
                case ItemId.LargeMarbleStalagmites_1:
                case ItemId.LargeMarbleStalagmites_2:
                case ItemId.LargeMarbleStalagmites_3:
                case ItemId.LargeGraniteStalagmites_1:
                case ItemId.LargeGraniteStalagmites_2:
                case ItemId.LargeGraniteStalagmites_3:
                    return LargeStalagmites;

                // Twelve small stalagmite identifiers, three per rock kind, share
                // SmallStalagmites. As with the large ones, there are no snow stalagmite cases.
                case ItemId.SmallStoneStalagmites_1:
                case ItemId.SmallStoneStalagmites_2:
                case ItemId.SmallStoneStalagmites_3:
                case ItemId.SmallSandstoneStalagmites_1:
                case ItemId.SmallSandstoneStalagmites_2:
                case ItemId.SmallSandstoneStalagmites_3:
                case ItemId.SmallMarbleStalagmites_1:
                case ItemId.SmallMarbleStalagmites_2:
                case ItemId.SmallMarbleStalagmites_3:
                case ItemId.SmallGraniteStalagmites_1:
                case ItemId.SmallGraniteStalagmites_2:
                case ItemId.SmallGraniteStalagmites_3:
                    return SmallStalagmites;

                // CrystalHeart and Rope each map one identifier to one object.
                case ItemId.CrystalHeart:
                    return CrystalHeart;

                case ItemId.Rope:
                    return Rope;

                // Void has an explicit case, so it returns the Void field and does not reach the
                // default branch.
                case ItemId.Void:
                    return Void;
                // Every identifier not named in a case above lands here, including members added
                // to ItemId later and undefined cast values. For example, ItemId.Bedrock has a
                // case and returns Bedrock, while an identifier with no case returns Default.
                default:
                    return Default;
            }
        }
    }
}
