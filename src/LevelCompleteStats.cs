// What the last round won, from the level controller to the level over screen
public static class LevelCompleteStats
{
	/// <summary>
	/// Static fields keep their values from round to round until Reset clears them.
	/// </summary>
	public static bool success;
	public static bool shouldAutoReplay;
	public static bool shouldShowAd;
	public static bool xpLevelAwarded;
	public static bool newLevelUnlocked;
	public static bool treasureCollectedInLevel;

	public static float levelTime;

	/// <summary>
	/// Amounts won in the round, all zero after Reset.
	/// </summary>
	public static int levelXP;
	public static int levelCash;
	public static int levelGems;
	public static int levelPuzzlePieces;
	public static int levelHorseshoes;
	public static int levelMegaTokens;
	public static int levelCollectedStickers;
	public static int levelCollectedStickersScore;
	/// <summary>
	/// Bingo counts split by single, double, triple and quadruple.
	/// </summary>
	public static int levelSingleBingos;
	public static int levelDoubleBingos;
	public static int levelTripleBingos;
	public static int levelQuadrupleBingos;

	/// <summary>
	/// Clears all nineteen fields, so a round that sets only some leaves the rest false or zero.
	/// </summary>
	public static void Reset()
	{
		success = false;
		shouldAutoReplay = false;
		shouldShowAd = false;
		xpLevelAwarded = false;
		newLevelUnlocked = false;
		treasureCollectedInLevel = false;

		levelTime = 0;

		levelXP = 0;
		levelCash = 0;
		levelGems = 0;
		levelPuzzlePieces = 0;
		levelHorseshoes = 0;
		levelMegaTokens = 0;
		levelCollectedStickers = 0;
		levelCollectedStickersScore = 0;
		levelSingleBingos = 0;
		levelDoubleBingos = 0;
		levelTripleBingos = 0;
		levelQuadrupleBingos = 0;
	}
}
