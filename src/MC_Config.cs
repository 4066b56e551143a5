/*
 * Holds shared settings on one instance reached through its Singleton base: server endpoints,
 * version and user identifiers, and fields for gacha, roulette, deck, status and sort state. The
 * three setters turn a host into a full https address with a trailing path. setApiUrl reads
 * sVersion when it builds the address, so sVersion must be set first.
 */
using UnityEngine;

public class MC_Config : Singleton < MC_Config > {
    public string sApiUrl = string.Empty;
    public string sAssetBundleUrl = string.Empty;
    public string sWebUrl = string.Empty;
    public string sVersion = "0.0.0";
    public string sUserId = "0";
    public string sUuId = string.Empty;
    public string sLicenseKey = string.Empty;
    public int SPECIAL_COUNT;
    public int OWNED_POINT;
    public int OWEND_STONE;
    public string SPECIAL_GACHA_ID = string.Empty;
    public string GACHA_TIMES_TYPE = string.Empty;
    public int ERR_CODE;
    public string SPECIAL_GACHA_RESULT_MESSAGE = string.Empty;
    public string ROULETTE_SHEET_MAX = string.Empty;
    public string ROULETTE_FLAG = string.Empty;
    public int MAIN_DECK_ID;
    public int STATUS;
    public int nEventFlag;
    public AvatarBoxSort   avatarBoxSort;
    public CardSortCondition cardBoxSort;

    public void setApiUrl( string sApi ) {
        if( 0 <= sApi.IndexOf( "https" ) ) {
            sApiUrl = sApi + "/" + sVersion + "/api";
        } else {
            sApiUrl = "https://" + sApi + "/" + sVersion + "/api";
        }
    }

    public void setAssetBundleUrl( string sApi ) {
        // Uses the same scheme check as setApiUrl, but adds only a trailing slash and no version
        // path.
        if( 0 <= sApi.IndexOf( "https" ) ) {
            sAssetBundleUrl = sApi + "/";
        } else {
            sAssetBundleUrl = "https://" + sApi + "/";
        }
    }

    public void setWebUrl( string sApi ) {
        if( 0 <= sApi.IndexOf( "https" ) ) {
            sWebUrl = sApi + "/";
        } else {
            sWebUrl = "https://" + sApi + "/";
        }
    }
}
