/*
 * Two float levels and a bool describing a liquid cell's neighbours.
 */
namespace WELDAZO.Terraria.Mesh
{
    public struct LiquidNeighbors
    {
        public float RightUp;
        public float LeftUp;
        public bool IsDown;
    }
}
