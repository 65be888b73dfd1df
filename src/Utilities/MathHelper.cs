/*
 * Float and double maths helpers built on System.Math. It adds integer and float modulo and floor
 * variants that round toward negative infinity instead of toward zero, plus easing curves for
 * values in the unit range.
 */
using System;

namespace Utilities
{
    public static class MathHelper
    {
        public const float PI = 3.1415927f;
        public const float Rad2Deg = 57.295776f;
        public const float Deg2Rad = 0.017453292f;


        public static int RoundToInt(float f)
        {
            // Math.Round rounds halves to the nearest even number by default, so 2.5 gives 2 and
            // 3.5 gives 4.
            return (int) Math.Round(f);
        }

        public static float Pow(float f, float p)
        {
            return (float) Math.Pow(f, p);
        }

        public static float Acos(float f)
        {
            return (float) Math.Acos(f);
        }

        public static float Clamp(float value, float min, float max)
        {
            // min equal to max is allowed and returns that value; only a reversed range throws.
            if (min > max)
            {
                throw new ArgumentException("<max> must be greater of <min>!");
            }
            if (value > max)
            {
                value = max;
            }
            if (value < min)
            {
                value = min;
            }
            return value;
        }

        public static float Max(float a, float b)
        {
            return a > b ? a : b;
        }

        public static float Min(float a, float b)
        {
            return a < b ? a : b;
        }

        public static float Clamp01(float value)
        {
            return Clamp(value, 0f, 1f);
        }

        public static float Sqrt(float value)
        {
            return (float) Math.Sqrt(value);
        }

        public static double QuinticBlend(double t)
        {
            // Evaluates 6t^5 - 15t^4 + 10t^3. It maps 0 to 0, 1 to 1 and 0.5 to 0.5, with zero
            // slope at both ends.
            return t * t * t * ((t * ((t * 6f) - 15f)) + 10f);
        }

        public static double Bias(double b, double t)
        {
            // Raises t to the power log(b)/log(0.5). For b = 0.5 the exponent is 1, so t comes
            // back unchanged; at t = 0.5 the result equals b.
            return Math.Pow(t, Math.Log(b) / Math.Log(0.5));
        }

        public static double Gain(double g, double t)
        {
            // Applies Bias with 1 - g to each half of the range, mirrored for the upper half, so
            // for ordinary g the input t = 0.5 maps to 0.5.
            return t < 0.5 ? Bias(1.0 - g, 2.0 * t) / 2.0 : 1.0 - (Bias(1.0 - g, 2.0 - 2.0 * t) / 2.0);
        }

        public static int Mod(int x, int m)
        {
            // C# % keeps the sign of x, so -1 % 5 is -1. Adding m turns that into 4, which keeps
            // results in 0..m-1 for positive m.
            var r = x % m;
            return r < 0 ? r + m : r;
        }

        public static int Mod(long x, int m)
        {
            var r = x % m;
            return (int) (r < 0 ? r + m : r);
        }

        public static float Mod(float x, int m)
        {
            // Same rule for floats: -0.5 % 3 is -0.5, which becomes 2.5.
            var r = x % m;
            return r < 0 ? r + m : r;
        }

        public static byte Max(byte a, byte b)
        {
            return a > b ? a : b;
        }

        public static int Floor(float f)
        {
            // A cast truncates toward zero, which is already the floor for non-negative values.
            if (f >= 0)
                return (int) f;

            // For negatives the cast rounds up, so one is subtracted when a fraction was dropped.
            // For example, -1.5 casts to -1, and -1 - (-1.5) = 0.5 > 0, so the result is -2; -2.0
            // stays -2.
            var i = (int) f;
            if (i - f > 0)
                return i - 1;

            return i;
        }

        public static long Floor(double f)
        {
            if (f >= 0)
                return (long) f;

            var i = (long) f;
            if (i - f > 0)
                return i - 1;

            return i;
        }
    }
}
