/*
 * Holds an ITEM_TYPE integer and two asset name and path pairs, one for an icon and one for the
 * item. ITEM_TYPE starts at -1 and the four strings start empty.
 */
using UnityEngine;

public class L_TEMP_RESULT_ITEM : DB_TableBase {
		public L_TEMP_RESULT_ITEM()
		{
				ITEM_TYPE = -1;
				ICON_ASSET_NAME = string.Empty;
				ICON_ASSET_PATH = string.Empty;
				ITEM_ASSET_NAME = string.Empty;
				ITEM_ASSET_PATH = string.Empty;
		}
		public int ITEM_TYPE { get; set; }
		public string ICON_ASSET_NAME { get; set; }
		public string ICON_ASSET_PATH { get; set; }
		public string ITEM_ASSET_NAME { get; set; }
		public string ITEM_ASSET_PATH { get; set; }

	/// <summary>
	/// Overwrites all five properties. The strings are shared by reference, but .NET strings are
	/// immutable, so neither instance can change the other through them.
	/// </summary>
	public override void copy(object objParam)
	{
		L_TEMP_RESULT_ITEM data = (L_TEMP_RESULT_ITEM)objParam;

		ITEM_TYPE = data.ITEM_TYPE;
		ICON_ASSET_NAME = data.ICON_ASSET_NAME;
		ICON_ASSET_PATH = data.ICON_ASSET_PATH;
		ITEM_ASSET_NAME = data.ITEM_ASSET_NAME;
		ITEM_ASSET_PATH = data.ITEM_ASSET_PATH;
	}
}
