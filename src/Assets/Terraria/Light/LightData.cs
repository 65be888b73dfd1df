using System;

namespace WELDAZO.Terraria.Light
{
    public struct LightData32
    {
        public byte Block, Sky;

        public byte Actual(float skyLightLevel)
        {
            return (byte) Math.Max(Block, this.Sky * (skyLightLevel / 127.0f));
        }

        public int Sum
        {
            get { return this.Block + this.Sky; }
        }

        public byte Max
        {
            get { return (byte) UnityEngine.Mathf.Max((int) this.Block, (int) this.Sky); }
        }

        public static readonly LightData32 One = new LightData32 {Sky = 255, Block = 255};
    }
}
