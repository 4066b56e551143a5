/*
 * Sets up the friend menu page. Start skins the navigation bar from the uiparts bundle, sets the
 * title, registers each MC_DrawStyle object under the object found by keyName as a hidden part,
 * and starts SetMenu. SetMenu waits one frame, labels the four buttons and requests the user's
 * friend data; the callback then shows a count badge on the request button or hides it. Each menu
 * button asks Home for a page, stores a FriendMode on MC_GameMaster and enters ACT_OUT, which
 * Update drives until HIDE settles to NONE.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class FriendMenu : PageBase
{
	Home cHome;

	// Use this for initialization
	void Start () {
		//---Navigation

		GameObject navigationBar = this.gameObject.transform.FindChild("NavigationBar").gameObject;
		// The uiparts bundle is used without a null check, while each sprite result is checked
		// before it is applied.
		AssetBundle uiParts		 =  Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");
		Sprite sprite 			 = uiParts.LoadAsset<Sprite>(string.Format("{0}.png" , "_UI_Title_Background"));
		if( null != sprite)
		{
			navigationBar.GetComponent<Image>().sprite = sprite;
		}

		GameObject navigationBar_Back = navigationBar.transform.FindChild("BackButton").gameObject;
		sprite 			 = uiParts.LoadAsset<Sprite>(string.Format("{0}.png" , "_UI_Title_Button_Back"));
		 if( null != sprite)
		{
			navigationBar_Back.GetComponent<Image>().sprite = sprite;
		}

		GameObject navigationBar_Option = navigationBar.transform.FindChild("OptionButton").gameObject;

		sprite = uiParts.LoadAsset<Sprite>(string.Format("{0}.png" , "_UI_Title_Button"));
	 	if( null != sprite)
		{
			navigationBar_Option.GetComponent<Image>().sprite = sprite;
		}
		Text TitleText	=navigationBar.transform.FindChild("Text").GetComponent<Text>();
		TitleText.text = Singleton<MC_CommonText>.getInstance.Get("Title_FriendMenu");

		MC_Master.actAllGameObject(GameObject.Find(keyName) , delegate(GameObject go) 
		{
			// Objects without MC_DrawStyle are skipped, because a missing Unity component converts
			// to false.
			if( false == go.GetComponent<MC_DrawStyle>() )
			{
				return;
			}
			this.addParts(go);
			go.SetActive(false);
		} , true );

		// Cached here so that every click handler can change page without looking Home up again.
		this.cHome = this.GetComponentInParent<Home>();

		StartCoroutine( SetMenu() );
	}

	void OnDestroy()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		switch (ePhase)
		{
		case E_PHASE.ACT_IN:
			this.updateActIn();
			break;

		case E_PHASE.DRAW:
			break;
			
		case E_PHASE.ACT_OUT:
			this.updateActOut();
			break;

		case E_PHASE.HIDE:
			if (this.isPartsAnimComplete())
			{
				ePhase = E_PHASE.NONE;
			}
			break;

		default : 
			break;

		}
	}

	/// <summary>
	/// Requests the page from Home first and then starts the exit animation; the other button
	/// handlers follow the same order, storing a FriendMode in between.
	/// </summary>
	public void OnBackButtonClick()
	{
		this.cHome.changePage(Home.E_PAGE.MY_PAGE);
		ePhase = E_PHASE.ACT_OUT;
	}


	IEnumerator SetMenu()
	{
		// Defers the labels by one frame; setLabelText skips any name that GameObject.Find cannot
		// locate, and that includes inactive objects.
		yield return 0; 
    	this.setLabelText("List_Button",Singleton<MC_CommonText>.getInstance.Get("FriendList"));
    	this.setLabelText("Apply_Button",Singleton<MC_CommonText>.getInstance.Get("FriendApply"));
    	this.setLabelText("Request_Button",Singleton<MC_CommonText>.getInstance.Get("FriendRequest"));
    	this.setLabelText("Search_Button",Singleton<MC_CommonText>.getInstance.Get("FriendSearch"));

		GetUserFriendAPI _api = new GetUserFriendAPI(this._onGetUserFriendAPI);
		Singleton<MC_ApiMng>.getInstance.createApi("GetUserFriendAPI",_api);
		Singleton<MC_ApiMng>.getInstance.request("GetUserFriendAPI");
	}

	private void setLabelText(string name,string text)
	{
		GameObject go = GameObject.Find(name);
		if(go != null)
		{
			Text t = go.GetComponent<Text>();
			if(t != null)
			{
				t.text = text;
			}
		}
	}

	public void OnListButtonClick()
	{
		this.cHome.changePage(Home.E_PAGE.FRIEND_LIST);
		Singleton<MC_GameMaster>.getInstance.TargetMode = FriendMode.List;
		ePhase = E_PHASE.ACT_OUT;
	}
	public void OnApplyButtonClick()
	{
		this.cHome.changePage(Home.E_PAGE.FRIEND_LIST);
		Singleton<MC_GameMaster>.getInstance.TargetMode = FriendMode.Apply;
		ePhase = E_PHASE.ACT_OUT;
	}
	public void OnReservationButtonClick()
	{
		this.cHome.changePage(Home.E_PAGE.FRIEND_LIST);
		Singleton<MC_GameMaster>.getInstance.TargetMode = FriendMode.Reservation;
		ePhase = E_PHASE.ACT_OUT;
	}
	public void OnSearchButtonClick()
	{
		this.cHome.changePage(Home.E_PAGE.FRIEND_SEARCH);
		Singleton<MC_GameMaster>.getInstance.TargetMode = FriendMode.Search;
		ePhase = E_PHASE.ACT_OUT;
	}

	private void _onGetUserFriendAPI(bool bConnect)
	{
		if(bConnect == false)
		{
			return;
		}
		MC_Friend m = this.GetComponent<MC_Friend>();
		int friendDataType = 7;
		List<L_FRIEND> l = m.GetLocalUserFriend(friendDataType);
		// A non-empty result fills the count badge, so 3 entries set its text to "3"; otherwise
		// the badge object is deactivated.
		if(l != null && l.Count > 0){
			GameObject go = GameObject.Find("Request_Button");
			if(go != null)
			{
				AssetBundle uiParts	= Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");
				Sprite sprite	= uiParts.LoadAsset<Sprite>(string.Format("{0}.png" , "_UI_Icon_Number"));
				Text text = go.transform.FindChild("CountLabel").FindChild("Text").GetComponent<Text>();
				go.transform.FindChild("CountLabel").GetComponent<Image>().sprite = sprite;
				go.transform.FindChild("CountLabel").GetComponent<Image>().color = new Color(255f,255f,255f,255f);
				text.text = l.Count.ToString();
			}
		}else{
			GameObject go = GameObject.Find("Request_Button");
			if(go != null)
			{
				go.transform.FindChild("CountLabel").gameObject.SetActive(false);
			}
		}
	}


    public void onClick(GameObject go)
    {
        if (this.ePhase != E_PHASE.DRAW)
        {
            return;
        }
    }
}
