// Stand-in for UnityEngine's Random (deterministic System.Random, seed 0 unless set).
using System;

namespace UnityEngine
{
	public static class Random
	{
		static int s_Seed;
		static System.Random s_Rng = new System.Random(0);

		public static int seed
		{
			get { return s_Seed; }
			set
			{
				s_Seed = value;
				s_Rng = new System.Random(value);
			}
		}

		// In [0, 1], both ends included.
		public static float value { get { return s_Rng.Next(0x1000001) / (float)0x1000000; } }

		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		public static int Range(int min, int max)
		{
			if (min == max)
			{
				return min;
			}
			long span = (long)max - min;
			long step = (long)Math.Floor(s_Rng.NextDouble() * Math.Abs(span));
			return (int)(span > 0 ? min + step : min - step);
		}

		[Obsolete("Use Random.Range instead")]
		public static float RandomRange(float min, float max)
		{
			return Range(min, max);
		}

		[Obsolete("Use Random.Range instead")]
		public static int RandomRange(int min, int max)
		{
			return Range(min, max);
		}
	}
}
