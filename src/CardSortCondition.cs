/// <summary>
/// Sort settings of a card list. MC_CardSort stores it in PlayerPrefs through
/// MC_PlayerPrefs.Serialize (BinaryFormatter), hence [Serializable]. SortType None, Order 0 and a
/// null CharacterTypes mean "not set".
/// </summary>
[System.Serializable]
public class CardSortCondition
{
	public MC_CardSort.CardSortType SortType;
	public MC_CardSort.SortOrder Order;
	public CharacterType[] CharacterTypes;
}
