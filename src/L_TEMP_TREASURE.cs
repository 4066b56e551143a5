/*
 * Holds ID, TYPE, ITEM_ID and COUNT as strings, unlike L_TEMP_GET_ITEM, which keeps them as ints,
 * plus an IS_GET integer that starts at -1. copy overwrites all five.
 */
using UnityEngine;

public class L_TEMP_TREASURE : DB_TableBase
{
		public L_TEMP_TREASURE()
		{
				ID = string.Empty;
				TYPE = string.Empty;
				ITEM_ID = string.Empty;
				COUNT = string.Empty;
				IS_GET = -1;
		}
		public string ID { get; set; }
		public string TYPE { get; set; }
		public string ITEM_ID { get; set; }
		public string COUNT { get; set; }
		public int IS_GET { get; set; }

	public override void copy(object objParam)
	{
		L_TEMP_TREASURE data = (L_TEMP_TREASURE)objParam;

		ID = data.ID;
		TYPE = data.TYPE;
		ITEM_ID = data.ITEM_ID;
		COUNT = data.COUNT;
		IS_GET = data.IS_GET;
	}
}
