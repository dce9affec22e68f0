// The analytics name of a virtual currency; the code spells gems both ways.
public enum TNAnaltyicsCurrency
{
	Coins,
	Gems,
	gems = Gems,
	Tokens,
	ShopItem,
}
