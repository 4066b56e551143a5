/*
 * Converts between avatar material IDs and the names of their list buttons, and loads material
 * rows from MC_LocalData. SetMaterialButtonsName and RetAvatarMaterialRecordByObjName are inverse
 * tables over IDs 1 to 20, so a name added to one must also be added to the other. The second
 * method then loads the row for the ID it resolved. GetMaterialButtonObjList finds the buttons in
 * the scene by tag, and GetYourAvatarMaterials loads one user's material rows.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// アイテム添付時に必要となる素材を操作するスクリプトです
/// </summary>
public class MC_AvatarMaterial : MonoBehaviour {
		private static Dictionary<string, int> no;

		#region Public Method
		/// <summary>
		/// プレイヤーのアバター用素材情報を取得
		/// </summary>
		/// <param name="userID">プレイヤー固有ID</param>
		/// <returns>L_USER_AVATAR_MATERIAL 対応行</returns>
		public List<L_USER_AVATAR_MATERIAL> GetYourAvatarMaterials(int userID)
		{
			List<L_USER_AVATAR_MATERIAL> liResult = new List<L_USER_AVATAR_MATERIAL>();			
			// 指定したユーザーの持っているアイテム情報を取得
			Dictionary<string, object> condition = new Dictionary<string, object>();
			// Filters on USER_ID alone, so all of that user's material rows are returned.
			condition.Add("USER_ID", userID);
			liResult = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_MATERIAL>(condition, MC_LocalData.E_CONDITION.AND);
			return liResult;
    	}

		/// <summary>
		/// 素材リストボタンオブジェクト取得
		/// </summary>
		/// <returns>素材リストボタンオブジェクトリスト</returns>
		public List<GameObject> GetMaterialButtonObjList()
		{
	        // FindGameObjectsWithTag returns only active objects and throws if the tag is not
	        // defined in the project's tag list; its array is copied into a new list.
	        List<GameObject> liAvatarMaterialListButton = new List<GameObject>(GameObject.FindGameObjectsWithTag("AvatarMaterialThumbnails"));
			return liAvatarMaterialListButton;
    	}

		/// <summary>
		/// ユーザーの素材からボタンのオブジェクト名を取得
		/// </summary>
		/// <param name="avatarMaterialList">ユーザーの素材</param>
		/// <returns>ボタンのオブジェクト名</returns>
		public string SetMaterialButtonsName(L_USER_AVATAR_MATERIAL avatarMaterialList)
		{
			string objName = String.Empty;
			// IDs 1 to 20 fall into five groups of four, each group sharing one name suffix; any
			// other ID, including 0, leaves the name empty.
			switch(avatarMaterialList.MATERIAL_ID)
			{
				case 1:
					objName = "MaterialButton40Scissors";
					break;
				case 2:
					objName = "MaterialButton30Scissors";
					break;
				case 3:
					objName = "MaterialButton20Scissors";
					break;
				case 4:
					objName = "MaterialButton10Scissors";
					break;
				case 5:
					objName = "MaterialButton41String";
					break;
				case 6:
					objName = "MaterialButton31String";
					break;
				case 7:
					objName = "MaterialButton21String";
					break;
				case 8:
					objName = "MaterialButton11String";
					break;
				case 9:
					objName = "MaterialButton42MagicGem";
					break;
				case 10:
					objName = "MaterialButton32MagicGem";
					break;
				case 11:
					objName = "MaterialButton22MagicGem";
					break;
				case 12:
					objName = "MaterialButton12MagicGem";
					break;
				case 13:
					objName = "MaterialButton43ShiningGem";
					break;
				case 14:
					objName = "MaterialButton33ShiningGem";
					break;
				case 15:
					objName = "MaterialButton23ShiningGem";
					break;
				case 16:
					objName = "MaterialButton13ShiningGem";
					break;
				case 17:
					objName = "MaterialButton44Soul";
					break;
				case 18:
					objName = "MaterialButton34Soul";
					break;
				case 19:
					objName = "MaterialButton24Soul";
					break;
				case 20:
					objName = "MaterialButton14Soul";
					break;
				default:
					break;
			}
			return objName;
		}

		/// <summary>
		/// 素材リストボタンのオブジェクト名から所有アバター用素材の一致する行を取得
		/// </summary>
		/// <param name="objName">素材ボタンのオブジェクト名</param>
		/// <returns>行データ</returns>
		public L_USER_AVATAR_MATERIAL RetAvatarMaterialRecordByObjName(string objName)
		{
			L_USER_AVATAR_MATERIAL result = new L_USER_AVATAR_MATERIAL();
			int materialId = 0;
			// Inverse of SetMaterialButtonsName, e.g. "MaterialButton21String" resolves to 7; an
			// unknown name leaves materialId at 0.
			switch(objName)
			{
				case "MaterialButton40Scissors":
					materialId = 1;
					break;
				case "MaterialButton30Scissors":
					materialId = 2;
					break;
				case "MaterialButton20Scissors":
					materialId = 3;
					break;
				case "MaterialButton10Scissors":
					materialId = 4;
					break;
				case "MaterialButton41String":
					materialId = 5;
					break;
				case "MaterialButton31String":
					materialId = 6;
					break;
				case "MaterialButton21String":
					materialId = 7;
					break;
				case "MaterialButton11String":
					materialId = 8;
					break;
				case "MaterialButton42MagicGem":
					materialId = 9;
					break;
				case "MaterialButton32MagicGem":
					materialId = 10;
					break;
				case "MaterialButton22MagicGem":
					materialId = 11;
					break;
				case "MaterialButton12MagicGem":
					materialId = 12;
					break;
				case "MaterialButton43ShiningGem":
					materialId = 13;
					break;
				case "MaterialButton33ShiningGem":
					materialId = 14;
					break;
				case "MaterialButton23ShiningGem":
					materialId = 15;
					break;
				case "MaterialButton13ShiningGem":
					materialId = 16;
					break;
				case "MaterialButton44Soul":
					materialId = 17;
					break;
				case "MaterialButton34Soul":
					materialId = 18;
					break;
				case "MaterialButton24Soul":
					materialId = 19;
					break;
				case "MaterialButton14Soul":
					materialId = 20;
					break;
				default:
					break;
			}

			List<L_USER_AVATAR_MATERIAL> list = new List<L_USER_AVATAR_MATERIAL>();
			Dictionary<string, object> condition = new Dictionary<string, object>();
			// The query has no USER_ID condition, and list[0] requires at least one matching row;
			// with several, the first returned is used.
			condition.Add("MATERIAL_ID", materialId);
			list = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_MATERIAL>(condition, MC_LocalData.E_CONDITION.AND);

			result = list[0];
			return result;
		}

		#endregion
}
