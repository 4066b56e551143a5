using UnityEngine;

/// <summary>
/// Avatar Change Screen表示
/// </summary>
public class AvatarChangeScreen : MonoBehaviour
{

		//キャラ切り替え画面フリック位置保存	
		public bool isPress;
		GameObject AvatarChangeObj;

    // Use this for initialization
	void Start ()
    {
				isPress = false;
				AvatarChangeObj = GameObject.Find ("AvatarChange");
				// Flick results from the MC_AvatarChange component are routed here; this replaces
				// any handler assigned to onEndFlick before.
				GetComponent<MC_AvatarChange> ().onEndFlick = onEndFlick;
    }
	
    // Update is called once per frame
    void Update()
    {
	}

		
		void onEndFlick(string vector)
		{
				// 二重押下防止
				if (isPress) {
			return;
				}
		StartCoroutine(AvatarChangeObj.GetComponent<AvatarChange>().SwipeViewAction(vector));
		}
}
