// (int)RewardType indexes the reward sprite arrays.
// InstantCherry and InstantCherries are other names of Gems: the import and the popups make InstantCherry, RewardItem pays Gems.
public enum RewardType
{
	Gems,
	InstantCherry = Gems,
	InstantCherries = Gems,
	InstantCoins,
	DailyCherries,
	ShopItem,
	None,
}
