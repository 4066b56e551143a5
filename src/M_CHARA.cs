/// <summary>
/// Trainer characters, numbered as MC_User.GetCharaId gives them.
/// </summary>
public static class M_CHARA
{
	public enum E_CHARA_ID
	{
		CHARA_01 = 1,	// Miku
		CHARA_02,		// Rin
		CHARA_03,		// Len
		CHARA_04,		// Luka
		CHARA_05,		// Kaito
		CHARA_06,		// Meiko
	}
}
