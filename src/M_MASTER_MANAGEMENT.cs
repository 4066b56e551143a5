/// <summary>
/// Holds one row pairing a string TABLE_ID with a float VERSION and an int CNT; VERSION starts at 0
/// rather than -1, and copy overwrites all three.
/// </summary>
public class M_MASTER_MANAGEMENT : DB_TableBase
{
	public M_MASTER_MANAGEMENT() {
		TABLE_ID = string.Empty;
		VERSION = 0.0f;
		CNT = -1;
	}
	public string TABLE_ID {get;set;}
	public float VERSION {get;set;}
	public int CNT {get;set;}

	public override void copy(object objParam){
		M_MASTER_MANAGEMENT prm = (M_MASTER_MANAGEMENT)objParam;

		TABLE_ID = prm.TABLE_ID;
		VERSION = prm.VERSION;
		CNT = prm.CNT;
	}
}
