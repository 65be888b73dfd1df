/*
 * A serializable value type that wraps a single int. It provides equality, ordering and arithmetic
 * operators, and every comparison and the hash use x alone.
 */
using System;
using UnityEngine;

namespace Utilities
{
    [Serializable]
    public struct Vector1i : IEquatable<Vector1i>
    {
        public int x;

        public Vector1i(int x)
        {
            this.x = x;
        }

        public Vector1i(float x)
        {
            // Halves round away from zero: 2.5 gives 3, -2.5 gives -3, and 2.4 gives 2.
            this.x = (int)Math.Round(x, MidpointRounding.AwayFromZero);
        }

        public static readonly Vector1i Zero = new Vector1i(0);

        public static readonly Vector1i One = new Vector1i(1);

        public bool Equals(Vector2i other)
        {
            return x == other.x;
        }

        public static bool operator ==(Vector1i a, Vector1i b)
        {
            return a.x == b.x;
        }

        public static bool operator !=(Vector1i a, Vector1i b)
        {
            return a.x != b.x;
        }

        public static Vector1i operator +(Vector1i a, Vector1i b)
        {
            return new Vector1i(a.x + b.x);
        }

        // vector and int add/substract
        public static Vector1i operator +(Vector1i a, int b)
        {
            return new Vector1i(a.x + b);
        }

        public static Vector1i operator -(Vector1i a)
        {
            return new Vector1i(-a.x);
        }

        public static Vector1i operator -(Vector1i a, Vector1i b)
        {
            // Subtraction is built from negation and addition; for example, 5 - 3 becomes 5 + (-3)
            // = 2.
            return a + -b;
        }

        // vector and int multiplication
        public static Vector1i operator *(Vector1i a, int b)
        {
            return new Vector1i(a.x * b);
        }

        public static bool operator <(Vector1i a, Vector1i b)
        {
            return a.x < b.x;
        }

        public static bool operator >(Vector1i a, Vector1i b)
        {
            return a.x > b.x;
        }

        public static bool operator <=(Vector1i a, Vector1i b)
        {
            return a.x <= b.x;
        }

        public static bool operator >=(Vector1i a, Vector1i b)
        {
            return a.x >= b.x;
        }

        public bool Equals(Vector1i other)
        {
            return x == other.x;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            // Only a boxed Vector1i with the same x is equal; null and any other type give false.
            return obj is Vector1i && Equals((Vector1i) obj);
        }

        public override int GetHashCode()
        {
            // Using x itself as the hash keeps equal values hashing alike, in line with the
            // equality operators.
            return x;
        }
    }
}
