/*
 * Holds eleven integers: area, stage, quest, deck, friend, first-user and raid-boss IDs, an event
 * flag, stamina use, and card and costume counts. Every one defaults to 0 rather than -1, so a
 * value left at its default cannot be told apart from a stored 0.
 */
using UnityEngine;

public class L_TEMP_PREPARE : DB_TableBase {
		public L_TEMP_PREPARE()
		{
				AREA_ID = 0;
				STAGE_ID = 0;
				QUEST_ID = 0;
				DECK_ID = 0;
				FRIEND_ID = 0;
				FIRST_USER_ID = 0;
				USER_RAID_BOSS_ID = 0;
				IS_EVENT = 0;
				USE_STAMINA = 0;
				USER_CARD_CNT = 0;
				USER_COSTUME_CNT = 0;
		}
		public int AREA_ID { get; set; }
		public int STAGE_ID { get; set; }
		public int QUEST_ID { get; set; }
		public int DECK_ID { get; set; }
		public int FRIEND_ID { get; set; }
		public int FIRST_USER_ID { get; set; }
		public int USER_RAID_BOSS_ID { get; set; }
		public int IS_EVENT { get; set; }
		public int USE_STAMINA { get; set; }
		public int USER_CARD_CNT { get; set; }
		public int USER_COSTUME_CNT { get; set; }

	/// <summary>
	/// Overwrites all eleven integers from another L_TEMP_PREPARE; because every property is an
	/// int, the receiver holds no reference into objParam afterwards.
	/// </summary>
	public override void copy(object objParam)
	{
		L_TEMP_PREPARE data = (L_TEMP_PREPARE)objParam;

		AREA_ID = data.AREA_ID;
		STAGE_ID = data.STAGE_ID;
		QUEST_ID = data.QUEST_ID;
		DECK_ID = data.DECK_ID;
		FRIEND_ID = data.FRIEND_ID;
		FIRST_USER_ID = data.FIRST_USER_ID;
		USER_RAID_BOSS_ID = data.USER_RAID_BOSS_ID;
		IS_EVENT = data.IS_EVENT;
		USE_STAMINA = data.USE_STAMINA;
		USER_CARD_CNT = data.USER_CARD_CNT;
		USER_COSTUME_CNT = data.USER_COSTUME_CNT;
	}
}
