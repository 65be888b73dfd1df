/*
 * Debug drawing helpers for the Scene view. Every overload ends in the Vector3 DrawBox, which
 * draws three axis lines three units long from one point: red up, blue right and yellow forward,
 * shown for the given duration.
 */
using UnityEngine;

namespace Utilities
{
    public static class DrawHelper
    {
        public static void DrawTile(Vector2i pos, Color32 color, float duration = 0)
        {
            // Adding half a unit moves from the tile's corner coordinate to its centre, and
            // passing offset true then uses that point unchanged.
            var offset = new Vector3(0.5f, 0.5f, 0.0f);
            var vec = (Vector3) pos + offset;
            DrawBox(vec, color, true, 15.0f, 15.0f, 0.1f, duration);
        }

        public static void DrawBox(Bounds bounds, Color32 color, int time = 1)
        {
            Vector3 pos;
            // This is the centre of the bounds. The next call shifts it by half the size, so the
            // lines start at bounds.max.
            pos.x = (bounds.min.x + bounds.max.x) / 2;
            pos.y = (bounds.min.y + bounds.max.y) / 2;
            pos.z = (bounds.min.z + bounds.max.z) / 2;
            DrawBox(pos, color, false, bounds.size.x, bounds.size.y, bounds.size.z, time);
        }

        /// <summary>
        ///     Рисует квадрат в мире
        /// </summary>
        /// <param name="pos">Координаты центра</param>
        /// <param name="color">Цвет</param>
        /// <param name="offset">true если координаты начинаются не с 0, а с 0.5</param>
        /// <param name="sizex">Размер по x</param>
        /// <param name="sizey">Размер по y</param>
        /// <param name="sizez">Размер по z</param>
        /// <param name="time">Время</param>
        public static void DrawBox(Vector3 pos, Color32 color, bool offset, float sizex = 16, float sizey = 16,
            float sizez = 16, float time = 1)
        {
            float x, y, z;

            // With offset false, pos is treated as a corner and moved by half of each size. For
            // example, pos (0,0,0) with the default sizes gives a start point of (8,8,8).
            if (offset == false)
            {
                x = pos.x + sizex / 2;
                y = pos.y + sizey / 2;
                z = pos.z + sizez / 2;
            }
            else
            {
                x = pos.x;
                y = pos.y;
                z = pos.z;
            }

            var p1 = new Vector3(x, y, z);
            // Each axis has a fixed colour. A duration of zero shows the lines for a single frame.
            Debug.DrawLine(p1, p1 + Vector3.up * 3, Color.red, time);
            Debug.DrawLine(p1, p1 + Vector3.right * 3, Color.blue, time);
            Debug.DrawLine(p1, p1 + Vector3.forward * 3, Color.yellow, time);
        }
    }
}
