/*
 * Tile settings that override nothing, so every property and behaviour comes from TileSettings.
 */
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Loot;
using Terraria.Enums;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    public class VoidTileSettings : TileSettings
    {
        public VoidTileSettings() { }
    }
}
