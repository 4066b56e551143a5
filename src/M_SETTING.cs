/// <summary>
/// Holds one key/value setting row whose two columns are strings defaulting to empty; copy
/// overwrites both, and any typed use of SETTING_VALUE needs conversion elsewhere.
/// </summary>
public class M_SETTING : DB_TableBase
{
	public M_SETTING() {
		SETTING_KEY = string.Empty;
		SETTING_VALUE = string.Empty;
	}
	public string SETTING_KEY {get;set;}
	public string SETTING_VALUE {get;set;}

	public override void copy(object objParam){
		M_SETTING prm = (M_SETTING)objParam;

		SETTING_KEY = prm.SETTING_KEY;
		SETTING_VALUE = prm.SETTING_VALUE;
	}
}
