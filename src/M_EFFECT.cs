/// <summary>
/// Holds one effect row whose only int column, EFFECT_ORDER, defaults to -1, while the four string
/// columns default to empty; copy overwrites all five from another M_EFFECT.
/// </summary>
public class M_EFFECT : DB_TableBase
{
	public M_EFFECT() {
		EFFECT_NAME = string.Empty;
		EFFECT_ORDER = -1;
		EFFECT = string.Empty;
		SE = string.Empty;
		EFFECT_PATH = string.Empty;
	}
	public string EFFECT_NAME {get;set;}
	public int EFFECT_ORDER {get;set;}
	public string EFFECT {get;set;}
	public string SE {get;set;}
	public string EFFECT_PATH {get;set;}

	public override void copy(object objParam){
		M_EFFECT prm = (M_EFFECT)objParam;

		EFFECT_NAME = prm.EFFECT_NAME;
		EFFECT_ORDER = prm.EFFECT_ORDER;
		EFFECT = prm.EFFECT;
		SE = prm.SE;
		EFFECT_PATH = prm.EFFECT_PATH;
	}
}
