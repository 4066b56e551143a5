/// <summary>
/// Battle constants.
/// </summary>
public static class MC_BattleDef
{
	// Indexes into MC_QuestDef.SE_NAME
	public enum E_SE
	{
		V_BAT_LV_UP = (int)MC_QuestDef.E_SE.V_QUEST_LV_UP,
	}
}
