/*
 * Integer 2D grid coordinate with value equality, arithmetic operators, distances and direction
 * tables, serializable for Unity.
 */
using System;
using UnityEngine;

namespace Utilities
{
    [Serializable]
    public struct Vector2i : IEquatable<Vector2i>
    {
        public int x;
        public int y;

        public Vector2i(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Rounds to nearest with halves away from zero, so (2.5, -2.5) becomes (3, -3); the
        /// default banker's rounding would give (2, -2).
        /// </summary>
        public Vector2i(float x, float y)
        {
            this.x = (int)Math.Round(x, MidpointRounding.AwayFromZero);
            this.y = (int)Math.Round(y, MidpointRounding.AwayFromZero);
        }

        public static readonly Vector2i Zero = new Vector2i(0, 0);

        public static readonly Vector2i One = new Vector2i(1, 1);

        public static readonly Vector2i Up = new Vector2i(0, 1);

        public static readonly Vector2i Down = new Vector2i(0, -1);

        public static readonly Vector2i Left = new Vector2i(-1, 0);

        public static readonly Vector2i Right = new Vector2i(1, 0);

        /// <summary>
        /// The four neighbours, clockwise starting from Up.
        /// </summary>
        public static readonly Vector2i[] Directions = { Up, Right, Down, Left };

        /// <summary>
        /// All eight neighbours clockwise from Up, with each diagonal between its two sides.
        /// </summary>
        public static readonly Vector2i[] Directions8 =
        {
            Up, new Vector2i(1, 1), Right, new Vector2i(1, -1), Down, new Vector2i(-1, -1), Left, new Vector2i(-1, 1)
        };

        public static float Distance(Vector2i a, Vector2i b)
        {
            // For example, (0, 0) to (3, 4) has squared distance 25 and distance 5.
            return (float)Math.Sqrt(SqrDistance(a, b));
        }

        /// <summary>
        /// Skips the square root, so it suits comparisons.
        /// </summary>
        public static int SqrDistance(Vector2i a, Vector2i b)
        {
            int dx = a.x - b.x;
            int dy = a.y - b.y;
            return dx * dx + dy * dy;
        }

        public static bool operator ==(Vector2i a, Vector2i b)
        {
            return a.x == b.x && a.y == b.y;
        }

        public static bool operator !=(Vector2i a, Vector2i b)
        {
            return !(a == b);
        }

        public static Vector2i operator +(Vector2i a, Vector2i b)
        {
            return new Vector2i(a.x + b.x, a.y + b.y);
        }

        public static Vector2i operator -(Vector2i a)
        {
            return new Vector2i(-a.x, -a.y);
        }

        public static Vector2i operator -(Vector2i a, Vector2i b)
        {
            return new Vector2i(a.x - b.x, a.y - b.y);
        }

        public static Vector2i operator *(Vector2i a, int b)
        {
            return new Vector2i(a.x * b, a.y * b);
        }

        /// <summary>
        /// Explicit because the conversion moves into 3D with z fixed at 0.
        /// </summary>
        public static explicit operator Vector3(Vector2i v)
        {
            return new Vector3(v.x, v.y, 0f);
        }

        public bool Equals(Vector2i other)
        {
            return x == other.x && y == other.y;
        }

        public override bool Equals(object obj)
        {
            // Boxed Vector2i values compare by coordinates, and anything else is unequal.
            return obj is Vector2i && Equals((Vector2i) obj);
        }

        public override int GetHashCode()
        {
            // Multiplying x by 397 before the XOR keeps order significant: (1, 2) hashes to 399
            // while (2, 1) hashes to 795.
            return (x * 397) ^ y;
        }

        public override string ToString()
        {
            return string.Format("({0}, {1})", x, y);
        }
    }
}
