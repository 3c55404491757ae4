// Stands in for Unity's math types: Mathf and Random.
using System;

namespace UnityEngine {
	public static class Mathf {
		public const float Epsilon = float.Epsilon;

		public static float Abs (float f) => Math.Abs(f);
		public static int Abs (int i) => Math.Abs(i);
		public static float Max (float a, float b) => a > b ? a : b;
		public static int Max (int a, int b) => a > b ? a : b;
		public static float Clamp (float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static int Clamp (int v, int min, int max) => v < min ? min : v > max ? max : v;
		public static float Clamp01 (float v) => Clamp(v, 0, 1);
		public static float Lerp (float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float MoveTowards (float current, float target, float maxDelta) => Abs(target - current) <= maxDelta ? target : current + Sign(target - current) * maxDelta;
		public static float Pow (float f, float p) => (float)Math.Pow(f, p);
		public static float Sqrt (float f) => (float)Math.Sqrt(f);
		public static float Sin (float f) => (float)Math.Sin(f);
		public static float Sign (float f) => f >= 0 ? 1 : -1;
		public static float Round (float f) => (float)Math.Round(f);
		public static int RoundToInt (float f) => (int)Math.Round(f);
		public static float Floor (float f) => (float)Math.Floor(f);
		public static bool Approximately (float a, float b) => Abs(b - a) < Max(1E-06f * Max(Abs(a), Abs(b)), Epsilon * 8);
	}

	public static class Random {
		/// <summary>
		/// A seed gives a repeatable run here, but not Unity's own sequence, since the numbers come
		/// from System.Random.
		/// </summary>
		static System.Random s_Rng = new System.Random();

		public static void InitState (int seed) { s_Rng = new System.Random(seed); }
		// 0 and 1 both included, as in Unity.
		public static float value => s_Rng.Next(0x1000001) / (float)0x1000000;
		public static float Range (float min, float max) => min + (max - min) * value;
		public static int Range (int min, int max) => max <= min ? min : s_Rng.Next(min, max);
	}
}
