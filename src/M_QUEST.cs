/// <summary>
/// Holds one quest row as DB_TableBase properties. Gold and silver coins each have a RATE, a MIN
/// and a MAX column, all ints starting at -1. Their order comes only from whatever values are
/// assigned. Strings start empty, and copy overwrites all 17 columns from another M_QUEST.
/// </summary>
public class M_QUEST : DB_TableBase
{
	public M_QUEST() {
		AREA_ID = -1;
		STAGE_ID = -1;
		QUEST_ID = -1;
		STM_USE = -1;
		NAME = string.Empty;
		REWARD_ID = -1;
		// On a fresh row GOLD_COIN_MIN and GOLD_COIN_MAX are both -1, so a range taken from it
		// spans only the single value -1.
		GOLD_COIN_RATE = -1;
		GOLD_COIN_MIN = -1;
		GOLD_COIN_MAX = -1;
		SILVER_COIN_RATE = -1;
		SILVER_COIN_MIN = -1;
		SILVER_COIN_MAX = -1;
		NOTE_APPEAR = -1;
		TREASURE_APPEAR = -1;
		COMMENT = string.Empty;
		RESOURCES_IMG_PATH = string.Empty;
		RESOURCES_IMG_FILE_NAME = string.Empty;
	}
	public int AREA_ID {get;set;}
	public int STAGE_ID {get;set;}
	public int QUEST_ID {get;set;}
	public int STM_USE {get;set;}
	public string NAME {get;set;}
	public int REWARD_ID {get;set;}
	public int GOLD_COIN_RATE {get;set;}
	public int GOLD_COIN_MIN {get;set;}
	public int GOLD_COIN_MAX {get;set;}
	public int SILVER_COIN_RATE {get;set;}
	public int SILVER_COIN_MIN {get;set;}
	public int SILVER_COIN_MAX {get;set;}
	public int NOTE_APPEAR {get;set;}
	public int TREASURE_APPEAR {get;set;}
	public string COMMENT {get;set;}
	public string RESOURCES_IMG_PATH {get;set;}
	public string RESOURCES_IMG_FILE_NAME {get;set;}

	/// <summary>
	/// Overwrites in place, so every other reference to this object sees the new values at once.
	/// </summary>
	public override void copy(object objParam){
		M_QUEST prm = (M_QUEST)objParam;

		AREA_ID = prm.AREA_ID;
		STAGE_ID = prm.STAGE_ID;
		QUEST_ID = prm.QUEST_ID;
		STM_USE = prm.STM_USE;
		NAME = prm.NAME;
		REWARD_ID = prm.REWARD_ID;
		GOLD_COIN_RATE = prm.GOLD_COIN_RATE;
		GOLD_COIN_MIN = prm.GOLD_COIN_MIN;
		GOLD_COIN_MAX = prm.GOLD_COIN_MAX;
		SILVER_COIN_RATE = prm.SILVER_COIN_RATE;
		SILVER_COIN_MIN = prm.SILVER_COIN_MIN;
		SILVER_COIN_MAX = prm.SILVER_COIN_MAX;
		NOTE_APPEAR = prm.NOTE_APPEAR;
		TREASURE_APPEAR = prm.TREASURE_APPEAR;
		COMMENT = prm.COMMENT;
		RESOURCES_IMG_PATH = prm.RESOURCES_IMG_PATH;
		RESOURCES_IMG_FILE_NAME = prm.RESOURCES_IMG_FILE_NAME;
	}
}
