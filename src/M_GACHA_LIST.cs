/// <summary>
/// Holds one gacha listing row on a DB_TableBase subclass. Prices and descriptions come in single
/// and N_TIMES pairs, each side in its own column. Dates are plain strings. The constructor sets
/// all eight ints to -1 and all eight strings to empty, and copy overwrites all 16 from another
/// M_GACHA_LIST.
/// </summary>
public class M_GACHA_LIST : DB_TableBase
{
	public M_GACHA_LIST() {
		GACHA_ID = -1;
		GACHA_TYPE = -1;
		LIMIT_TYPE = -1;
		LIMIT_CNT = -1;
		GACHA_NAME = string.Empty;
		VIEW_ORDER = -1;
		START_DATE = string.Empty;
		END_DATE = string.Empty;
		TITLE = string.Empty;
		// The pay values default to -1, so a fresh row carries a negative price until assigned;
		// summing SINGLE_PAY_VALUE over three unfilled rows gives -3.
		SINGLE_PAY_VALUE = -1;
		N_TIMES_PAY_VALUE = -1;
		SINGLE_DESCRIPTION = string.Empty;
		N_TIMES_DESCRIPTION = string.Empty;
		BANNER_CNT = -1;
		ASSET_NAME = string.Empty;
		ASSET_PATH = string.Empty;
	}
	public int GACHA_ID {get;set;}
	public int GACHA_TYPE {get;set;}
	public int LIMIT_TYPE {get;set;}
	public int LIMIT_CNT {get;set;}
	public string GACHA_NAME {get;set;}
	public int VIEW_ORDER {get;set;}
	public string START_DATE {get;set;}
	public string END_DATE {get;set;}
	public string TITLE {get;set;}
	public int SINGLE_PAY_VALUE {get;set;}
	public int N_TIMES_PAY_VALUE {get;set;}
	public string SINGLE_DESCRIPTION {get;set;}
	public string N_TIMES_DESCRIPTION {get;set;}
	public int BANNER_CNT {get;set;}
	public string ASSET_NAME {get;set;}
	public string ASSET_PATH {get;set;}

	public override void copy(object objParam){
		M_GACHA_LIST prm = (M_GACHA_LIST)objParam;

		GACHA_ID = prm.GACHA_ID;
		GACHA_TYPE = prm.GACHA_TYPE;
		LIMIT_TYPE = prm.LIMIT_TYPE;
		LIMIT_CNT = prm.LIMIT_CNT;
		GACHA_NAME = prm.GACHA_NAME;
		VIEW_ORDER = prm.VIEW_ORDER;
		START_DATE = prm.START_DATE;
		END_DATE = prm.END_DATE;
		TITLE = prm.TITLE;
		SINGLE_PAY_VALUE = prm.SINGLE_PAY_VALUE;
		N_TIMES_PAY_VALUE = prm.N_TIMES_PAY_VALUE;
		SINGLE_DESCRIPTION = prm.SINGLE_DESCRIPTION;
		N_TIMES_DESCRIPTION = prm.N_TIMES_DESCRIPTION;
		BANNER_CNT = prm.BANNER_CNT;
		ASSET_NAME = prm.ASSET_NAME;
		ASSET_PATH = prm.ASSET_PATH;
	}
}
