/*
 * Holds one record of friend-related values as plain auto-properties: an ID and name, level and
 * stats, a leader card and skill, five slot IDs (avatar, hair, clothe, left, right), each with an
 * asset name and path, three flag integers and four SP_TYPE values. The constructor gives all 34
 * properties a default, and copy overwrites all 34 from another instance. Both must therefore list
 * the same members.
 */
using UnityEngine;

public class L_TEMP_FRIEND : DB_TableBase {
		/// <summary>
		/// Most integers start at -1, and every string starts at string.Empty, so no string
		/// property is null on a new instance. SKILL_ID, SKILL_LV and IS_FRIEND are the exceptions
		/// and start at 0, so testing for -1 cannot show whether those three were filled.
		/// </summary>
		public L_TEMP_FRIEND()
		{
				ID = -1;
				FRIEND_ID = -1;
				FRIEND_NAME = string.Empty;
				LV = -1;
				HP = -1;
				ATT = -1;
				DEF = -1;
				LEADER_CARD_ID = -1;
				CARD_LV = -1;
				CHARACTER_ID = string.Empty;
				SKILL_ID = 0;
				SKILL_LV = 0;
			AVATAR_ID = -1;
				HAIR_ID = -1;
				CLOTHE_ID = -1;
				LEFT_ID = -1;
				RIGHT_ID = -1;

				AVATAR_ASSET_NAME = string.Empty;
				AVATAR_ASSET_PATH = string.Empty;
				HAIR_ASSET_NAME = string.Empty;
				HAIR_ASSET_PATH = string.Empty;
				CLOTHE_ASSET_NAME = string.Empty;
				CLOTHE_ASSET_PATH = string.Empty;
				LEFT_ASSET_NAME = string.Empty;
				LEFT_ASSET_PATH = string.Empty;
				RIGHT_ASSET_NAME = string.Empty;
				RIGHT_ASSET_PATH = string.Empty;

				IS_FRIEND = 0;
				IS_EXEC = -1;
				IS_MEET = -1;

				HAIR_SP_TYPE = -1;
				CLOTHE_SP_TYPE = -1;
				LEFT_SP_TYPE = -1;
				RIGHT_SP_TYPE = -1;
		}
		public int ID { get; set; }
		public int FRIEND_ID { get; set; }
		public string FRIEND_NAME { get; set; }
		public int LV { get; set; }
		public int HP { get; set; }
		public int ATT { get; set; }
		public int DEF { get; set; }
		public int LEADER_CARD_ID { get; set; }
		public int CARD_LV { get; set; }
		public string CHARACTER_ID { get; set; }
		/// <summary>
		/// SKILL_ID and SKILL_LV are float, so not every whole number above 16,777,216 can be
		/// stored exactly; for example, 16,777,217 reads back as 16,777,216.
		/// </summary>
		public float SKILL_ID { get; set; }
		public float SKILL_LV { get; set; }
	public int AVATAR_ID { get; set; }
		public int HAIR_ID { get; set; }
		public int CLOTHE_ID { get; set; }
		public int LEFT_ID { get; set; }
		public int RIGHT_ID { get; set; }

		public string AVATAR_ASSET_NAME { get; set; }
		public string AVATAR_ASSET_PATH { get; set; }
		public string HAIR_ASSET_NAME { get; set; }
		public string HAIR_ASSET_PATH { get; set; }
		public string CLOTHE_ASSET_NAME { get; set; }
		public string CLOTHE_ASSET_PATH { get; set; }
		public string LEFT_ASSET_NAME { get; set; }
		public string LEFT_ASSET_PATH { get; set; }
		public string RIGHT_ASSET_NAME { get; set; }
		public string RIGHT_ASSET_PATH { get; set; }

		public int IS_FRIEND { get; set; }
		public int IS_EXEC { get; set; }
		public int IS_MEET { get; set; }

	public int HAIR_SP_TYPE { get; set; }
	public int CLOTHE_SP_TYPE { get; set; }
	public int LEFT_SP_TYPE { get; set; }
	public int RIGHT_SP_TYPE { get; set; }

	/// <summary>
	/// Copies property by property, and each assignment reads only from data, so their order
	/// carries no meaning. A property added to the class but not here keeps the receiver's old
	/// value after copy.
	/// </summary>
	public override void copy(object objParam)
	{
		// The cast throws InvalidCastException if objParam is another type. A null objParam passes
		// the cast and then throws NullReferenceException at data.ID, before any property changes.
		L_TEMP_FRIEND data = (L_TEMP_FRIEND)objParam;

		ID = data.ID;
		FRIEND_ID = data.FRIEND_ID;
		FRIEND_NAME = data.FRIEND_NAME;
		LV = data.LV;
		HP = data.HP;
		ATT = data.ATT;
		DEF = data.DEF;
		LEADER_CARD_ID = data.LEADER_CARD_ID;
		CARD_LV = data.CARD_LV;
		CHARACTER_ID = data.CHARACTER_ID;
		SKILL_ID = data.SKILL_ID;
		SKILL_LV = data.SKILL_LV;

		AVATAR_ID = data.AVATAR_ID;
		HAIR_ID = data.HAIR_ID;
		CLOTHE_ID = data.CLOTHE_ID;
		LEFT_ID = data.LEFT_ID;
		RIGHT_ID = data.RIGHT_ID;

		AVATAR_ASSET_NAME = data.AVATAR_ASSET_NAME;
		AVATAR_ASSET_PATH = data.AVATAR_ASSET_PATH;
		HAIR_ASSET_NAME = data.HAIR_ASSET_NAME;
		HAIR_ASSET_PATH = data.HAIR_ASSET_PATH;
		CLOTHE_ASSET_NAME = data.CLOTHE_ASSET_NAME;
		CLOTHE_ASSET_PATH = data.CLOTHE_ASSET_PATH;
		LEFT_ASSET_NAME = data.LEFT_ASSET_NAME;
		LEFT_ASSET_PATH = data.LEFT_ASSET_PATH;
		RIGHT_ASSET_NAME = data.RIGHT_ASSET_NAME;
		RIGHT_ASSET_PATH = data.RIGHT_ASSET_PATH;

		IS_FRIEND = data.IS_FRIEND;
		IS_EXEC = data.IS_EXEC;
		IS_MEET = data.IS_MEET;

		HAIR_SP_TYPE = data.HAIR_SP_TYPE;
		CLOTHE_SP_TYPE = data.CLOTHE_SP_TYPE;
		LEFT_SP_TYPE = data.LEFT_SP_TYPE;
		RIGHT_SP_TYPE = data.RIGHT_SP_TYPE;
	}
}
