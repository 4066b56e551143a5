/*
 * Holds four integers (target type, skill category, effect type and target amount) and a float
 * UPPER_VALUE. The integers start at -1 and UPPER_VALUE at 0, and copy overwrites all five from
 * another L_TEMP_SKILL_UPPER.
 */
using UnityEngine;

public class L_TEMP_SKILL_UPPER : DB_TableBase {
		public L_TEMP_SKILL_UPPER()
		{
				TARGET_TYPE  = -1;
				SKILL_CATEGORY = -1;
				EFFECT_TYPE = -1;
				TARGET_AMOUNT = -1;
				UPPER_VALUE = 0;
		}
		public int TARGET_TYPE { get; set; }
		public int SKILL_CATEGORY { get; set; }
		public int EFFECT_TYPE { get; set; }
		public int TARGET_AMOUNT { get; set; }
		public float UPPER_VALUE { get; set; }

	public override void copy(object objParam)
	{
		L_TEMP_SKILL_UPPER data = (L_TEMP_SKILL_UPPER)objParam;

		TARGET_TYPE = data.TARGET_TYPE;
		SKILL_CATEGORY = data.SKILL_CATEGORY;
		EFFECT_TYPE = data.EFFECT_TYPE;
		TARGET_AMOUNT = data.TARGET_AMOUNT;
		UPPER_VALUE = data.UPPER_VALUE;
	}
}
