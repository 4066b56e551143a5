/// <summary>
/// Holds one home banner row: an asset name and path, ORDER_NUM and DISPLAY_SECONDS, a MOVE_TYPE
/// with a string MOVE_VALUE, and string date bounds. Ints default to -1 and strings to empty, and
/// copy overwrites all nine.
/// </summary>
public class M_HOME_BANNER : DB_TableBase
{
	public M_HOME_BANNER() {
		BANNER_ID = -1;
		ASSET_NAME = string.Empty;
		ASSET_PATH = string.Empty;
		ORDER_NUM = -1;
		// DISPLAY_SECONDS starts at -1, not 0, on a row that was never filled.
		DISPLAY_SECONDS = -1;
		MOVE_TYPE = -1;
		MOVE_VALUE = string.Empty;
		START_DATE = string.Empty;
		END_DATE = string.Empty;
	}
	public int BANNER_ID {get;set;}
	public string ASSET_NAME {get;set;}
	public string ASSET_PATH {get;set;}
	public int ORDER_NUM {get;set;}
	public int DISPLAY_SECONDS {get;set;}
	public int MOVE_TYPE {get;set;}
	public string MOVE_VALUE {get;set;}
	public string START_DATE {get;set;}
	public string END_DATE {get;set;}

	public override void copy(object objParam){
		M_HOME_BANNER prm = (M_HOME_BANNER)objParam;

		BANNER_ID = prm.BANNER_ID;
		ASSET_NAME = prm.ASSET_NAME;
		ASSET_PATH = prm.ASSET_PATH;
		ORDER_NUM = prm.ORDER_NUM;
		DISPLAY_SECONDS = prm.DISPLAY_SECONDS;
		MOVE_TYPE = prm.MOVE_TYPE;
		MOVE_VALUE = prm.MOVE_VALUE;
		START_DATE = prm.START_DATE;
		END_DATE = prm.END_DATE;
	}
}
