/// <summary>
/// Plain data holder for deck totals and bonus stats, with no behavior.
/// </summary>
public class DeckStatus
{
	public int TotalAttack;
	public int TotalDefense;
	public int TotalHp;
	public int TotalCost;
	public int BonusAttack;
	public int BonusDefense;
	public int BonusHp;
}
