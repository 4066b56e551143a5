/// <summary>
/// Card constants.
/// </summary>
public static class CARD
{
	public static class RARITY
	{
		// Selling a card of this rarity or higher asks for confirmation.
		public const MC_CardList.CardRarity SR = MC_CardList.CardRarity.SRare;
	}
}
