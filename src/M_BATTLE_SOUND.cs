/// <summary>
/// Holds one battle sound row: ID and BATTLE_TYPE are ints that default to -1, the two string names
/// default to empty, and copy overwrites all four from another M_BATTLE_SOUND.
/// </summary>
public class M_BATTLE_SOUND : DB_TableBase
{
	public M_BATTLE_SOUND() {
		ID = -1;
		BATTLE_TYPE = -1;
		SE_KEY_NAME = string.Empty;
		SE_NAME = string.Empty;
	}
	public int ID {get;set;}
	public int BATTLE_TYPE {get;set;}
	public string SE_KEY_NAME {get;set;}
	public string SE_NAME {get;set;}

	public override void copy(object objParam){
		M_BATTLE_SOUND prm = (M_BATTLE_SOUND)objParam;

		ID = prm.ID;
		BATTLE_TYPE = prm.BATTLE_TYPE;
		SE_KEY_NAME = prm.SE_KEY_NAME;
		SE_NAME = prm.SE_NAME;
	}
}
