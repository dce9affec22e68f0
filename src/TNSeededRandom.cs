// Random numbers of their own: the same seed gives the same numbers every time
public class TNSeededRandom
{
	System.Random rand;

	public TNSeededRandom(int seed)
	{
		rand = new System.Random(seed);
	}

	// inclusive of max
	public int RandBetweenInt(int min, int max)
	{
		return rand.Next(min, max + 1);
	}
}
