/// <summary>
/// Represents one card row as properties on a DB_TableBase subclass, with no logic beyond defaults
/// and copying. The constructor gives every numeric column -1 and every string an empty value, so
/// no property of a fresh card is null. copy transfers all 30 columns from another M_CARD, so a
/// caller can refresh an object that others already reference.
/// </summary>
public class M_CARD : DB_TableBase
{
	/// <summary>
	/// Every column gets a default here, so any column left unassigned afterwards keeps -1 or an
	/// empty string; for example, LV_MAX minus 1 on such a row gives -2 rather than an error.
	/// </summary>
	public M_CARD() {
		CARD_ID = -1;
		BOOK_ID = -1;
		TYPE = -1;
		CARD_NAME = string.Empty;
		CARD_CATEGORY = -1;
		LV_GROW_TYPE = -1;
		LV_MAX = -1;
		LIMIT_BREAK_MAX_CNT = -1;
		COST = -1;
		RARE = -1;
		SELL_PRICE = -1;
		HP_INIT = -1;
		HP_INIT_MAX = -1;
		ATT_INIT = -1;
		ATT_INIT_MAX = -1;
		DEF_INIT = -1;
		DEF_INIT_MAX = -1;
		LIMIT_BREAK_MAX_LV = -1;
		LIMIT_BREAK_MAX_HP = -1;
		LIMIT_BREAK_MAX_ATT = -1;
		LIMIT_BREAK_MAX_DEF = -1;
		SKILL_ID = -1;
		SKILL_INIT_MAX_LV = -1;
		SKILL_TRIGGER = -1;
		COOL_TIME = -1;
		CARD_COMMENT = string.Empty;
		ILLUSTRATOR = string.Empty;
		SKILL_SE = string.Empty;
		ASSET_NAME = string.Empty;
		ASSET_PATH = string.Empty;
	}
	public int CARD_ID {get;set;}
	public int BOOK_ID {get;set;}
	public int TYPE {get;set;}
	public int CARD_CATEGORY {get;set;}
	public string CARD_NAME {get;set;}
	public int LV_GROW_TYPE {get;set;}
	public int LV_MAX {get;set;}
	public int LIMIT_BREAK_MAX_CNT {get;set;}
	public int COST {get;set;}
	/// <summary>
	/// RARE is an int in this table, unlike the string RARE of the avatar rank-up material row.
	/// </summary>
	public int RARE {get;set;}
	public int SELL_PRICE {get;set;}
	public int HP_INIT {get;set;}
	public int HP_INIT_MAX {get;set;}
	public int ATT_INIT {get;set;}
	public int ATT_INIT_MAX {get;set;}
	public int DEF_INIT {get;set;}
	public int DEF_INIT_MAX {get;set;}
	public int LIMIT_BREAK_MAX_LV {get;set;}
	public int LIMIT_BREAK_MAX_HP {get;set;}
	public int LIMIT_BREAK_MAX_ATT {get;set;}
	public int LIMIT_BREAK_MAX_DEF {get;set;}
	public int SKILL_ID {get;set;}
	public int SKILL_INIT_MAX_LV {get;set;}
	public int SKILL_TRIGGER {get;set;}
	public int COOL_TIME {get;set;}
	public string CARD_COMMENT {get;set;}
	public string ILLUSTRATOR {get;set;}
	public string SKILL_SE {get;set;}
	public string ASSET_NAME {get;set;}
	public string ASSET_PATH {get;set;}

	/// <summary>
	/// Strings are copied by reference; .NET strings are immutable, so a later assignment on either
	/// object swaps its own reference and leaves the other untouched.
	/// </summary>
	public override void copy(object objParam){
		M_CARD prm = (M_CARD)objParam;

		CARD_ID = prm.CARD_ID;
		BOOK_ID = prm.BOOK_ID;
		TYPE = prm.TYPE;
		CARD_NAME = prm.CARD_NAME;
		CARD_CATEGORY = prm.CARD_CATEGORY;
		LV_GROW_TYPE = prm.LV_GROW_TYPE;
		LV_MAX = prm.LV_MAX;
		LIMIT_BREAK_MAX_CNT = prm.LIMIT_BREAK_MAX_CNT;
		COST = prm.COST;
		RARE = prm.RARE;
		SELL_PRICE = prm.SELL_PRICE;
		HP_INIT = prm.HP_INIT;
		HP_INIT_MAX = prm.HP_INIT_MAX;
		ATT_INIT = prm.ATT_INIT;
		ATT_INIT_MAX = prm.ATT_INIT_MAX;
		DEF_INIT = prm.DEF_INIT;
		DEF_INIT_MAX = prm.DEF_INIT_MAX;
		LIMIT_BREAK_MAX_LV = prm.LIMIT_BREAK_MAX_LV;
		LIMIT_BREAK_MAX_HP = prm.LIMIT_BREAK_MAX_HP;
		LIMIT_BREAK_MAX_ATT = prm.LIMIT_BREAK_MAX_ATT;
		LIMIT_BREAK_MAX_DEF = prm.LIMIT_BREAK_MAX_DEF;
		SKILL_ID = prm.SKILL_ID;
		SKILL_INIT_MAX_LV = prm.SKILL_INIT_MAX_LV;
		SKILL_TRIGGER = prm.SKILL_TRIGGER;
		COOL_TIME = prm.COOL_TIME;
		CARD_COMMENT = prm.CARD_COMMENT;
		ILLUSTRATOR = prm.ILLUSTRATOR;
		SKILL_SE = prm.SKILL_SE;
		ASSET_NAME = prm.ASSET_NAME;
		ASSET_PATH = prm.ASSET_PATH;
	}
}
