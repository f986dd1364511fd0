// Stand-in for the Unity engine: Random, a seeded generator so that runs repeat.
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random rng = new System.Random(0);

		public static float value { get { return (float)rng.NextDouble(); } }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static int Range(int min, int max)
		{
			return max > min ? rng.Next(min, max) : max < min ? min - rng.Next(0, min - max) : min;
		}
	}
}
