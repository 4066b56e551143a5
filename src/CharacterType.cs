/// <summary>
/// Character ids: 0, then 1 to 6, then fixed larger codes.
/// </summary>
public enum CharacterType
{
	Enemy = 0,
	Miku,
	Rin,
	Len,
	Luka,
	Kaito,
	Meiko,
    Unit = 20,
    RinLen = 1001,
    All = 20000,
    None = 100,
}
