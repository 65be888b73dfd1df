/*
 * Holds one cell's two light channels, block light from emitting tiles and sky light, and combines
 * them into a single brightness when needed.
 */
using System;

namespace WELDAZO.Terraria.Light
{
    public struct LightData
    {
        public byte Block, Sky;

        public static readonly LightData Undefined = default(LightData);

        public LightData(byte blockLight, byte skyLight)
        {
            Block = blockLight;
            Sky = skyLight;
        }

        public byte BlockLight
        {
            get { return Block; }
        }

        public byte SkyLight
        {
            get { return Sky; }
        }

        public void Reset()
        {
            Block = 0;
            Sky = 0;
        }

        /// <summary>
        /// A value of 255 in either argument means "keep the current channel", so one channel can
        /// be updated without touching the other. For the same reason, Update can never store 255.
        /// </summary>
        public void Update(byte sky, byte block)
        {
            if (sky != byte.MaxValue)
                Sky = sky;
            if (block != byte.MaxValue)
                Block = block;
        }

        /// <summary>
        /// Sky light is scaled by skyLightLevel/127 and the brighter of that and block light is
        /// used. Example: Block 40, Sky 100, level 63.5 gives max(40, 50) = 50.
        /// </summary>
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

        /// <summary>
        /// Both channels are set directly because the constructor's Update-free path allows 255,
        /// which Update would ignore.
        /// </summary>
        public static readonly LightData One = new LightData {Sky = 255, Block = 255};
    }
}
