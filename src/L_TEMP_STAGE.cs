/*
 * Holds one stage's values: area, stage and quest IDs, a name, flag integers, two float damage
 * rates, a note level, a resource path and BGM file name, a MAP_DATA string, and first-user and
 * raid-boss IDs. The constructor sets defaults, and copy overwrites all fifteen properties from
 * another instance.
 */
using UnityEngine;

public class L_TEMP_STAGE : DB_TableBase {
		public L_TEMP_STAGE()
		{
				AREA_ID = 0;
				STAGE_ID = 0;
				QUEST_ID = 0;
				NAME = string.Empty;
				EVENT_FLAG = 0;
				TARGET_SET_ID = 0;
				// SMALL_DAMAGE_RATE and BIG_DAMAGE_RATE start at -1, while every other number here
				// starts at 0, so these two are the only properties with a negative default.
				SMALL_DAMAGE_RATE = -1;
				BIG_DAMAGE_RATE = -1;
				NOTE_LV = 0;
				RESOURCES_PATH = string.Empty;
				RESOURCES_BGM_FILE_NAME = string.Empty;
				MAP_DATA = string.Empty;
				DENY_CONTINUE = 0;
				FIRST_USER_ID = 0;
				USER_RAID_BOSS_ID = 0;
		}

		public int AREA_ID { get; set; }
		public int STAGE_ID { get; set; }
		public int QUEST_ID { get; set; }
		public string NAME { get; set; }
		public int EVENT_FLAG { get; set; }
		public int TARGET_SET_ID { get; set; }
		public float SMALL_DAMAGE_RATE { get; set; }
		public float BIG_DAMAGE_RATE { get; set; }
		public int NOTE_LV { get; set; }
		public string RESOURCES_PATH { get; set; }
		public string RESOURCES_BGM_FILE_NAME { get; set; }
		public string MAP_DATA { get; set; }
		public int DENY_CONTINUE { get; set; }
		public int FIRST_USER_ID { get; set; }
		public int USER_RAID_BOSS_ID { get; set; }

	/// <summary>
	/// MAP_DATA and the other strings are copied as references, so a long map string is not
	/// duplicated. Because strings are immutable, the two instances cannot affect each other
	/// through it.
	/// </summary>
	public override void copy(object objParam)
	{
		L_TEMP_STAGE data = (L_TEMP_STAGE)objParam;

		AREA_ID = data.AREA_ID;
		STAGE_ID = data.STAGE_ID;
		QUEST_ID = data.QUEST_ID;
		NAME = data.NAME;
		EVENT_FLAG = data.EVENT_FLAG;
		TARGET_SET_ID = data.TARGET_SET_ID;
		SMALL_DAMAGE_RATE = data.SMALL_DAMAGE_RATE;
		BIG_DAMAGE_RATE = data.BIG_DAMAGE_RATE;
		NOTE_LV = data.NOTE_LV;
		RESOURCES_PATH = data.RESOURCES_PATH;
		RESOURCES_BGM_FILE_NAME = data.RESOURCES_BGM_FILE_NAME;
		MAP_DATA = data.MAP_DATA;
		DENY_CONTINUE = data.DENY_CONTINUE;
		FIRST_USER_ID = data.FIRST_USER_ID;
		USER_RAID_BOSS_ID = data.USER_RAID_BOSS_ID;
	}
}
