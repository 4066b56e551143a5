/*
 * Holds one skill's values: IDs and level, a name and explanation, targeting and behavior
 * integers, a float value range and upper value, and DURATION, FREQUENCY and NORMALIZE_PROBABILITY
 * kept as strings. The constructor gives each of the 23 properties a default, and copy overwrites
 * all 23 from another instance. A new property has to be added to both.
 */
using UnityEngine;

public class L_TEMP_SKILL : DB_TableBase {
		/// <summary>
		/// Defaults differ by property: SKILL_ID and SKILL_LV start at 0, UPPER_VALUE at 1, every
		/// other number at -1, and every string at string.Empty.
		/// </summary>
		public L_TEMP_SKILL()
		{
				SKILL_ID = 0;
				SKILL_DETAIL_ID  = -1;
				SKILL_GROWTH_ID = string.Empty;
				SKILL_LV = 0;
				SKILL_NAME = string.Empty;
				SKILL_EXPLAIN = string.Empty;
				EFFECT_ID = string.Empty;
				SKILL_TYPE = -1;
				TARGET_SET_ID = -1;
				TARGET_AMOUNT_TYPE = -1;
				TARGET_PARAMATER = -1;
				IS_CONTINUOUS = -1;
				BASE_PARAMATER = -1;
				IS_IGNORE_DEFENCE = -1;
				IS_FIXED_VALUE = -1;
				IS_PERCENTAGE = -1;
				SKILL_ORDER = -1;
				// VALUE_RANGE_MIN and VALUE_RANGE_MAX both start at -1, so until they are filled a
				// new instance holds the single-point range -1 to -1.
				VALUE_RANGE_MIN = -1;
				VALUE_RANGE_MAX = -1;
				DURATION = string.Empty;
				FREQUENCY = string.Empty;
				NORMALIZE_PROBABILITY = string.Empty;
				// UPPER_VALUE starts at 1 here, while the UPPER_VALUE of L_TEMP_SKILL_UPPER starts
				// at 0.
				UPPER_VALUE = 1;
		}
		/// <summary>
		/// SKILL_ID and SKILL_LV are float, so whole numbers above 16,777,216 may round; for
		/// example, 16,777,217 is stored as 16,777,216.
		/// </summary>
		public float SKILL_ID { get; set; }
		public int SKILL_DETAIL_ID { get; set; }
		public string SKILL_GROWTH_ID { get; set; }
		public float SKILL_LV { get; set; }
		public string SKILL_NAME { get; set; }
		public string SKILL_EXPLAIN { get; set; }
		public string EFFECT_ID { get; set; }
		public int SKILL_TYPE { get; set; }
		public int TARGET_SET_ID { get; set; }
		public int TARGET_AMOUNT_TYPE { get; set; }
		public int TARGET_PARAMATER { get; set; }
		public int IS_CONTINUOUS { get; set; }
		public int BASE_PARAMATER { get; set; }
		public int IS_IGNORE_DEFENCE { get; set; }
		public int IS_FIXED_VALUE { get; set; }
		public int IS_PERCENTAGE { get; set; }
		public int SKILL_ORDER { get; set; }
		public float VALUE_RANGE_MIN { get; set; }
		public float VALUE_RANGE_MAX { get; set; }
		public string DURATION { get; set; }
		public string FREQUENCY { get; set; }
		public string NORMALIZE_PROBABILITY { get; set; }
		public float UPPER_VALUE { get; set; }

	/// <summary>
	/// Overwrites all 23 properties in declaration order. Each assignment reads only from data, so
	/// the order carries no meaning.
	/// </summary>
	public override void copy(object objParam)
	{
		L_TEMP_SKILL data = (L_TEMP_SKILL)objParam;

		SKILL_ID = data.SKILL_ID;
		SKILL_DETAIL_ID = data.SKILL_DETAIL_ID;
		SKILL_GROWTH_ID = data.SKILL_GROWTH_ID;
		SKILL_LV = data.SKILL_LV;
		SKILL_NAME = data.SKILL_NAME;
		SKILL_EXPLAIN = data.SKILL_EXPLAIN;
		EFFECT_ID = data.EFFECT_ID;
		SKILL_TYPE = data.SKILL_TYPE;
		TARGET_SET_ID = data.TARGET_SET_ID;
		TARGET_AMOUNT_TYPE = data.TARGET_AMOUNT_TYPE;
		TARGET_PARAMATER = data.TARGET_PARAMATER;
		IS_CONTINUOUS = data.IS_CONTINUOUS;
		BASE_PARAMATER = data.BASE_PARAMATER;
		IS_IGNORE_DEFENCE = data.IS_IGNORE_DEFENCE;
		IS_FIXED_VALUE = data.IS_FIXED_VALUE;
		IS_PERCENTAGE = data.IS_PERCENTAGE;
		SKILL_ORDER = data.SKILL_ORDER;
		VALUE_RANGE_MIN = data.VALUE_RANGE_MIN;
		VALUE_RANGE_MAX = data.VALUE_RANGE_MAX;
		DURATION = data.DURATION;
		FREQUENCY = data.FREQUENCY;
		NORMALIZE_PROBABILITY = data.NORMALIZE_PROBABILITY;
		UPPER_VALUE = data.UPPER_VALUE;
	}
}
