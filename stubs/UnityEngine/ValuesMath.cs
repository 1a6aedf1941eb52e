// Stand-in for the Unity engine (UnityEngine.dll): Mathf (float math helpers) and Random (a seedable generator).
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180.0);
		public const float Rad2Deg = (float)(180.0 / Math.PI);

		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Tan(float f) { return (float)Math.Tan(f); }
		public static float Atan(float f) { return (float)Math.Atan(f); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		// Halves round to the even neighbour, as in the engine.
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }

		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01(float value) { return value < 0f ? 0f : value > 1f ? 1f : value; }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		// Critically damped spring toward target over about smoothTime seconds of game time.
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
		{
			float deltaTime = Time.deltaTime;
			smoothTime = Math.Max(0.0001f, smoothTime);
			float omega = 2f / smoothTime;
			float x = omega * deltaTime;
			float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float change = current - target;
			float temp = (currentVelocity + omega * change) * deltaTime;
			currentVelocity = (currentVelocity - omega * temp) * exp;
			float output = target + (change + temp) * exp;
			if (target - current > 0f == output > target)
			{
				output = target;
				// Where deltaTime is 0 and current equals target, this gives 0, while Unity
				// divides by the zero deltaTime.
				currentVelocity = deltaTime > 0f ? (output - target) / deltaTime : 0f;
			}
			return output;
		}
	}

	public static class Random
	{
		static System.Random s_Rand = new System.Random();
		static int s_Seed;

		public static int seed
		{
			get { return s_Seed; }
			// A given seed replays the same sequence here, but not Unity's sequence, because the
			// numbers come from System.Random.
			set { s_Seed = value; s_Rand = new System.Random(value); }
		}

		// 0..1, both ends included.
		public static float value { get { return (float)(s_Rand.Next(0, 16777217) / 16777216.0); } }

		// min..max, both ends included.
		public static float Range(float min, float max) { return min + (max - min) * value; }
		// min..max-1; min when max <= min.
		public static int Range(int min, int max) { return max <= min ? min : s_Rand.Next(min, max); }

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f) return v;
				}
			}
		}
	}
}
