/*
 * Queues tip windows under the Tips node of the common canvas and shows them one at a time. The
 * add methods instantiate a prefab and append it to listTips; they either start the first entry's
 * in-animation or, with CHANGE, start the current entry's out-animation. update is meant to run
 * each frame after init and watches only the head entry's MC_DrawStyle. Once that entry's
 * out-animation finishes, update runs its close callback, destroys it, moves the arrow to the next
 * entry and starts that entry. Clicking the filter closes the head tip, and the root is hidden
 * whenever the queue empties.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class MC_TipsMng : Singleton<MC_TipsMng>
{
	private GameObject goTipsRoot;
	private GameObject goFilter;
	private GameObject goMessArrow;
	private List<Tips> listTips;
	/// <summary>
	/// If this path is missing, init returns early and listTips stays null, so update and isDraw
	/// treat the queue as empty.
	/// </summary>
	private string	PARENT_PATH					= "Common_Canvas/Tips";
	private string	KEY_MESSAGE_ARROW			= "MessageArrow";

	public	delegate	void	OnCloseTips				(GameObject go = null);

	public	enum	E_ADD_TYPE
	{
		CHANGE,
		/// <summary>
		/// Appends behind the current tip without interrupting it; the new tip starts only after
		/// the head's out-animation finishes in update.
		/// </summary>
		NEXT
	}


	private class Tips
	{
		public	GameObject	goTips;
		public	OnCloseTips	onClose;
		/// <summary>
		/// When set, closeTips hides this tip instead of animating it out, and the next tip is
		/// drawn at once instead of animating in when this one is removed.
		/// </summary>
		public	bool		bHideMoment;
	}



	///////////////////////////////////////////////////
	//  最前面矢印
	//
	private void _drawArrow( GameObject goTips )
	{
		if(!goMessArrow){
			return;
		}
		if(goTips != null){
			// The arrow becomes a child of the given tip, so it shows and moves with that window.
			goMessArrow.transform.SetParent(goTips.transform);
			goMessArrow.transform.localPosition = new Vector3(0.0f, -120.0f, 0.0f);
			goMessArrow.transform.localScale = Vector3.one;
			goMessArrow.SetActive(true);
		}
		else{
			// The arrow is parked under the root and deactivated, which keeps it out of any tip
			// that is about to be destroyed.
			goMessArrow.transform.SetParent(goTipsRoot.transform);
			goMessArrow.transform.localPosition = new Vector3(0.0f, -120.0f, 0.0f);
			goMessArrow.transform.localScale = Vector3.one;
			goMessArrow.SetActive(false);
		}
	}


//--------------------------------------------
//    基本
//
	public	void	init()
	{
		if(!GameObject.Find(PARENT_PATH)){
			return;
		}


		listTips = new List<Tips>();
		goTipsRoot	= GameObject.Find(PARENT_PATH);
		goFilter	= GameObject.Find(PARENT_PATH + "/TipsFilter");
		goMessArrow	= null;



		// クリックセット登録
		Button.ButtonClickedEvent buttonEvent = new Button.ButtonClickedEvent();
		buttonEvent.AddListener(cbWindowClick);
		// Assigning a new event replaces the button's whole onClick, dropping any listeners set on
		// it before.
		goFilter.GetComponent<Button>().onClick = buttonEvent;


		goMessArrow	= (GameObject)GameObject.Instantiate(SingletonMono<ResourceMng>.getInstance.load(KEY_MESSAGE_ARROW, "Graphics/Common/Prefab/Tutorial_Message_Arrow"));
		_drawArrow( null );



		// The root stays hidden until the first tip is added.
		goTipsRoot.SetActive(false);
	}
	

	public	void remove()
	{
	}


	public	void	update()
	{
		//  ここでDestroy処理
		if(listTips == null || listTips.Count == 0){
			return;
		}

		// Only the head entry is checked; later entries wait, whatever their own state.
		Tips tips = listTips[0];
		if( tips.goTips.GetComponent<MC_DrawStyle>().getState() == MC_DrawStyle.E_ACT_STATE.FINISHED ){

			// OUT処理
			if( tips.goTips.GetComponent<MC_DrawStyle>().getActType() == MC_DrawStyle.E_ACT_TYPE.OUT ){

				if(tips.onClose != null){tips.onClose();}
				// The arrow must leave the tip before Destroy, or it would be destroyed with it as
				// a child.
				_drawArrow(null);
				GameObject.Destroy(tips.goTips);
				// Example: with list [A, B], when A finishes OUT, B gets the arrow and the sound
				// and starts, A is removed, and the list becomes [B].
				if(1 < listTips.Count){
					GameObject go = listTips[1].goTips;
					_drawArrow(go);
					Singleton<MC_Sound>.getInstance.loadPlaySE("SE-C01-0929_4416");
					// The closing tip's flag, not the next tip's, decides whether the next tip
					// appears instantly.
					if(tips.bHideMoment){
						go.GetComponent<MC_DrawStyle>().draw();
					}
					else{
						go.GetComponent<MC_DrawStyle>().startActIn();
					}
				}

				listTips.Remove( tips );
				if(listTips.Count == 0){
					goTipsRoot.SetActive(false);
				}
			}
		}
	}



	//////////////////////////////////////////////////
	//  Prefabからとりだし
	//
	public	void	addLoadPrefab(string sName, string sPath, E_ADD_TYPE eAdd)
	{
		Tips tips	= new Tips();
		tips.goTips	= GameObject.Instantiate(Resources.Load(sPath + sName)) as GameObject;
		tips.goTips.GetComponent<RectTransform>().SetParent(goTipsRoot.transform);
		tips.goTips.transform.localPosition = Vector3.zero;
		tips.goTips.transform.localScale = Vector3.one;
		// Stretches the tip to the full Common_Canvas rect.
		tips.goTips.GetComponent<RectTransform>().sizeDelta = new Vector2(GameObject.Find("Common_Canvas").GetComponent<RectTransform>().rect.width, GameObject.Find("Common_Canvas").GetComponent<RectTransform>().rect.height);
		_drawArrow( tips.goTips );



		listTips.Add(tips);
		// With CHANGE and a tip already queued, the head is sent out; update then removes it and
		// brings in the next entry.
		if( (eAdd == E_ADD_TYPE.CHANGE) && (1 < listTips.Count) ){
			tips = listTips[0];
			tips.goTips.GetComponent<MC_DrawStyle>().startActOut();
		}
		else if(listTips.Count == 1){
			tips = listTips[0];
			tips.goTips.GetComponent<MC_DrawStyle>().startActIn();
			Singleton<MC_Sound>.getInstance.loadPlaySE("SE-C01-0929_4416");
		}
		goTipsRoot.SetActive(true);
	}



	//////////////////////////////////////////////////
	//  ナビゲーションお知らせ追加型
	//
	public	void	addLoadNavigationPrefab(string sName, string sIconName, string sIconPath, string sNamePlate, string sMess, E_ADD_TYPE eAdd, bool bMoment, OnCloseTips actClose = null)
	{
		Tips tips	= new Tips();
		tips.goTips	= GameObject.Instantiate(Resources.Load("Graphics/Common/Prefab/Tips_Navigation")) as GameObject;
		tips.goTips.GetComponent<RectTransform>().SetParent(goTipsRoot.transform);
		tips.goTips.GetComponent<RectTransform>().sizeDelta = new Vector2(0.0f, 0.0f);
		tips.goTips.transform.localPosition = Vector3.zero;
		tips.goTips.transform.localScale	= Vector3.one;

		// The bundle name is lowercased before lookup.
		Sprite	icon = Singleton<AssetBundleMng>.getInstance.getAssetBundle( sIconPath.ToLower() ).LoadAsset<Sprite>(sIconName);
		tips.goTips.transform.FindChild("Image/Icon").GetComponent<Image>().sprite	= icon;
		tips.goTips.transform.FindChild("Image/Name").GetComponent<Text>().text		= sNamePlate;
		tips.goTips.transform.FindChild("Message").GetComponent<Text>().text		= sMess;
		tips.goTips.name			= sName;
		tips.goTips.SetActive( false );

		_drawArrow( tips.goTips );



		tips.onClose		= actClose;
		tips.bHideMoment	= bMoment;
		listTips.Add( tips );
		if( (eAdd == E_ADD_TYPE.CHANGE) && (1 < listTips.Count) ){
			tips = listTips[0];
			tips.goTips.GetComponent<MC_DrawStyle>().startActOut();
		}
		else if(listTips.Count == 1){
			tips = listTips[0];
			tips.goTips.GetComponent<MC_DrawStyle>().startActIn();
			Singleton<MC_Sound>.getInstance.loadPlaySE("SE-C01-0929_4416");
		}
		goTipsRoot.SetActive(true);
	}


	////////////////////////////////////////////////////
	//   UI操作
	//
	public	void	closeTips()
	{
		// Acts on the head entry, so the queue must not be empty.
		if(listTips[0].bHideMoment){
			listTips[0].goTips.GetComponent<MC_DrawStyle>().hide();
		}
		else{
			listTips[0].goTips.GetComponent<MC_DrawStyle>().startActOut();
		}
	}


	public	MC_DrawStyle.E_ACT_TYPE	getActType()
	{
		return	listTips[0].goTips.GetComponent<MC_DrawStyle>().getActType();
	}

	public	MC_DrawStyle.E_ACT_STATE	getState()
	{
		return	listTips[0].goTips.GetComponent<MC_DrawStyle>().getState();
	}

	public	bool		isDraw()
	{
		return (listTips != null && 0 < listTips.Count);
	}



	////////////////////////////////////////////////////
	//   Cb
	//
	public	void	cbWindowClick()
	{
		if(listTips.Count == 0){
			return;
		}
		// Clicks during in- or out-animations are ignored; only a fully shown tip closes.
		if(listTips[0].goTips.GetComponent<MC_DrawStyle>().getState() == MC_DrawStyle.E_ACT_STATE.PLAY){
			closeTips();
		}
	}

}
