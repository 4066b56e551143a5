/// <summary>
/// Holds one event quest row with int EVENT_ID, EVENT_QUEST_ID and EVENT_QUEST_SUB_ID columns.
/// Times are kept as strings. Ints default to -1 and strings to empty, and copy overwrites all ten
/// columns.
/// </summary>
public class M_EVENT_QUEST : DB_TableBase
{
	public M_EVENT_QUEST() {
		EVENT_ID = -1;
		EVENT_QUEST_ID = -1;
		EVENT_QUEST_SUB_ID = -1;
		START_TIME = string.Empty;
		END_TIME = string.Empty;
		STM_USE = -1;
		NOTE_APPEAR = -1;
		TREASURE_APPEAR = -1;
		NAME = string.Empty;
		MUSIC_LEVEL = -1;
	}
	public int EVENT_ID {get;set;}
	public int EVENT_QUEST_ID {get;set;}
	public int EVENT_QUEST_SUB_ID {get;set;}
	public string START_TIME {get;set;}
	public string END_TIME {get;set;}
	public int STM_USE {get;set;}
	public int NOTE_APPEAR {get;set;}
	public int TREASURE_APPEAR {get;set;}
	public string NAME {get;set;}
	public int MUSIC_LEVEL {get;set;}

	/// <summary>
	/// Both time strings end up shared by reference with the source, which is harmless because
	/// strings cannot be changed in place.
	/// </summary>
	public override void copy(object objParam){
		M_EVENT_QUEST prm = (M_EVENT_QUEST)objParam;

		EVENT_ID = prm.EVENT_ID;
		EVENT_QUEST_ID = prm.EVENT_QUEST_ID;
		EVENT_QUEST_SUB_ID = prm.EVENT_QUEST_SUB_ID;
		START_TIME = prm.START_TIME;
		END_TIME = prm.END_TIME;
		STM_USE = prm.STM_USE;
		NOTE_APPEAR = prm.NOTE_APPEAR;
		TREASURE_APPEAR = prm.TREASURE_APPEAR;
		NAME = prm.NAME;
		MUSIC_LEVEL = prm.MUSIC_LEVEL;
	}
}
