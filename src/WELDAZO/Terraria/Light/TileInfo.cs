/*
 * Per-tile lighting input of three byte fields, laid out sequentially as three bytes.
 */
using System.Runtime.InteropServices;

namespace WELDAZO.Terraria.Light
{
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct TileInfo
    {
        public byte HasWall;
        public byte LightSource;
        public byte IsAir;
    }
}
