/// <summary>
/// Deck totals as the server table sends them; the same row as L_DECK_STATUS, kept in its own
/// local file.
/// </summary>
public class U_DECK_STATUS : L_DECK_STATUS
{
}
