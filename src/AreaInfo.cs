/// <summary>
/// Plain data record for one quest area: image and music asset locations, new and cleared flags,
/// note count, character types, event window and raid boss details, with enemy stats and event
/// times kept as strings.
/// </summary>
public class AreaInfo
{
	public int AreaId;

	public string AreaImagePath;

	public string AreaImageFileName;

	public bool IsNew;

	public bool IsClear;

	public int NoteCount;

	public CharacterType[] AreaCharacterTypes;

	public M_MUSIC MasterMusicData;

	public string AreaMusicPath;

	public string AreaMusicFileName;

	public int DayOfWeek;

	public int TypeOfEvent;

	public string EventStart;

	public string EventEnd;

	public int IsRaid;

	public int FirstUserId;

	public int UserRaidBossId;

	public string EnemyName;

	public string EnemyLevel;

	public string EnemyHP;

	public string FirstUserName;
}
