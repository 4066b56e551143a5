/// <summary>
/// Holds one skill detail row of twelve int columns, each defaulting to -1, and copy overwrites all
/// twelve from another M_SKILL_DETAIL.
/// </summary>
public class M_SKILL_DETAIL : DB_TableBase
{
	public M_SKILL_DETAIL() {
		SKILL_DETAIL_ID = -1;
		SKILL_TYPE = -1;
		TARGET_SET_ID = -1;
		TARGET_AMOUNT_TYPE = -1;
		TARGET_PARAMATER = -1;
		// The IS_ columns are ints, not bools; at the -1 default a test such as IS_CONTINUOUS != 0
		// is true while IS_CONTINUOUS == 1 is false, so the two styles of check disagree on an
		// unfilled row.
		IS_CONTINUOUS = -1;
		BASE_PARAMATER = -1;
		IS_IGNORE_DEFENCE = -1;
		IS_FIXED_VALUE = -1;
		IS_PERCENTAGE = -1;
		SKILL_ORDER = -1;
		SKILL_GROWTH_ID = -1;
	}
	public int SKILL_DETAIL_ID {get;set;}
	public int SKILL_TYPE {get;set;}
	public int TARGET_SET_ID {get;set;}
	public int TARGET_AMOUNT_TYPE {get;set;}
	public int TARGET_PARAMATER {get;set;}
	public int IS_CONTINUOUS {get;set;}
	public int BASE_PARAMATER {get;set;}
	public int IS_IGNORE_DEFENCE {get;set;}
	public int IS_FIXED_VALUE {get;set;}
	public int IS_PERCENTAGE {get;set;}
	public int SKILL_ORDER {get;set;}
	public int SKILL_GROWTH_ID {get;set;}

	public override void copy(object objParam){
		M_SKILL_DETAIL prm = (M_SKILL_DETAIL)objParam;

		SKILL_DETAIL_ID = prm.SKILL_DETAIL_ID;
		SKILL_TYPE = prm.SKILL_TYPE;
		TARGET_SET_ID = prm.TARGET_SET_ID;
		TARGET_AMOUNT_TYPE = prm.TARGET_AMOUNT_TYPE;
		TARGET_PARAMATER = prm.TARGET_PARAMATER;
		IS_CONTINUOUS = prm.IS_CONTINUOUS;
		BASE_PARAMATER = prm.BASE_PARAMATER;
		IS_IGNORE_DEFENCE = prm.IS_IGNORE_DEFENCE;
		IS_FIXED_VALUE = prm.IS_FIXED_VALUE;
		IS_PERCENTAGE = prm.IS_PERCENTAGE;
		SKILL_ORDER = prm.SKILL_ORDER;
		SKILL_GROWTH_ID = prm.SKILL_GROWTH_ID;
	}
}
