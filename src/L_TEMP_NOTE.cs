/*
 * Holds a float ID and an IS_GET integer; copy overwrites both from another L_TEMP_NOTE.
 */
using UnityEngine;

public class L_TEMP_NOTE : DB_TableBase {
		public L_TEMP_NOTE()
		{
				ID = 0;
				IS_GET = -1;
		}
		public float ID { get; set; }
		public int IS_GET { get; set; }

	public override void copy(object objParam)
	{
		L_TEMP_NOTE data = (L_TEMP_NOTE)objParam;

		ID = data.ID;
		IS_GET = data.IS_GET;
	}
}
