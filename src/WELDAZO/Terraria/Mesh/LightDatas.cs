/*
 * Holds light samples for a tile and its eight neighbours and turns them into vertex colours. Hard
 * light uses the tile alone, while soft light combines the four cells that meet at one corner of
 * the tile, so adjacent quads share their corner colours.
 */
using WELDAZO.Terraria.Light;
using UnityEngine;

namespace WELDAZO.Terraria.Mesh
{
    public struct LightDatas
    {
        public LightData Current;
        public LightData Top;
        public LightData Bottom;
        public LightData Right;
        public LightData Left;
        public LightData TopRight;
        public LightData BottomRight;
        public LightData BottomLeft;
        public LightData TopLeft;
        
        public Color GetHardLight(float decorScale = 1f)
        {
            return LightCalculator.ToColor(LightCalculator.GetLightIntensity(Current), decorScale);
        }

        /// <summary>
        /// The two flags choose a corner. Top and right give the top-right corner, drawn from
        /// TopRight, Right, Current and Top; both false give the bottom-left corner, drawn from
        /// Current, Bottom, BottomLeft and Left.
        /// </summary>
        public Color GetSoftLight(bool isTopVertex, bool isRightVertex, float decorScale = 1f)
        {
            LightData light1, light2, light3, light4; 
            
            if (isTopVertex && isRightVertex)
            {
                light1 = TopRight;
                light2 = Right;
                light3 = Current;
                light4 = Top;
            }
            else if(isTopVertex)
            {
                light1 = Top;
                light2 = Current;
                light3 = Left;
                light4 = TopLeft;
            }
            else if(isRightVertex)
            {
                light1 = Right;
                light2 = BottomRight;
                light3 = Bottom;
                light4 = Current;
            }
            else
            {
                light1 = Current;
                light2 = Bottom;
                light3 = BottomLeft;
                light4 = Left;
            }
            
            return LightCalculator.ToColor(LightCalculator.GetLightIntensity(light1, light2, light3, light4), decorScale);
        }
    }
}
