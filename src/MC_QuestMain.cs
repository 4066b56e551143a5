/// <summary>
/// Debug switches of the quest (indexes into Quest.bDebugMode).
/// </summary>
public static class MC_QuestMain
{
	public enum E_DEBUGMODE_ID
	{
		ONE_KILL_MODE = (int)Quest.E_DEBUG.CHARA_SKILL_INFINITY,	// magical skill use is not counted
	}
}
