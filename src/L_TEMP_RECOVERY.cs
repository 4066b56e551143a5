/*
 * Holds four integer recovery values and an asset name and path. The integers start at -1 and the
 * strings start empty.
 */
using UnityEngine;

public class L_TEMP_RECOVERY : DB_TableBase {
		public L_TEMP_RECOVERY()
		{
				RECOVERY_ID = -1;
		RECOVERY_VALUE  = -1;
		RECOVERY_VALUE_TYPE = -1;
		RECOVERY_TYPE = -1;
		ASSET_NAME = string.Empty;
		ASSET_PATH = string.Empty;
		}
		public int RECOVERY_ID { get; set; }
		public int RECOVERY_VALUE { get; set; }
		public int RECOVERY_VALUE_TYPE { get; set; }
		public int RECOVERY_TYPE { get; set; }
		public string ASSET_NAME { get; set; }
		public string ASSET_PATH { get; set; }

	/// <summary>
	/// Overwrites all six properties from another L_TEMP_RECOVERY. A null or differently typed
	/// objParam throws before any property changes, because the first assignment already reads from
	/// data.
	/// </summary>
	public override void copy(object objParam)
	{
		L_TEMP_RECOVERY data = (L_TEMP_RECOVERY)objParam;

		RECOVERY_ID = data.RECOVERY_ID;
		RECOVERY_VALUE = data.RECOVERY_VALUE;
		RECOVERY_VALUE_TYPE = data.RECOVERY_VALUE_TYPE;
		RECOVERY_TYPE = data.RECOVERY_TYPE;
		ASSET_NAME = data.ASSET_NAME;
		ASSET_PATH = data.ASSET_PATH;
	}
}
