/// <summary>
/// Rarity from which mixing a card as material asks for confirmation (R and up).
/// </summary>
public static class E_CARD_RARITY
{
	public const MC_CardList.CardRarity GR = MC_CardList.CardRarity.Rare;
}
