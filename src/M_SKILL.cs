/// <summary>
/// Holds one skill row in which ints default to -1 and strings to empty; copy overwrites all eight
/// columns from another M_SKILL.
/// </summary>
public class M_SKILL : DB_TableBase
{
	public M_SKILL() {
		SKILL_ID = -1;
		SKILL_CATEGORY = -1;
		SCENE = -1;
		SKILL_DETAIL_ID = -1;
		SKILL_NAME = string.Empty;
		SKILL_EXPLAIN = string.Empty;
		SKILL_LV_MAX = -1;
		// EFFECT_ID is a string, so its unset value is empty text rather than -1, unlike the int
		// ID columns above it.
		EFFECT_ID = string.Empty;
	}
	public int SKILL_ID {get;set;}
	public int SKILL_CATEGORY {get;set;}
	public int SCENE {get;set;}
	public int SKILL_DETAIL_ID {get;set;}
	public string SKILL_NAME {get;set;}
	public string SKILL_EXPLAIN {get;set;}
	public int SKILL_LV_MAX {get;set;}
	public string EFFECT_ID {get;set;}

	public override void copy(object objParam){
		M_SKILL prm = (M_SKILL)objParam;

		SKILL_ID = prm.SKILL_ID;
		SKILL_CATEGORY = prm.SKILL_CATEGORY;
		SCENE = prm.SCENE;
		SKILL_DETAIL_ID = prm.SKILL_DETAIL_ID;
		SKILL_NAME = prm.SKILL_NAME;
		SKILL_EXPLAIN = prm.SKILL_EXPLAIN;
		SKILL_LV_MAX = prm.SKILL_LV_MAX;
		EFFECT_ID = prm.EFFECT_ID;
	}
}
