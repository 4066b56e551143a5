/*
 * Holds state flags for the enhance screen: isRestart and reRankUp are public fields for other
 * code to set, and getBackButtonStatus reports isBackButton, which nothing in this class changes
 * from its initial false.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarEnhance : MonoBehaviour {

    bool isBackButton = false;
    public bool isRestart = false;
    public bool reRankUp = false;

    void Start() {
        
    }

    public void ViewItemList() {
		      
    }

    public void FinalizeScene() {
        
    }

    public void OnBackButtonClick() {
        
    }

    public void ViewOptionButton() {

    }

    public bool getBackButtonStatus() {
        return isBackButton;
    }

    public void SetIsReloadInit( bool isView ) {
        
    }

    void InitLoad() {

    }

    public void SetUiSprite( GameObject Obj, string assetPath, string assetName ) {

    }

    public void SetUiSprite( GameObject Obj, L_USER_AVATAR_ITEM vAvatarItem, Sprite image, bool isCostSort ) {

    }
	
}
