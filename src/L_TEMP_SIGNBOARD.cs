/*
 * Holds one entry with an ID, a title, a message, an asset name and path, and a DIALOG_TYPE
 * integer. Both integers start at -1 and the four strings start empty, and copy overwrites all six
 * from another L_TEMP_SIGNBOARD.
 */
using UnityEngine;

public class L_TEMP_SIGNBOARD : DB_TableBase {
		public L_TEMP_SIGNBOARD()
		{
				ID = -1;
				TITLE = string.Empty;
				MESSAGE = string.Empty;
				ASSET_NAME = string.Empty;
				ASSET_PATH = string.Empty;
				DIALOG_TYPE = -1;
		}
		public int ID { get; set; }
		public string TITLE { get; set; }
		public string MESSAGE { get; set; }
		public string ASSET_NAME { get; set; }
		public string ASSET_PATH { get; set; }
		public int DIALOG_TYPE { get; set; }

	public override void copy(object objParam)
	{
		L_TEMP_SIGNBOARD data = (L_TEMP_SIGNBOARD)objParam;

		ID = data.ID;
		TITLE = data.TITLE;
		MESSAGE = data.MESSAGE;
		ASSET_NAME = data.ASSET_NAME;
		ASSET_PATH = data.ASSET_PATH;
		DIALOG_TYPE = data.DIALOG_TYPE;
	}
}
