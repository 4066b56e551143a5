/// <summary>
/// Flags of GetUserDeckStatusAPI: FRIEND_SPECIAL_CARD is TAP when the friend card is special.
/// </summary>
public enum MC_DECKSTATUS_FLAG
{
	TAP = 1,
}
