/// <summary>
/// Pairs a level or zone index with the simulated time it was reached.
/// </summary>
public class AutoPlayLevelUp
{
	public AutoPlayLevelUp(int index, float t)
	{
		this.time = t;
		this.levelIndex = index;
	}

	public float time;

	public int levelIndex;
}
