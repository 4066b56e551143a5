/*
 * Runs the card box expansion page, which spends stones to raise the player's card limit
 * (CARD_MAX) through a server API. Start hides the styled child parts, hooks the footer's end-tap
 * callback and calls initLoad, which skins the message window and navigation bar and fills their
 * texts. Pressing OK sums the stones, then either shows the failure dialog or sends
 * ExpandCardBoxAPI. The API callback reads the outcome code from the game-master singleton and
 * opens one result dialog. Closing that dialog reloads the status and clears the OK guard, so OK
 * works again. Update drives the page's enter and leave phases.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CardBoxExpand: PageBase
{

	Home			cHome;
	Footer			cFooter;
	
	/// <summary>
	/// Rows of U_STATUS from local data. Every reader uses only element 0, so at least one row must
	/// be loaded.
	/// </summary>
	List<U_STATUS>	_u_status;
	
	/// <summary>
	/// Purchased plus free stones, set when OK is pressed and passed to the API together with the
	/// cost.
	/// </summary>
	int				quantityOfStoneYouHave;
	
	/// <summary>
	/// Stone cost of one expansion, compared with the stone total before any request is sent.
	/// </summary>
	private const int howMuchCostToExpand = 1;
	/// <summary>
	/// These five values only select a dialog message in DisplayConfirmDialog. They are not the
	/// server's error codes, which expandCardBoxAPICallBack maps onto them.
	/// </summary>
	private const int success = 1;
	private const int failed = 0;
	private const int gotLimit = 2;
	private const int plzDoRetry = 3;
	private const int unknownErr = 9;
	
	/// <summary>
	/// Blocks repeated OK presses. It is set when OK is accepted and cleared only by initLoad or
	/// ReloadStatus.
	/// </summary>
	public bool isButtonPressed	= false;
	private bool isBackButton = false;
	/// <summary>
	/// Set in OnDestroy so the footer callback, which still points here, does nothing once the page
	/// is gone.
	/// </summary>
	private bool isDestroy;

	void Start()
	{
		isDestroy = false;
		//初期化
		cHome 	= GetComponentInParent<Home> ();
		
		cFooter = GameObject.Find("Footer").GetComponent<Footer>();
		cFooter.onEndTap = OnEndTap;
		
		//親直下に持っているGameObjectを非表示にしておく
		MC_Master.actAllGameObject( GameObject.Find(keyName), ( GameObject go ) =>
		{
			// Only children with an MC_DrawStyle are registered as parts and hidden. Every other
			// child stays as it is.
			if( !go.GetComponent<MC_DrawStyle>() ) { return; }
			
			this.addParts( go );
			go.SetActive( false );
		}, true );
		
		initLoad();
	}
	
	private void OnDestroy()
	{
		isDestroy = true;
	}

	void initLoad()
	{
		AssetBundle lAssetBung = null;
		Sprite lSprite = null;
		
		lAssetBung = AssetBundleMng.getInstance.getAssetBundle( "uiparts" );
		lSprite = lAssetBung.LoadAsset<Sprite>( string.Format( "{0}.png", "_UI_StripePanel_LL_Background" ) );
		this.gameObject.transform.FindChild( "MessageWindow" ).GetComponent<Image>().sprite = lSprite;
		
		lSprite = lAssetBung.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Dialog_Button_Yes"));
		this.gameObject.transform.FindChild( "MessageWindow" ).transform.FindChild( "ButtonOK" ).GetComponent<Image>().sprite = lSprite;
		
		lSprite = lAssetBung.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Dialog_Button_No"));
		this.gameObject.transform.FindChild( "MessageWindow" ).transform.FindChild( "ButtonCancel" ).GetComponent<Image>().sprite = lSprite;
		
		// A null condition loads the status rows without a filter. Element 0 fills CARD_MAX into
		// the "before" message.
		_u_status = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>( null, MC_LocalData.E_CONDITION.AND );
		
		this.gameObject.transform.FindChild( "MessageWindow" ).transform.FindChild( "DescriptionText" ).GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get( "CardBoxExpand_messageBefore", _u_status[0].CARD_MAX.ToString() );
		this.gameObject.transform.FindChild( "MessageWindow" ).transform.FindChild( "ButtonOK" ).transform.FindChild( "ButtonText" ).GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get( "OK" );
		this.gameObject.transform.FindChild( "MessageWindow" ).transform.FindChild( "ButtonCancel" ).transform.FindChild( "ButtonText" ).GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get( "Cancel" );
		
		isBackButton = false;
		
		GameObject lNavigationBar = this.gameObject.transform.FindChild("NavigationBar").gameObject;
		
		lSprite = lAssetBung.LoadAsset<Sprite>( string.Format("{0}.png", "_UI_Title_Background") );
		// Only the navigation bar sprites are null-checked. If one is missing, the image keeps its
		// prefab sprite.
		if( lSprite != null ) {
			lNavigationBar.GetComponent<Image>().sprite = lSprite;
		}

		GameObject lBackButton = lNavigationBar.transform.FindChild("BackButton").gameObject;

		lSprite = lAssetBung.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button_Back") );
		if( lSprite != null ) {
			lBackButton.GetComponent<Image>().sprite = lSprite;
		}

		GameObject lOptionButton = lNavigationBar.transform.FindChild("OptionButton").gameObject;

		lSprite = lAssetBung.LoadAsset<Sprite>(string.Format("{0}.png", "_UI_Title_Button") );
		if( lSprite != null ) {
			lOptionButton.GetComponent<Image>().sprite = lSprite;
		}

		lNavigationBar.transform.FindChild("Text").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get( "CardBoxExpand_dialogTitle" );

		isButtonPressed = false;
	}
	
	/// <summary>
	/// Footer end-tap handler: once the page is destroyed it returns at once. Otherwise it starts
	/// the leave phase.
	/// </summary>
	void OnEndTap ( string menuname )
	{
		if( this.isDestroy ) { return; }
		
		if (this.gameObject != null) {
			this.ePhase = E_PHASE.ACT_OUT;
		}
	}
	
	private void ExpandCardBoxAPI()  //API呼び出す
	{
		//Apiインスタンス
		var apiInst = new ExpandCardBoxAPI( CardBoxExpand.howMuchCostToExpand, _u_status[0].CARD_MAX, quantityOfStoneYouHave, this._onExpandCardBoxAPI );
		
		// The API is created under a name and then requested by that same name, so the two strings
		// must match.
		Singleton<MC_ApiMng>.getInstance.createApi( "ExpandCardBoxAPI", apiInst );
		Singleton<MC_ApiMng>.getInstance.request( "ExpandCardBoxAPI" );
	}
	
	private void _onExpandCardBoxAPI(bool bConnect)
	{
		// The callback carries only a connection flag. When it is false, no status refresh and no
		// dialog follow.
		if (bConnect){
			//ゲーム内共通情報更新
			this.cHome.UpdateUserStatus();
			this.expandCardBoxAPICallBack();
		}
	}

	private void expandCardBoxAPICallBack()
	{
			// Reloaded after the status update so the dialogs show the new CARD_MAX.
			_u_status = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>( null, MC_LocalData.E_CONDITION.AND );
			
			// The outcome is read from nCardBoxErrCode on the game-master singleton, not from the
			// callback. For example, 104 shows the limit message and any code other than 0, 104 or
			// 110 shows the system error.
			switch(Singleton<MC_GameMaster>.getInstance.nCardBoxErrCode)
			{
				//Success
				case 0:
					DisplayConfirmDialog (CardBoxExpand.success, _u_status);
					break;
					
				//Reach the limit, can't expand
				case 104:
					DisplayConfirmDialog (CardBoxExpand.gotLimit, _u_status);
					break;
					
				// When error code 110
				case 110:
					DisplayConfirmDialog (CardBoxExpand.plzDoRetry, _u_status);
					break;
					
				// Unknown error
				default:
					DisplayConfirmDialog (CardBoxExpand.unknownErr, _u_status);
					break;
			}
	}
	
	void ReloadStatus()
	{
		// This local hides the field, so the field keeps the list from the last load.
		var _u_status = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>( null, MC_LocalData.E_CONDITION.AND );
		
		this.gameObject.transform.FindChild( "MessageWindow" ).transform.FindChild( "DescriptionText" ).GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("CardBoxExpand_messageBefore", _u_status[0].CARD_MAX.ToString());
		
		// Re-enables OK after a result dialog has been closed.
		isButtonPressed = false;
	}
	
	/// <summary>
	/// Unlike the back button, this has no guard, so each press changes the page again.
	/// </summary>
	public void CancelButtonPressed()
	{
		this.cHome.changePage( Home.E_PAGE.CARD_MENU );
		this.ePhase = E_PHASE.ACT_OUT;
	}
	
	
	public void OKButtonPressed()
	{
			if (!this.isButtonPressed) {
				
				this.isButtonPressed = true;
				
				// Example: 0 purchased plus 1 free gives 1. That is not below the cost of 1, so
				// the request goes ahead. With 0 plus 0, the failure dialog opens instead and no
				// request is sent.
				this.quantityOfStoneYouHave = _u_status[0].PURCHASE_STONE + _u_status[0].FREE_STONE;
				
				if (CardBoxExpand.howMuchCostToExpand > this.quantityOfStoneYouHave)
				{
					// isButtonPressed stays true here. Closing this dialog runs ReloadStatus,
					// which clears it.
					this.DisplayConfirmDialog (CardBoxExpand.failed, _u_status);
					return;
				}
				
				this.ExpandCardBoxAPI ();//API呼び出す
			}
	}
	
	public void OnBackButtonClick()
	{
		// The flag stays set, so a second tap cannot change the page twice.
		if (!this.isBackButton) {
			this.isBackButton = true;
			this.cHome.changePage( Home.E_PAGE.CARD_MENU );
			this.ePhase = E_PHASE.ACT_OUT;
		}
	}
	
	// Function that Display confirm dialog and handle the display messages
	public void DisplayConfirmDialog(int SuccessOrFailure, List<U_STATUS> _u_status)
	{
		string message_content = null;
		
		// Every call in this class passes one of the five constants, so the default branch is not
		// reached from here.
		switch (SuccessOrFailure)
		{
			// When expand operation is success
			case success:
				message_content = Singleton<MC_CommonText>.getInstance.Get("CardBoxExpand_messageSuccess", _u_status[0].CARD_MAX.ToString());
				break;
				
			// When expand operation is failed
			case failed:
				message_content = Singleton<MC_CommonText>.getInstance.Get("CardBoxExpand_messageFailed");
				break;
			
			// When card box is full, can't expand anymore
			case gotLimit:
				message_content = Singleton<MC_CommonText>.getInstance.Get("CardBoxExpand_messageLimitFull", _u_status[0].CARD_MAX.ToString());
				break;
			
			// When expand operation did not finished properly because of no reason.
			case plzDoRetry:
				message_content = Singleton<MC_CommonText>.getInstance.Get("Message_PlzDoRetry");
				break;
			
			// Other unknown error
			case unknownErr:
				message_content = Singleton<MC_CommonText>.getInstance.Get("Gacha_SystemErr");
				break;
			
			default:
				break;
		}
		
		var attr = new System.Collections.Generic.Dictionary<string, string>();
		attr.Add( MC_WindowMng.KEY_TITLE, Singleton<MC_CommonText>.getInstance.Get("CardBoxExpand_dialogTitle") );
		attr.Add( MC_WindowMng.KEY_MESSAGE, message_content );
		attr.Add( MC_WindowMng.KEY_C_BTN, Singleton<MC_CommonText>.getInstance.Get("OK") );
		// The prefab name given here is the name onWindowClick matches. The same handler is passed
		// for all four button callbacks.
		Singleton<MC_WindowMng>.getInstance.addCommonPrefab( MC_WindowMng.E_ADD_MODE.CHANGE, "Win_Card_Box_Expand", attr
		                                                    ,MC_WindowMng.E_BTN_TYPE.ONE, 0f
		                                                    , this.onWindowClick, this.onWindowClick, this.onWindowClick, this.onWindowClick );
	}
	
	/// <summary>
	/// Returns the first local M_SYSTEM_LIMIT row with LIMIT_ID 101. When no row matches, it
	/// returns a newly constructed, empty instance.
	/// </summary>
	public M_SYSTEM_LIMIT getCardOwnLimit() {
		M_SYSTEM_LIMIT t_system_limit = new M_SYSTEM_LIMIT();
		
		var where = new System.Collections.Generic.Dictionary<string, object>();
		where.Add ( "LIMIT_ID", 101 );
		System.Collections.Generic.List<M_SYSTEM_LIMIT> m_system_limit_list	= Singleton<MC_LocalData>.getInstance.loadData<M_SYSTEM_LIMIT>( where, MC_LocalData.E_CONDITION.AND );
		
		if( m_system_limit_list.Count > 0 ) {
			t_system_limit = m_system_limit_list[ 0 ];
		}
		return t_system_limit;
		
	}

	void Update ()
	{
	    // DRAW does nothing. HIDE waits until the part animations finish and then moves to NONE.
	    switch( this.ePhase ) {
		case E_PHASE.ACT_IN:
	        this.updateActIn();
	        break;
		case PageBase.E_PHASE.DRAW:
			break;
	    case E_PHASE.ACT_OUT:
	        this.updateActOut();
	        break;
	    case E_PHASE.HIDE:
	        if( isPartsAnimComplete() ) {
	            this.ePhase = E_PHASE.NONE;
	        }
	        break;
	    }
	}
	
	public void onWindowClick( GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType )
	{
		// Reacts only to the result dialog. Closing it refreshes the status and, through
		// ReloadStatus, unlocks OK.
		switch( go.name )
		{
		case "Win_Card_Box_Expand":
			Singleton<MC_WindowMng>.getInstance.closeWindow(0);
			
			this.cHome.UpdateUserStatus();
			this.ReloadStatus();
			break;
		}
	}
}
