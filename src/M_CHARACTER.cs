/// <summary>
/// Carries one character row: the constructor sets the two int columns to -1 and the five strings,
/// including both full-name columns, to empty, and copy overwrites all seven from another
/// M_CHARACTER.
/// </summary>
public class M_CHARACTER : DB_TableBase
{
	public M_CHARACTER() {
		CHARACTER_ID = -1;
		CHARACTER_NAME = string.Empty;
		FULL_NAME_JP = string.Empty;
		FULL_NAME_EN = string.Empty;
		ATTRIBUTE_ID = -1;
		GENDER = -1;
		DESCRIPTION = string.Empty;
	}
	public int CHARACTER_ID {get;set;}
	public string CHARACTER_NAME {get;set;}
	public string FULL_NAME_JP {get;set;}
	public string FULL_NAME_EN {get;set;}
	public int ATTRIBUTE_ID {get;set;}
	public int GENDER {get;set;}
	public string DESCRIPTION {get;set;}
	/// <summary>
	/// Passing any other table type makes the cast throw InvalidCastException.
	/// </summary>
	public override void copy(object objParam){
		M_CHARACTER prm = (M_CHARACTER)objParam;

		CHARACTER_ID = prm.CHARACTER_ID;
		CHARACTER_NAME = prm.CHARACTER_NAME;
		FULL_NAME_JP = prm.FULL_NAME_JP;
		FULL_NAME_EN = prm.FULL_NAME_EN;
		ATTRIBUTE_ID = prm.ATTRIBUTE_ID;
		GENDER = prm.GENDER;
		DESCRIPTION = prm.DESCRIPTION;
	}
}
