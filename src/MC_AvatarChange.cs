/*
 * Detects horizontal flicks and reports them as "Right" or "Left" through onEndFlick. With a touch
 * present, it compares the first touch's begin and end positions against a 60-pixel minimum.
 * Without a touch, a mouse press opens a 0.2-second window. A release inside that window fires the
 * callback, unless AvatarChange.checkStatus reports a block. A separate isClick flag is raised by
 * ClickOn and cleared after 0.2 seconds or by any mouse movement while held.
 */
using UnityEngine;


public class MC_AvatarChange : MonoBehaviour {

	/// <summary>
	/// Minimum swipe distance in pixels; only the touch path uses these.
	/// </summary>
	private float minSwipeDistX;
	private float minSwipeDistY;
	private Vector2 startPos;

	public GameObject avatarchangeObj;
	public AvatarChange avatarChange;


	public delegate void OnEndFlickCallback(string _vector);
	public OnEndFlickCallback				onEndFlick;

	bool isFlick = false;
	bool isClick = false;
	Vector3 touchStartPos, touchEndPos;		// スワイプした位置
	/// <summary>
	/// Set to 4 for left, 6 for right and 5 otherwise; it is not read in this class.
	/// </summary>
	int     direction  = 0;


	// Use this for initialization
	void Start () {
		this.minSwipeDistX = 60;
		this.minSwipeDistY = 60;

		// An object named "AvatarChange" carrying that component must exist at Start, or FlickEnd
		// later fails.
		avatarchangeObj = GameObject.Find ("AvatarChange");
		avatarChange = avatarchangeObj.GetComponent<AvatarChange> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.touchCount > 0) {
			Touch touch = Input.touches[0];
			switch (touch.phase) {
			case TouchPhase.Began:
				this.startPos = touch.position;
				break;
			case TouchPhase.Ended:
				var endPos = new Vector2(touch.position.x, touch.position.y);
				// Example: a start of (100,200) and an end of (180,230) give 80 horizontal and 30
				// vertical. Since 80 > 30 and 80 > 60, the sign is +1 and "Right" fires. This path
				// checks neither checkStatus nor isFlick.
				var swipeDistHorizontal = ( new Vector3(endPos.x, 0, 0) - new Vector3(this.startPos.x, 0, 0) ).magnitude;
				var swipeDistVertical = ( new Vector3(0, endPos.y, 0) - new Vector3(0, this.startPos.y, 0) ).magnitude;

				Debug.Log ("X" + swipeDistHorizontal.ToString());
				Debug.Log ("Y" + swipeDistVertical.ToString());
				if ( swipeDistHorizontal > swipeDistVertical && swipeDistHorizontal > this.minSwipeDistX ) {
					var value = Mathf.Sign( endPos.x - this.startPos.x);
					if (value > 0) {
						if (this.onEndFlick != null)	this.onEndFlick("Right");
					} else if(value < 0) {
						if (this.onEndFlick != null)	this.onEndFlick("Left");
					}
				}
				break;
			}
		} else {

			if (Input.GetKeyDown (KeyCode.Mouse0)) {
				this.isFlick = true;
				touchStartPos = new Vector3 (Input.mousePosition.x, Input.mousePosition.y,
					Input.mousePosition.z);
				// If the button is released after FlickOff has run, isFlick is false and FlickEnd
				// sends no callback.
				Invoke("FlickOff",0.2f);

			}


			if(Input.GetKey (KeyCode.Mouse0)){
				touchEndPos = new Vector3 (Input.mousePosition.x, Input.mousePosition.y,
					Input.mousePosition.z);
				// Any movement while the button is held cancels a pending click.
				if (touchStartPos != touchEndPos) {
					ClickOff ();
				}

			}

			if (Input.GetKeyUp (KeyCode.Mouse0)) {
				touchEndPos = new Vector3 (Input.mousePosition.x, Input.mousePosition.y,
					Input.mousePosition.z);
				FlickEnd();

			}
		}
	}

	public void FlickOff(){
		direction = 5;
		isFlick = false;
	}

	public bool IsFlick(){
		return this.isFlick;
	}

	public void ClickOn(){
		isClick = true;
		Invoke("ClickOff",0.2f);
	}

	public bool IsClick(){
		return this.isClick;
	}

	public void ClickOff(){
		isClick = false;
	}


	public void FlickEnd(){
		if (avatarChange.checkStatus ())
			return;
		if (IsFlick ()) {
			float xvalue = touchEndPos.x - touchStartPos.x;
			float yvalue = touchEndPos.y - touchStartPos.y;

			// Example: a drag from (0,0) to (-50,20) gives |20| < |50| with a negative x, so
			// direction becomes 4 and "Left" fires. There is no minimum distance here, and a tie
			// goes to the up/down branch.
			if (Mathf.Abs (yvalue) < Mathf.Abs (xvalue)) { //flip left or right
				if (0.0f < xvalue) {
					direction = 6;
					if (this.onEndFlick != null)	this.onEndFlick("Right");
				} else {
					direction = 4;
					if (this.onEndFlick != null)	this.onEndFlick("Left");
				}
			}
			else {  // flip up or down
				FlickOff ();
			}
		} else {
			direction = 5;
		}
	}
}
