/*
 * Settings for a naturally generated, indestructible dungeon brick wall with the stone digging
 * sound. Unlike the gem walls, it also overrides Color.
 */
namespace WELDAZO.Terraria.Tiles
{
    using Client.Sound;

    public class DungeonBrickWallTileSettings : WallTileSettings
    {
        public override SoundType SoundDuringDigging => SoundType.DigStone;

        public override bool IsNaturallyGenerated => true;

        public override bool IsDestroyable => false;

        public override UnityEngine.Color32 Color => new UnityEngine.Color32(27, 31, 42, 0);
    }
}
