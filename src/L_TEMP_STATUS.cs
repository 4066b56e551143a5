/*
 * Holds nine integers: an ID, current and total HP, playing and clear flags, an X/Y point, a
 * continue count and a quest start flag. All nine start at 0.
 */
using UnityEngine;

public class L_TEMP_STATUS : DB_TableBase {
		public L_TEMP_STATUS()
		{
				ID = 0;
				HP = 0;
				HP_TOTAL = 0;
				IS_PLAYING = 0;
				IS_CLEAR = 0;
				POINT_X = 0;
				POINT_Y = 0;
				CONTINUE_COUNT = 0;
				QUEST_START_FLAG = 0;
		}
		public int ID { get; set; }
		public int HP { get; set; }
		public int HP_TOTAL { get; set; }
		public int IS_PLAYING { get; set; }
		public int IS_CLEAR { get; set; }
		public int POINT_X { get; set; }
		public int POINT_Y { get; set; }
		public int CONTINUE_COUNT { get; set; }
		public int QUEST_START_FLAG { get; set; }

	/// <summary>
	/// Overwrites all nine integers from another L_TEMP_STATUS; because each is an int, the
	/// receiver keeps no link to objParam afterwards.
	/// </summary>
	public override void copy(object objParam)
	{
		L_TEMP_STATUS data = (L_TEMP_STATUS)objParam;

		ID = data.ID;
		HP = data.HP;
		HP_TOTAL = data.HP_TOTAL;
		IS_PLAYING = data.IS_PLAYING;
		IS_CLEAR = data.IS_CLEAR;
		POINT_X = data.POINT_X;
		POINT_Y = data.POINT_Y;
		CONTINUE_COUNT = data.CONTINUE_COUNT;
		QUEST_START_FLAG = data.QUEST_START_FLAG;
	}
}
