/// <summary>
/// Per-round statistics of the auto play run. The fields are floats so the same struct can hold
/// sums from Add and averages from Divide. Divide scales time too, so 2 rounds totalling 90 seconds
/// average 45. Clear zeroes every field.
/// </summary>
public struct AutoPlayResultsItem
{
	public void Divide(float divider)
	{
		this.bingos1 /= divider;
		this.bingos2 /= divider;
		this.bingos3 /= divider;
		this.bingos4 /= divider;
		this.gems /= divider;
		this.coins /= divider;
		this.xp /= divider;
		this.stickers /= divider;
		this.time.time /= divider;
	}

	public void Add(AutoPlayResultsItem adder)
	{
		this.bingos1 += adder.bingos1;
		this.bingos2 += adder.bingos2;
		this.bingos3 += adder.bingos3;
		this.bingos4 += adder.bingos4;
		this.gems += adder.gems;
		this.coins += adder.coins;
		this.xp += adder.xp;
		this.stickers += adder.stickers;
		this.time.time += adder.time.time;
	}

	public void Clear()
	{
		this.bingos1 = (this.bingos2 = (this.bingos3 = (this.bingos4 = 0f)));
		this.gems = (this.coins = (this.xp = (this.stickers = 0f)));
		this.time.Clear();
	}

	public float bingos1;

	public float bingos2;

	public float bingos3;

	public float bingos4;

	public float gems;

	public float coins;

	public float xp;

	public float stickers;

	public DisplayTime time;
}
