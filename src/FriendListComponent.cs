/*
 * Stores one friend record; SetVisible, which must follow SetFriendData, shows the object only
 * when the mode equals the record's STATE_ID.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendListComponent : MonoBehaviour {
	private L_FRIEND lFriend;
	public void SetFriendData(L_FRIEND lFriend){
		this.lFriend = lFriend;
	}
	public void SetVisible(FriendMode friendMode){
		if (friendMode == (FriendMode)lFriend.STATE_ID) {
			this.gameObject.SetActive (true);
		} else {
			this.gameObject.SetActive (false);
		}
	}
}
