/*
 * Finds a small whole-number aspect ratio for a resolution. It multiplies width over height by 1,
 * 2, 3 and so on, until the product, rounded to two decimals, lies within 0.1 of an integer.
 */
using System;
using UnityEngine;

namespace WELDAZO.Utilities
{
    public static class AspectRatio
    {
        public static Vector2 GetAspectRatio(int x, int y, bool debug)
        {
            var aspectRatio = (float)x / (float)y;
            var i = 0;
            while (true)
            {
                i++;
                // For 1920x1080, the ratio 1.7778 gives 7.11 at i = 4 and 8.89 at i = 5, both 0.11
                // off. At i = 9 it gives 16.00, so the result is (16, 9).
                if (Math.Abs(Math.Round((aspectRatio * i), 2) - Mathf.RoundToInt(aspectRatio * i)) < 0.1)
                {
                    break;
                }
            }
            if (debug)
            {
                Debug.Log("Aspect ratio is " + aspectRatio * i + ":" + i + " (Resolution: " + x + "x" + y + ")");
            }
            return new Vector2((float)Math.Round((aspectRatio * i), 2), i);
        }
    }
}
