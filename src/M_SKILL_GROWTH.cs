/// <summary>
/// Holds one skill growth row in which the two VALUE_RANGE columns are floats starting at 0 and the
/// other five ints start at -1; copy overwrites all seven.
/// </summary>
public class M_SKILL_GROWTH : DB_TableBase
{
	public M_SKILL_GROWTH() {
		SKILL_GROWTH_ID = -1;
		SKILL_LV = -1;
		// With both bounds at 0, an unfilled range covers only the value 0.
		VALUE_RANGE_MIN = 0.0F;
		VALUE_RANGE_MAX = 0.0F;
		DURATION = -1;
		FREQUENCY = -1;
		NORMALIZE_PROBABILITY = -1;
	}
	public int SKILL_GROWTH_ID {get;set;}
	public int SKILL_LV {get;set;}
	public float VALUE_RANGE_MIN {get;set;}
	public float VALUE_RANGE_MAX {get;set;}
	public int DURATION {get;set;}
	public int FREQUENCY {get;set;}
	public int NORMALIZE_PROBABILITY {get;set;}

	public override void copy(object objParam){
		M_SKILL_GROWTH prm = (M_SKILL_GROWTH)objParam;
		SKILL_GROWTH_ID = prm.SKILL_GROWTH_ID;
		SKILL_LV = prm.SKILL_LV;
		VALUE_RANGE_MIN = prm.VALUE_RANGE_MIN;
		VALUE_RANGE_MAX = prm.VALUE_RANGE_MAX;
		DURATION = prm.DURATION;
		FREQUENCY = prm.FREQUENCY;
		NORMALIZE_PROBABILITY = prm.NORMALIZE_PROBABILITY;
	}
}
