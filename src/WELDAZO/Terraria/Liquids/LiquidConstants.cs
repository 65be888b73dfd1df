namespace WELDAZO.Terraria.Liquids
{
    public static class LiquidConstants
    {
        public const int MaxDepth = 128; //Depth in which full water is representated on the scene
        public const int MaxRenderDepth = 16; //Depth in which number 0 is returned at the end of UVInfo

        public const int MinMass = 1; //The minimum volume of a water cell while still having water.
        public const int MinWater = 10; //Threshold for rendering the surface of the water
        public const int MinLava = 10; //Threshold for rendering the surface of the lava
        public const int MaxMass = 10000; //The normal, un-pressurized mass of a full water cell.
        public const int MaxCompress = 0; //How much excess water a cell can store, compared to the cell above it.
        public const int MinFlow = 100; //The minimum flow to or from a cell.
        public const int MaxSpeed = 10000; //The maximum speed of water.
        /// <summary>
        /// 8000 is 80% of MaxMass.
        /// </summary>
        public const int CriticalMass = 8000;
        /// <summary>
        /// 10000 / 2 = 5000, half a full cell.
        /// </summary>
        public const int MinMassForFrameHighFlow = MaxMass / 2;
        /// <summary>
        /// 10000 / 20 = 500, five times MinFlow. Both are integer divisions and truncate if MaxMass
        /// changes.
        /// </summary>
        public const int MinMassForFrameLowFlow = MaxMass / 20;
    }
}
