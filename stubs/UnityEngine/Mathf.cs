// Stand-in for Unity's Mathf and Random, written for this project.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Mathf and Random helpers, computed with System.Math and a System.Random seeded with
    /// 0.
    /// </summary>
    public static class Mathf
    {
        public const float PI = 3.14159274f;
        public const float Infinity = float.PositiveInfinity;
        public const float Deg2Rad = 0.0174532924f;
        public static readonly float Epsilon = float.Epsilon;

        /// Formats a float the way Unity's Mono runtime does for "F<n>": 7 significant digits, halves away from zero, no "-0".
        internal static string Format(float f, string format)
        {
            int digits;
            if (format != null && format.Length >= 2 && (format[0] == 'F' || format[0] == 'f') && int.TryParse(format.Substring(1), out digits)
                && !float.IsNaN(f) && !float.IsInfinity(f) && Math.Abs(f) < 7.9e27f && digits <= 15)
                return Math.Round((decimal)f, digits, MidpointRounding.AwayFromZero).ToString("F" + digits, CultureInfo.InvariantCulture);
            return f.ToString(format, CultureInfo.InvariantCulture);
        }

        public static float Abs(float f) { return Math.Abs(f); }
        public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

        public static float Min(float a, float b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }

        public static float Clamp(float value, float min, float max) { return value < min ? min : (value > max ? max : value); }
        public static float Clamp01(float value) { return value < 0f ? 0f : (value > 1f ? 1f : value); }

        /// Halves round to the nearest even number, as in Unity.
        public static float Round(float f) { return (float)Math.Round(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
        public static float Floor(float f) { return (float)Math.Floor(f); }

        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float Exp(float power) { return (float)Math.Exp(power); }
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Tan(float f) { return (float)Math.Tan(f); }

        /// <summary>
        /// Unlike Unity's Repeat, which clamps its result to [0, length], this stub returns t -
        /// Floor(t / length) * length without clamping, so float rounding is not held inside that
        /// range.
        /// </summary>
        public static float Repeat(float t, float length) { return t - Floor(t / length) * length; }

        /// Shortest signed difference between two angles in degrees, in (-180, 180].
        public static float DeltaAngle(float current, float target)
        {
            float d = Repeat(target - current, 360f);
            if (d > 180f) d -= 360f;
            return d;
        }

        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            return SmoothDamp(current, target, ref currentVelocity, smoothTime, Infinity, Time.deltaTime);
        }

        /// Critically damped spring towards target; smoothTime is roughly the time to reach it.
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
        {
            smoothTime = Max(0.0001f, smoothTime);
            float omega = 2f / smoothTime;
            float k = omega * deltaTime;
            float decay = 1f / (1f + k + 0.48f * k * k + 0.235f * k * k * k);
            float maxChange = maxSpeed * smoothTime;
            float change = Clamp(current - target, -maxChange, maxChange);
            float goal = current - change;
            float temp = (currentVelocity + omega * change) * deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * decay;
            float output = goal + (change + temp) * decay;
            if ((target - current > 0f) == (output > target))
            {
                output = target;
                currentVelocity = 0f;
            }
            return output;
        }
    }

    /// Repeatable random numbers: a System.Random seeded with 0.
    public static class Random
    {
        /// <summary>
        /// Unity's generator is seeded differently on each run unless Random.InitState is called,
        /// whereas this one starts from the same seed each run.
        /// </summary>
        static System.Random s_Rng = new System.Random(0);

        /// Uniform in [0, 1], both ends inclusive.
        public static float value { get { return s_Rng.Next(0, (1 << 24) + 1) / (float)(1 << 24); } }

        /// Uniform in [min, max], both ends inclusive.
        public static float Range(float min, float max) { return min + (max - min) * value; }

        /// Uniform in [min, max); returns min when min == max.
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (min < max) return (int)(min + s_Rng.NextInt64((long)max - min));
            return (int)(min - s_Rng.NextInt64((long)min - max));
        }
    }
}
