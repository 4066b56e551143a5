/// <summary>
/// Holds one row of avatar item rank-up material data as get/set properties on a DB_TableBase
/// subclass, with no logic beyond defaults and copying. The constructor sets every int column to -1
/// and RARE to an empty string. The other string columns keep null until something assigns them.
/// copy overwrites all 26 properties from another instance of the same class, so an existing object
/// can be made to mirror another row in place.
/// </summary>
public class M_AVATAR_ITEM_RANK_UP_MATERIAL_ITEM : DB_TableBase
{
	/// <summary>
	/// Names, DESCRIPTION, the material, item and max-rank asset names and paths, SERIES_TYPE,
	/// ITEM_NAME, CATEGORY and ICON_ASSET_PATH get no default, so on a fresh instance they read as
	/// null, not empty.
	/// </summary>
	public M_AVATAR_ITEM_RANK_UP_MATERIAL_ITEM() {
		AVATAR_ITEM_ID = -1;
		RANK = -1;
		RANK_UP_TYPE = -1;
		MATERIAL_ID = -1;
		MATERIAL_NUM = -1;
		MATERIAL_RANK = -1;
		MATERIAL_TYPE = -1;
		TARGET_SET_ID = -1;
		GENDER = -1;
		SERIES_ID = -1;
		RARE = string.Empty;
		MAX_RANK = -1;
		ITEM_COST = -1;
		AVATAR_ITEM_TYPE = -1;
	}
	public int AVATAR_ITEM_ID {get;set;}
	public int RANK {get;set;}
	public int RANK_UP_TYPE {get;set;}
	public int MATERIAL_ID {get;set;}
	public int MATERIAL_NUM {get;set;}
	public int MATERIAL_RANK {get;set;}
	public string MATERIAL_NAME {get;set;}
	public int MATERIAL_TYPE {get;set;}
	public string DESCRIPTION {get;set;}
	public string MATERIAL_ASSET_NAME {get;set;}
	public string MATERIAL_ASSET_PATH {get;set;}
	public int TARGET_SET_ID {get;set;}
	public int GENDER {get;set;}
	public string ITEM_ASSET_NAME {get;set;}
	public string ITEM_ASSET_PATH {get;set;}
	public string ITEM_MAX_RANK_ASSET_NAME {get;set;}
	public string ITEM_MAX_RANK_ASSET_PATH {get;set;}
	public int SERIES_ID {get;set;}
	public string SERIES_TYPE {get;set;}
	public string ITEM_NAME {get;set;}
	/// <summary>
	/// RARE is a string in this table, whereas M_CARD stores its RARE as an int.
	/// </summary>
	public string RARE {get;set;}
	public int MAX_RANK {get;set;}
	public int ITEM_COST {get;set;}
	public int AVATAR_ITEM_TYPE {get;set;}
	public string CATEGORY {get;set;}
	public string ICON_ASSET_PATH {get;set;}

	/// <summary>
	/// The cast throws InvalidCastException when objParam is any other type; a null objParam passes
	/// the cast and then fails with NullReferenceException on the first property read.
	/// </summary>
	public override void copy(object objParam){
		M_AVATAR_ITEM_RANK_UP_MATERIAL_ITEM prm = (M_AVATAR_ITEM_RANK_UP_MATERIAL_ITEM)objParam;

		AVATAR_ITEM_ID = prm.AVATAR_ITEM_ID;
		RANK = prm.RANK;
		RANK_UP_TYPE = prm.RANK_UP_TYPE;
		MATERIAL_ID = prm.MATERIAL_ID;
		MATERIAL_NUM = prm.MATERIAL_NUM;
		MATERIAL_RANK = prm.MATERIAL_RANK;
		MATERIAL_TYPE = prm.MATERIAL_TYPE;
		TARGET_SET_ID = prm.TARGET_SET_ID;
		GENDER = prm.GENDER;
		SERIES_ID = prm.SERIES_ID;
		RARE = prm.RARE;
		MAX_RANK = prm.MAX_RANK;
		ITEM_COST = prm.ITEM_COST;
		AVATAR_ITEM_TYPE = prm.AVATAR_ITEM_TYPE;
		MATERIAL_NAME = prm.MATERIAL_NAME;
		DESCRIPTION = prm.DESCRIPTION;
		MATERIAL_ASSET_NAME = prm.MATERIAL_ASSET_NAME;
		MATERIAL_ASSET_PATH = prm.MATERIAL_ASSET_PATH;
		ITEM_ASSET_NAME = prm.ITEM_ASSET_NAME;
		ITEM_ASSET_PATH = prm.ITEM_ASSET_PATH;
		ITEM_MAX_RANK_ASSET_NAME = prm.ITEM_MAX_RANK_ASSET_NAME;
		ITEM_MAX_RANK_ASSET_PATH = prm.ITEM_MAX_RANK_ASSET_PATH;
		SERIES_TYPE = prm.SERIES_TYPE;
		ITEM_NAME = prm.ITEM_NAME;
		CATEGORY = prm.CATEGORY;
		ICON_ASSET_PATH = prm.ICON_ASSET_PATH;
	}
}
