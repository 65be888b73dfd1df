/*
 * Snow brick settings: a collider with the snow digging sound, the regular build manager and
 * MultipleTiles on, while transparency and build collision keep the TileSettings values.
 */
using WELDAZO.Terraria.Client.Sound;
using Terraria.Enums;
using UnityEngine;
namespace WELDAZO.Terraria.Tiles
{
    public class SnowBrickTileSettings : TileSettings
    {
        public override bool IsCollider => true;

        public override Color32 Color => new Color32(181, 211, 210, 0);

        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;

        public override SoundType SoundDuringDigging => SoundType.DigSnow;

        public override bool MultipleTiles => true;
    }
}
