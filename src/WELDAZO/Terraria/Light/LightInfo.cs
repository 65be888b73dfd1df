/*
 * One light sample: two short coordinates and a byte value, laid out sequentially.
 */
using System.Runtime.InteropServices;

namespace WELDAZO.Terraria.Light
{
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct LightInfo
    {
        public short X;
        public short Y;
        public byte Value;
    }
}
