/// <summary>
/// Running totals for the whole auto play run, updated after each round. Clear zeroes every field
/// except highestZoneUnlocked, which keeps its value until the next round recomputes it.
/// </summary>
public struct AutoPlaySummary
{
	public int highestZoneUnlocked;

	public int roundsPlayed;

	public DisplayTime timeSpent;

	public int totalXP;

	public int xpLevel;

	public int gemsSpent;

	public int totalCoins;

	public int coinsSpent;

	public int coinsWon;

	public int gemsWon;

	public float gemsPayoutPercent;

	public float coinsPayoutPercent;

	public int totalDailyGems;

	public void Clear()
	{
		this.timeSpent.Clear();
		this.roundsPlayed = (this.totalXP = (this.xpLevel = (this.gemsSpent = 0)));
		this.coinsSpent = (this.coinsWon = (this.gemsWon = 0));
		this.gemsPayoutPercent = (this.coinsPayoutPercent = 0f);
		this.totalDailyGems = 0;
		this.totalCoins = 0;
	}
}
