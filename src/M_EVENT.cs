/// <summary>
/// Holds one event row as DB_TableBase properties. All four date columns, covering the event window
/// and the reward window, are kept as raw strings. No parsing or validation of them happens here.
/// The constructor gives ints -1 and strings an empty value, and copy overwrites all 14 columns
/// from another M_EVENT.
/// </summary>
public class M_EVENT : DB_TableBase
{
	public M_EVENT() {
		EVENT_ID = -1;
		EVENT_TYPE = -1;
		DAY_TYPE = -1;
		// An unset date is an empty string, so any parse of START_DATE or END_DATE on a fresh row
		// sees empty text and has to handle it before conversion.
		START_DATE = string.Empty;
		END_DATE = string.Empty;
		REWARD_START_DATE = string.Empty;
		REWARD_END_DATE = string.Empty;
		TITLE = string.Empty;
		COMMENT = string.Empty;
		MUSIC_ID = -1;
		RESOURCES_IMG_PATH = string.Empty;
		RESOURCES_IMG_FILE_NAME = string.Empty;
		RESOURCES_BGM_PATH = string.Empty;
		RESOURCES_BGM_FILE_NAME = string.Empty;
	}
	public int EVENT_ID {get;set;}
	public int EVENT_TYPE {get;set;}
	public int DAY_TYPE {get;set;}
	public string START_DATE {get;set;}
	public string END_DATE {get;set;}
	public string REWARD_START_DATE {get;set;}
	public string REWARD_END_DATE {get;set;}
	public string TITLE {get;set;}
	public string COMMENT {get;set;}
	public int MUSIC_ID {get;set;}
	public string RESOURCES_IMG_PATH {get;set;}
	public string RESOURCES_IMG_FILE_NAME {get;set;}
	public string RESOURCES_BGM_PATH {get;set;}
	public string RESOURCES_BGM_FILE_NAME {get;set;}

	public override void copy(object objParam){
		M_EVENT prm = (M_EVENT)objParam;

		EVENT_ID = prm.EVENT_ID;
		EVENT_TYPE = prm.EVENT_TYPE;
		DAY_TYPE = prm.DAY_TYPE;
		START_DATE = prm.START_DATE;
		END_DATE = prm.END_DATE;
		REWARD_START_DATE = prm.REWARD_START_DATE;
		REWARD_END_DATE = prm.REWARD_END_DATE;
		TITLE = prm.TITLE;
		COMMENT = prm.COMMENT;
		MUSIC_ID = prm.MUSIC_ID;
		RESOURCES_IMG_PATH = prm.RESOURCES_IMG_PATH;
		RESOURCES_IMG_FILE_NAME = prm.RESOURCES_IMG_FILE_NAME;
		RESOURCES_BGM_PATH = prm.RESOURCES_BGM_PATH;
		RESOURCES_BGM_FILE_NAME = prm.RESOURCES_BGM_FILE_NAME;
	}
}
