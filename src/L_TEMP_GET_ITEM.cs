/*
 * Holds one item entry: ID, TYPE, COUNT, ITEM_ID, and an icon asset name and path. The four
 * integers default to -1 and the two strings to empty, and copy overwrites all six from another
 * L_TEMP_GET_ITEM.
 */
using UnityEngine;

public class L_TEMP_GET_ITEM : DB_TableBase {
		public L_TEMP_GET_ITEM()
		{
				ID = -1;
				TYPE = -1;
				COUNT = -1;
				ITEM_ID = -1;
				ICON_ASSET_NAME = string.Empty;
				ICON_ASSET_PATH = string.Empty;
		}
		public int ID { get; set; }
		public int TYPE { get; set; }
		public int COUNT { get; set; }
		public int ITEM_ID { get; set; }
		public string ICON_ASSET_NAME { get; set; }
		public string ICON_ASSET_PATH { get; set; }

	public override void copy(object objParam)
	{
		L_TEMP_GET_ITEM data = (L_TEMP_GET_ITEM)objParam;

		ID = data.ID;
		TYPE = data.TYPE;
		COUNT = data.COUNT;
		ITEM_ID = data.ITEM_ID;
		ICON_ASSET_NAME = data.ICON_ASSET_NAME;
		ICON_ASSET_PATH = data.ICON_ASSET_PATH;
	}
}
