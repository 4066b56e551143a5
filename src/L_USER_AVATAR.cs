/*
 * Holds one avatar row: ID, user and avatar IDs, four part IDs, active, cost and enable values,
 * insert and update date strings, character and gender values, an asset name and path, a series ID
 * and an IS_NEW value. The constructor sets defaults, and copy overwrites all eighteen properties
 * from another instance.
 */
using UnityEngine;

public class L_USER_AVATAR : DB_TableBase {
	/// <summary>
	/// Every integer starts at -1, including GENDER and IS_NEW. The two date strings and two asset
	/// strings start empty, so no string property is null on a new instance.
	/// </summary>
	public L_USER_AVATAR()
	{
			ID = -1;
			USER_ID = -1;
			AVATAR_ID = -1;
			HAIR_ID = -1;
			CLOTHE_ID = -1;
			LEFT_ID = -1;
			RIGHT_ID = -1;
			IS_ACTIVE = -1;
			AVATAR_COSTS = -1;
			ENABLE = -1;
			// The dates are held as plain strings; nothing in this class parses them or checks
			// their format.
			INS_DATE = string.Empty;
			UPD_DATE = string.Empty;

			CHARACTER_ID = -1;
			GENDER = -1;
			ASSET_NAME = string.Empty;
			ASSET_PATH = string.Empty;
			SERIES_ID = -1;

			IS_NEW = -1;
	}
	public int ID { get; set; }
	public int USER_ID { get; set; }
	public int AVATAR_ID { get; set; }
	public int HAIR_ID { get; set; }
	public int CLOTHE_ID { get; set; }
	public int LEFT_ID { get; set; }
	public int RIGHT_ID { get; set; }
	public int IS_ACTIVE { get; set; }
	public int AVATAR_COSTS { get; set; }
	public int ENABLE { get; set; }
	public string INS_DATE { get; set; }
	public string UPD_DATE { get; set; }

	public int CHARACTER_ID { get; set; }
	public int GENDER { get; set; }
	public string ASSET_NAME { get; set; }
	public string ASSET_PATH { get; set; }
	public int SERIES_ID { get; set; }

	public int IS_NEW { get; set; }

	/// <summary>
	/// Overwrites all eighteen properties from another L_USER_AVATAR. A differently typed objParam
	/// throws InvalidCastException, and a null one throws NullReferenceException at data.ID before
	/// anything changes.
	/// </summary>
	public override void copy(object objParam)
	{	
		L_USER_AVATAR data = (L_USER_AVATAR)objParam;

		ID = data.ID;
		USER_ID = data.USER_ID;
		AVATAR_ID = data.AVATAR_ID;
		HAIR_ID = data.HAIR_ID;
		CLOTHE_ID = data.CLOTHE_ID;
		LEFT_ID = data.LEFT_ID;
		RIGHT_ID = data.RIGHT_ID;
		IS_ACTIVE = data.IS_ACTIVE;
		AVATAR_COSTS = data.AVATAR_COSTS;
		ENABLE = data.ENABLE;
		INS_DATE = data.INS_DATE;
		UPD_DATE = data.UPD_DATE;

		CHARACTER_ID = data.CHARACTER_ID;
		GENDER = data.GENDER;
		ASSET_NAME = data.ASSET_NAME;
		ASSET_PATH = data.ASSET_PATH;
		SERIES_ID = data.SERIES_ID;

		IS_NEW = data.IS_NEW;
	}
}
