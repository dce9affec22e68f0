// (int)NewFeatures indexes saveState.seenNewFeaturePopups.
public enum NewFeatures
{
	/// <summary>
	/// NA takes index 0, so the real features index from 1.
	/// </summary>
	NA,
	Stickers,
	SlotMachine,
	WheelOfFortune,
	Creatures,
	PictureRevealer,
	MegaBingo,
	Treasure,
	TheMine,
	DailyBonus,
	Tasks,
	Shop,
}
