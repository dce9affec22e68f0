/// <summary>
/// Names the game's help topics, one per screen or feature.
/// </summary>
public enum HelpScreen
{
	LevelSelect,
	PreLevel,
	InGame,
	Powerups,
	Stickers,
	SlotMachine,
	WheelOfFortune,
	Creatures,
	PictureRevealer,
	TheMine,
	DailyBonus,
	Tasks,
	Shop,
	MegaBingo,
}
