/*
 * Reuses the herb tile behaviour but turns off light emission and swing-attack destruction,
 * swapping in the stone digging sound and its own colour.
 */
using UnityEngine;
using Terraria.Enums;
using WELDAZO.Terraria.Client.Sound;

namespace WELDAZO.Terraria.Tiles
{
    public class CoralTileSettings : HerbTileSettings
    {
        public override bool IsLightSource => false;
        public override Color32 Color => new Color32(228, 213, 173, 0);

        public override bool DestroyBySwingAttack => false;
        public override SoundType SoundDuringDigging => SoundType.DigStone;
    }
}
