/// <summary>
/// Holds one information row with the shape of M_HOME_BANNER, minus DISPLAY_SECONDS and plus an
/// INFORMATION_TYPE column. Ints default to -1 and strings to empty, and copy overwrites all nine
/// from another M_INFORMATION.
/// </summary>
public class M_INFORMATION : DB_TableBase
{
	public M_INFORMATION() {
		INFORMATION_ID = -1;
		INFORMATION_TYPE = -1;
		ASSET_NAME = string.Empty;
		ASSET_PATH = string.Empty;
		ORDER_NUM = -1;
		MOVE_TYPE = -1;
		MOVE_VALUE = string.Empty;
		START_DATE = string.Empty;
		END_DATE = string.Empty;
	}
	public int INFORMATION_ID {get;set;}
	public int INFORMATION_TYPE {get;set;}
	public string ASSET_NAME {get;set;}
	public string ASSET_PATH {get;set;}
	public int ORDER_NUM {get;set;}
	public int MOVE_TYPE {get;set;}
	public string MOVE_VALUE {get;set;}
	public string START_DATE {get;set;}
	public string END_DATE {get;set;}

	/// <summary>
	/// The two classes share no base beyond DB_TableBase, so a banner passed here fails the cast
	/// despite the matching columns.
	/// </summary>
	public override void copy(object objParam){
		M_INFORMATION prm = (M_INFORMATION)objParam;

		INFORMATION_ID = prm.INFORMATION_ID;
		INFORMATION_TYPE = prm.INFORMATION_TYPE;
		ASSET_NAME = prm.ASSET_NAME;
		ASSET_PATH = prm.ASSET_PATH;
		ORDER_NUM = prm.ORDER_NUM;
		MOVE_TYPE = prm.MOVE_TYPE;
		MOVE_VALUE = prm.MOVE_VALUE;
		START_DATE = prm.START_DATE;
		END_DATE = prm.END_DATE;
	}
}
