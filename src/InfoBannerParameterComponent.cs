/*
 * Handles a tap on an information banner: it plays the OK click sound, then opens a link according
 * to the banner's moveType. The other properties hold the banner's data but are not read here.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using MiniJSON;
using Random = UnityEngine.Random;

public class InfoBannerParameterComponent : MonoBehaviour
{
    private CommunityBridge communityBridge = null;
    
    public int informationId {get; set;}
    public int informationType {get; set;}
    public string assetName {get; set;}
    public string assetPath {get; set;}
    public int orderNum {get; set;}

    public int moveType { get; set; }
    public string moveValue { get; set; }
    public string startDate { get; set; }
    public string endDate { get; set; }


	/// <summary>
	/// Reads the banner data through GetComponent on its own GameObject, so the result is this same
	/// component when it is attached. Values of moveType outside the three listed cases do nothing.
	/// </summary>
	public void OnClickInfoBanner()
	{
        Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
		//操作したバナー情報を取得します
		InfoBannerParameterComponent component = this.gameObject.GetComponent<InfoBannerParameterComponent>();

		if(component == null){ return; }

        switch (component.moveType)
        {
            //アプリ内ブラウザ起動
            case (int)CommonConstants.InfoBannerLinkType.Browser:
                Application.OpenURL(component.moveValue);
                break;

            //UnityWebView起動
            case (int)CommonConstants.InfoBannerLinkType.WebView:
                // This case does not use moveValue; a new bridge is created on every tap.
                communityBridge = new CommunityBridge();
                communityBridge.officialCommunityHandler();
                break;

            //アプリ内ブラウザ起動（指定webyURLに、UUIDとuser_idをパラメータとして付加）
            case (int)CommonConstants.InfoBannerLinkType.BrowserClear:
                // int.Parse throws when sUserId is not numeric. The number is converted to its
                // display form before it goes into the URL.
                var _user_id = MC_User.ConvertDispUserID(int.Parse(Singleton<MC_Config>.getInstance.sUserId));
                var _udid = Singleton<MC_Config>.getInstance.sUuId;

                // moveValue is a format string: {0} receives the display user id and {1} the UUID.
                var move_url = string.Format(component.moveValue, _user_id, _udid);

                Application.OpenURL(move_url);
                break;

            default:
                break;
        }

	}
}
