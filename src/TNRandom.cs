/*
 * Wraps UnityEngine.Random for ints, floats, coin flips and angles.
 */
using UnityEngine;

// Random numbers from Unity's generator
public static class TNRandom
{
	// inclusive of max
	public static int RandBetweenInt(int min, int max)
	{
		// Unity's integer Range excludes max, hence the +1: (1, 6) gives 1 to 6.
		return Random.Range(min, max + 1);
	}

	public static float RandBetweenFloat(float min, float max)
	{
		return Random.Range(min, max);
	}

	public static bool RandBool()
	{
		return Random.Range(0, 2) == 0;
	}

	public static float RandCircleDegrees()
	{
		return Random.Range(0f, 360f);
	}
}
