/*
 * Shows a paged grid of avatar items, 15 icons per page. The items come from the user's owned
 * items, or in the AvatarBook scene from the master item list matched against the user's book
 * records. Three container objects sit in the Left, Center and Right slots of ItemListTable and
 * hold the previous, current and next page, so a swipe tweens the center out, tweens a neighbour
 * in, rotates the three slot entries and refills only the container that became the new outer
 * page. Sort and filter settings are loaded from PlayerPrefs in Awake and read by SetSort and
 * SetSortMaster, whose result lists feed the Set*ItemList fillers. InitLoad fills the center page
 * first, then half a second later builds and fills the side pages. isTapStatus works as a lock
 * shared by slides, the sort menu and reloads, while the is*End flags tell waiting coroutines and
 * RestartCreateTables which steps have finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

/// <summary>
/// Must sit on a GameObject that also carries an MC_AvatarItem component, because SetSort and
/// SetSortMaster fetch it with GetComponent. It also needs children named CostumeListPageInfo,
/// Costume_Number_Background and NavigationBar, which are looked up by name.
/// </summary>
public class AvatarItemList : MonoBehaviour
{
    /// <summary>
    /// Local position of the container in the Left slot, one screen width left of center.
    /// SetLeftItemList and SlidePrevPage snap containers here.
    /// </summary>
    public Vector3 LeftPosition = new Vector3(-1136f,66f,0f);
    /// <summary>
    /// Local position of the container in the Right slot. SetRightItemList and SlideNextPage snap
    /// containers here before they are tweened in.
    /// </summary>
    public Vector3 RightPosition = new Vector3(1136f,66f,0f);
    /// <summary>
    /// Only the x of this value is used as the tween target that brings a side container into view.
    /// </summary>
    public Vector3 CenterPosition = new Vector3(0f,66f,0f);
    /// <summary>
    /// Only x is used, as the target the center container is tweened to when moving to the next
    /// page, so it leaves to the left.
    /// </summary>
    public Vector3 NextTweenPos = new Vector3(-1136f,66f,0f);
    /// <summary>
    /// Only x is used, as the target the center container is tweened to when moving to the previous
    /// page, so it leaves to the right.
    /// </summary>
    public Vector3 PrevTweenPos = new Vector3(1136f,66f,0f);
    public Vector3 CurrentTweenPos = new Vector3(0f,66f,0f);
    public Vector3 CurrentTopTweenPos = new Vector3(0f,140f,0f);

	/// <summary>
	/// These three strings are both the keys of ItemListTable and the Place argument of
	/// CreateItemTables.
	/// </summary>
	protected const string ITEMLIST_POSITION_CENTER = "Center";
	protected const string ITEMLIST_POSITION_LEFT = "Left";
	protected const string ITEMLIST_POSITION_RIGHT = "Right";

	protected const int ITEMLIST_PAGE_ITEM_CNT = 15;
	/// <summary>
	/// Page count computed by SetPageInfo in InitLoad. It is at least 1, and the swipe handlers and
	/// SetRightItemList compare nowPage against it.
	/// </summary>
	private int TotalPage;

	/// <summary>
	/// Number of book records that pass the current filter, set by SetSortMaster and shown as the
	/// collected count in the AvatarBook scene.
	/// </summary>
	private int getItemCnt;
	/// <summary>
	/// Maps each slot key to the container currently occupying that slot. Slides rotate the
	/// entries, so the same three containers are reused and a container's name no longer tells its
	/// slot.
	/// </summary>
	public Dictionary<string, GameObject> ItemListTable = new Dictionary<string, GameObject>();

	/// <summary>
	/// Current page, 1-based. It is reset to 1 when the sort menu closes with a new sort.
	/// </summary>
	protected int nowPage = 1;

	/// <summary>
	/// Filter and sort settings that SetSort and SetSortMaster read. Awake replaces it with saved
	/// settings when any exist.
	/// </summary>
	public AvatarBoxSort costumeBoxSort;
	public AvatarBoxSort costumeBoxSortSaveData;

    /// <summary>
    /// isCenterEnd, isRightEnd and isLeftEnd are false only while the matching Set*ItemList call is
    /// filling that page. Slide coroutines and RestartCreateTables read them.
    /// </summary>
    private bool isCenterEnd = true;
	private bool isRightEnd = true;
	private bool isLeftEnd = true;

	#region UnityObject

	public GameObject SortBoxPrefab;
	public GameObject ListItemPrefab;

	#endregion

    #region AdventureSettingList

	/// <summary>
	/// Objects registered through AddItemList, destroyed together by ItemListFinalize.
	/// </summary>
	public List<UnityEngine.GameObject> ItemList = new List<GameObject>();
    public bool isFinalize;
    public SceneNames sSceneName;
    private bool isTap;
    private string OptionButtomLabel = string.Empty;

    public int userId;
    #endregion
    /// <summary>
    /// Holds the filtered item count from the first SetSort call after a reset. OnDisable sets it
    /// back to 0 so the next SetSort records it again.
    /// </summary>
    private int CostumeMax;

    /// <summary>
    /// When false, Update ignores all touch and mouse input, so no swipe can change the page.
    /// </summary>
    public bool isActive = true;

    public OnEndFlickCallback onEndFlick;

	/// <summary>
	/// Reads one input source per frame. Touch is used when any finger is down, otherwise the left
	/// mouse button. Both paths end in SlidePrev or SlideNext.
	/// </summary>
	void Update()
	{
        if (!isActive)
        {
            return;
        }
		if (UnityEngine.Input.touchCount > 0)
		{
			// Only the first touch is considered, so extra fingers do not change the swipe.
			Touch touch = UnityEngine.Input.touches[0];

			switch (touch.phase)
			{
				case TouchPhase.Began:
					// The start point is kept in startPos until the same touch ends.
					startPos = touch.position;
					break;
				case TouchPhase.Moved:
					break;
				case TouchPhase.Ended:
					Vector2 endPos = new Vector2(touch.position.x, touch.position.y);
					// Horizontal and vertical travel are taken as absolute distances. For example,
					// a start of (100,400) and an end of (350,420) gives 250 and 20.
					float swipeDistHorizontal = (new Vector3(endPos.x, 0, 0) - new Vector3(startPos.x, 0, 0)).magnitude;
					float swipeDistVertical = (new Vector3(0, endPos.y, 0) - new Vector3(0, startPos.y, 0)).magnitude;
					// The swipe counts only when horizontal travel dominates. A mostly vertical
					// drag does not change the page.
					if (swipeDistHorizontal > swipeDistVertical)
					{
						// minSwipeDistX is set to 60 pixels in Start. Shorter horizontal drags are
						// ignored.
						if (swipeDistHorizontal > minSwipeDistX)
						{
							// A positive sign means the finger moved right. For example, 100 to
							// 350 gives +1, which goes to the previous page only when nowPage is
							// above 1.
							float side = Mathf.Sign(endPos.x - startPos.x);
							if (side > 0)
							{
                                if (nowPage > 1)
                                {
									SlidePrev();
                                }
							}
							else if (side < 0)
							{
                                // Leftward swipes go to the next page only while pages remain.
                                // SlideNext itself does not check the page bound, so this check
                                // matters.
                                if (nowPage < TotalPage)
                                {
						        	SlideNext();
                                }
							}
						}
					}
					if (swipeDistHorizontal < minSwipeDistX && swipeDistVertical < minSwipeDistY)
					{
					}
					break;
			}
		}
		else
		{
			#region PC操作
			// マウスの左クリックした時に一度だけ呼ばれる
			if (UnityEngine.Input.GetKeyDown(KeyCode.Mouse0))
			{
				// isFlick stays true for only 0.2 seconds after the press, because FlickOff is
				// invoked after that delay. A release after that is not treated as a flick.
				isFlick = true;
				touchStartPos = new Vector3(
					Input.mousePosition.x,
					Input.mousePosition.y,
					Input.mousePosition.z);
				Invoke("FlickOff", 0.2f);
			}

			// マウスの左クリックが押されている間は毎フレーム呼ばれる
			if (UnityEngine.Input.GetKey(KeyCode.Mouse0))
			{
				touchEndPos = new Vector3(
					Input.mousePosition.x,
					Input.mousePosition.y,
					Input.mousePosition.z);

				// Any mouse movement while the button is held clears isClick, so a drag is not
				// taken as a click.
				if (touchStartPos != touchEndPos)
				{
					ClickOff();
				}
			}

			// マウスの左クリックを離した時に一度だけ呼ばれる
			if (Input.GetKeyUp(KeyCode.Mouse0))
			{
				touchEndPos = new Vector3(
					Input.mousePosition.x,
					Input.mousePosition.y,
					Input.mousePosition.z);

				// Every mouse release goes to FlickEnd, which decides from isFlick and the travel
				// whether to change page.
				FlickEnd();
			}
			#endregion
		}
	}


    /// <summary>
    /// Clears the flick window that the mouse-down in Update opened. It also stores 5 in direction,
    /// the value FlickEnd keeps when no flick happened.
    /// </summary>
    public void FlickOff()
    {
        direction = 5;
        isFlick = false;
    }
    public bool IsFlick()
    {
        return isFlick;
    }

    /// <summary>
    /// Opens a 0.2 second click window. ClickOff closes it early when the mouse moves while held.
    /// </summary>
    public void ClickOn()
    {
        isClick = true;
        Invoke("ClickOff", 0.2f);
    }
    public bool IsClick()
    {
        return isClick;
    }

    public void ClickOff()
    {
        isClick = false;
    }

	/// <summary>
	/// Handles a mouse release. Unlike the touch path, it has no minimum distance: any release
	/// within the 0.2 second window whose horizontal travel exceeds the vertical travel turns a
	/// page.
	/// </summary>
	public void FlickEnd()
	{
        if (IsFlick())
        {
            // Signed travel from press to release. For example, a press at x 500 and a release at
            // x 420 gives -80.
            float swipeX = touchEndPos.x - touchStartPos.x;
            float swipeY = touchEndPos.y - touchStartPos.y;

            // For the -80 example with a vertical travel of 10, horizontal travel dominates, so
            // the else branch runs, goes to the next page if one exists and stores 4 in direction.
            if (Mathf.Abs(swipeY) < Mathf.Abs(swipeX))
            {
                if (0 < swipeX)
                {
                    if (nowPage > 1)
                    {
						SlidePrev();
                    }
					// 6 is stored for a rightward flick even when nowPage is 1 and no slide
					// happens.
					direction = 6;
                }
                else
                {
                    if (nowPage < TotalPage)
                    {
						SlideNext();
                    }
					direction = 4;
				}

            }
            else
            {
                // A mostly vertical flick closes the flick window at once, so no page change
                // follows.
                FlickOff();
            }
        }
        else
		{
			// Releases after the flick window closed leave direction at 5.
			direction = 5;
		}
	}

	#region InitMethod
	//初期化
	private Vector3 touchStartPos;
	private Vector3 touchEndPos;
	private int direction;
	private float minSwipeDistX;
	private float minSwipeDistY;
	private Vector2 startPos;

	/// <summary>
	/// Chooses the PlayerPrefs key by scene: avatarBookSort in the AvatarBook scene, avatarBoxSort
	/// otherwise. The saved settings are deserialized into MC_Config's avatarBoxSort and, if that
	/// gives a value, into costumeBoxSort. If deserialization gives null, or nothing was saved,
	/// fresh AvatarBoxSort objects are used instead.
	/// </summary>
	private void Awake()
	{
        if (sSceneName == SceneNames.AvatarBook)
        {
            string dataString = PlayerPrefs.GetString("avatarBookSort", String.Empty);
            if (dataString != String.Empty)
            {
                // Deserializes the same stored string that dataString holds. The result is kept on
                // the MC_Config singleton as well as on this component.
                Singleton<MC_Config>.getInstance.avatarBoxSort = Singleton<MC_PlayerPrefs>.getInstance.Deserialize<AvatarBoxSort>(PlayerPrefs.GetString("avatarBookSort", String.Empty));
                if (Singleton<MC_Config>.getInstance.avatarBoxSort != null)
                {
                    costumeBoxSort = Singleton<MC_Config>.getInstance.avatarBoxSort;
                }
                else
                {
                    costumeBoxSort = new AvatarBoxSort();
                    costumeBoxSortSaveData = new AvatarBoxSort();
                }
            }
            else
            {
                // In the book scene with nothing saved, existing settings are kept when
                // costumeBoxSort is already assigned, and only the save-data copy's SortSetting is
                // set to 0.
                if (costumeBoxSort != null)
                {
                    costumeBoxSortSaveData.SortSetting = 0;
                }
                else
                {
                    costumeBoxSort = new AvatarBoxSort();
                    costumeBoxSortSaveData = new AvatarBoxSort();
                }
            }
        }
        else
        {
            string dataString = PlayerPrefs.GetString("avatarBoxSort", String.Empty);
            if (dataString != String.Empty)
            {
                Singleton<MC_Config>.getInstance.avatarBoxSort = Singleton<MC_PlayerPrefs>.getInstance.Deserialize<AvatarBoxSort>(PlayerPrefs.GetString("avatarBoxSort", String.Empty));
                if (Singleton<MC_Config>.getInstance.avatarBoxSort != null)
                {
                    costumeBoxSort = Singleton<MC_Config>.getInstance.avatarBoxSort;
                }
                else
                {
                    costumeBoxSort = new AvatarBoxSort();
                    costumeBoxSortSaveData = new AvatarBoxSort();
                }
            }
            else
            {
                costumeBoxSort = new AvatarBoxSort();
                costumeBoxSortSaveData = new AvatarBoxSort();
            }
        }
	}

    /// <summary>
    /// Runs after Awake. It sets the swipe thresholds and reads the user id from the first U_STATUS
    /// row, so loadData must return at least one row or the index throws.
    /// </summary>
    void Start()
    {
        Debug.Log("Start");

        //スワイプ判定の最低距離
        minSwipeDistX = 60f;
        minSwipeDistY = 60f;

		U_STATUS userStatus = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>()[0];
		userId = userStatus.USER_ID;

        // Both flags start cleared, so slides are allowed and isInitEnd stays false until InitLoad
        // completes.
        isInitEnd = false;
        isTapStatus = false;
    }

    /// <summary>
    /// Destroys each registered object and waits frame by frame until Unity reports it gone,
    /// because Destroy takes effect at the end of the frame. Only then is the list cleared. Callers
    /// must run it as a coroutine to see that wait.
    /// </summary>
    public IEnumerator ItemListFinalize()
	{
		foreach(UnityEngine.GameObject obj in ItemList)
		{
			Destroy(obj);
			while (obj) yield return 0;
		}
		ItemList.Clear();
	}

    void OnEnable()
    {
      
    }

	void OnDisable()
	{
        // Zeroing CostumeMax makes the next SetSort record the filtered count again.
        CostumeMax = 0;
        // SetEndDetails(true) closes any open detail windows. isSwipeEvent is cleared only when no
        // detail window was found.
        bool ret = SetEndDetails(true);
        if (ret)
        {
        }
        else
        {
            isSwipeEvent = false;
        }
	}

    #endregion

    /// <summary>
    /// Icons per page. Pagination, table building and the index math of every Set*ItemList use it.
    /// </summary>
    protected int PAGE_MAX = 15;

    #region Tables

    /// <summary>
    /// Icon caches for each container, keyed by ItemIcon001 to ItemIcon015. Table01, Table02 and
    /// Table03 belong to the containers named ItemListTable01, ItemListTable02 and ItemListTable03.
    /// Fillers choose the cache by container name, not by slot, because containers move between
    /// slots.
    /// </summary>
    Dictionary<string, UnityEngine.GameObject> Table02Objects = new Dictionary<string, UnityEngine.GameObject>();
    Dictionary<string, UnityEngine.GameObject> Table03Objects = new Dictionary<string, UnityEngine.GameObject>();
    Dictionary<string, UnityEngine.GameObject> Table01Objects = new Dictionary<string, UnityEngine.GameObject>();

    /// <summary>
    /// Image components of the same icons, kept under the same keys as the object caches.
    /// </summary>
    Dictionary<string, UnityEngine.UI.Image> Table02Sprites = new Dictionary<string, UnityEngine.UI.Image>();
    Dictionary<string, UnityEngine.UI.Image> Table03Sprites = new Dictionary<string, UnityEngine.UI.Image>();
    Dictionary<string, UnityEngine.UI.Image> Table01Sprites = new Dictionary<string, UnityEngine.UI.Image>();

    Dictionary<string, Sprite> ItemIconSprites = new Dictionary<string, Sprite>();

    #endregion

    /// <summary>
    /// Makes sure the container for a slot exists and holds PAGE_MAX icons, then invokes callback.
    /// While building, the matching isCreate*TableEnd flag is false. If the slot is already
    /// registered in ItemListTable, nothing is built and only the flag and callback run.
    /// </summary>
    public IEnumerator CreateItemTables(string Place, Action callback)
	{
		string ParentName = string.Empty;

		Vector3 pos;
		// Center uses ItemListTable02, Right uses ItemListTable03 and Left uses ItemListTable01.
		// Any other Place falls back to the center container without touching a creation flag.
		if (Place == ITEMLIST_POSITION_CENTER)
		{
			isCreateCenterTableEnd = false;
			ParentName = "ItemListTable02";
			pos = CenterPosition;
		}
		else if (Place == ITEMLIST_POSITION_RIGHT)
		{
			isCreateRightTableEnd = false;
			ParentName = "ItemListTable03";
			pos = RightPosition;
		}
		else if (Place == ITEMLIST_POSITION_LEFT)
		{
			isCreateLeftTableEnd = false;
			ParentName = "ItemListTable01";
			pos = LeftPosition;
		}
		else
		{
			ParentName = "ItemListTable02";
			pos = CenterPosition;
		}
		GameObject ParentObj;
		ItemListTable.TryGetValue(Place, out ParentObj);
		if (ParentObj == null)
		{
			// The container is found by scene name, so a missing object makes this line throw and
			// the callback never runs.
			ParentObj = GameObject.Find(ParentName).gameObject;

			for (int i = 0; i < PAGE_MAX; i++)
			{
				// 1ページ分のカードを作成する
				int Cnt = i + 1;
				// Names are padded to three digits: i of 0 gives ItemIcon001 and i of 14 gives
				// ItemIcon015. The Set*ItemList lookups depend on this format.
				string CloneName = "ItemIcon" + Cnt.ToString("D3");
					if (Place == ITEMLIST_POSITION_CENTER)
				{
					// Icons already cached under this name are reused, so calling again for a
					// container does not duplicate icons.
					if (!Table02Objects.ContainsKey(CloneName))
					{
						GameObject Clone = Instantiate(ListItemPrefab);
						Clone.SetActive(true);
						Clone.transform.SetParent(ParentObj.transform);
						Clone.transform.localScale = Vector3.one;
                        Clone.name = CloneName;
                        Table02Objects.Add(CloneName, Clone);
                        Table02Sprites.Add(CloneName, Clone.GetComponent<UnityEngine.UI.Image>());
                    }
				}
				else if (Place == ITEMLIST_POSITION_RIGHT)
				{
					if (!Table03Objects.ContainsKey(CloneName))
					{
						GameObject Clone = Instantiate(ListItemPrefab);
						Clone.SetActive(true);
						Clone.transform.SetParent(ParentObj.transform);
						Clone.transform.localScale = Vector3.one;
                        Clone.name = CloneName;
                        Table03Objects.Add(CloneName, Clone);
                        Table03Sprites.Add(CloneName, Clone.GetComponent<UnityEngine.UI.Image>());
                    }
                    // With a single page the side containers are hidden, since they would have
                    // nothing to show.
                    if (TotalPage == 1)
                    {
                        ParentObj.SetActive(false);
                    }
				}
				else if (Place == ITEMLIST_POSITION_LEFT)
				{
					if (!Table01Objects.ContainsKey(CloneName))
					{
						GameObject Clone = Instantiate(ListItemPrefab);
						Clone.SetActive(true);
						Clone.transform.SetParent(ParentObj.transform);
						Clone.transform.localScale = Vector3.one;
                        Clone.name = CloneName;
                        Table01Objects.Add(CloneName, Clone);
                        Table01Sprites.Add(CloneName, Clone.GetComponent<UnityEngine.UI.Image>());
                    }
                    if (TotalPage == 1)
                    {
                        ParentObj.SetActive(false);
                    }
				}
				while (CloneName == null) yield return 0;
				// The container is placed at its slot position once building starts. Set*ItemList
				// places it again before filling.
				ParentObj.transform.localPosition = pos;
            }
            // The slot is registered only after the loop, so later calls for the same Place skip
            // building.
            ItemListTable.Add(Place, ParentObj);
		}
        if (Place == ITEMLIST_POSITION_CENTER)
        {
            isCreateCenterTableEnd = true;
        }
        else if (Place == ITEMLIST_POSITION_RIGHT)
        {
            isCreateRightTableEnd = true;
        }
        else if (Place == ITEMLIST_POSITION_LEFT)
        {
            isCreateLeftTableEnd = true;
        }
        // No yield in this method is reached, so the callback runs in the same frame as the
        // StartCoroutine call that started it.
        callback();
    }

	/// <summary>
	/// Returns the user's owned items that pass the character and item-type filters, ordered by the
	/// chosen column. As side effects it sets CostumeMax (only when zero), isCostSort and
	/// OptionButtomLabel.
	/// </summary>
	public List<L_USER_AVATAR_ITEM> SetSort()
	{
        Debug.Log("SetSort");
		List<L_USER_AVATAR_ITEM> lAvatarItemList = new List<L_USER_AVATAR_ITEM>();
		List<L_USER_AVATAR_ITEM> lAvatarItem = new List<L_USER_AVATAR_ITEM>();
		Dictionary<string, object> getAvatarItemWhere = new Dictionary<string, object>();
		List<int> targetCharactorids = new List<int>();
		{
			// The seven SortCharacter flags map to character ids 1 through 6 and 20. A flag counts
			// only when it equals 1.
			if (costumeBoxSort.SortCharacter[0] == 1) targetCharactorids.Add(1);
			if (costumeBoxSort.SortCharacter[1] == 1) targetCharactorids.Add(2);
			if (costumeBoxSort.SortCharacter[2] == 1) targetCharactorids.Add(3);
			if (costumeBoxSort.SortCharacter[3] == 1) targetCharactorids.Add(4);
			if (costumeBoxSort.SortCharacter[4] == 1) targetCharactorids.Add(5);
			if (costumeBoxSort.SortCharacter[5] == 1) targetCharactorids.Add(6);
			if (costumeBoxSort.SortCharacter[6] == 1) targetCharactorids.Add(20);
		}
		// GetCharactarIdToTargetSetIds on the sibling MC_AvatarItem component turns character ids
		// into target set ids that items are matched against.
		int[] targetSetIds = GetComponent<MC_AvatarItem>().GetCharactarIdToTargetSetIds(targetCharactorids);
        // An empty result is replaced by a one-element array holding 0, so only items whose
        // TARGET_SET_ID is 0 can match.
        if (targetSetIds.Length == 0) targetSetIds = new int[1];
        List<int> avatarItemTypeIds = new List<int>();
        {
			// The third item flag selects both type 3 and type 4. With no flag set the list holds
			// only 0, so only items of type 0 can match.
			if (costumeBoxSort.SortItme[0] == 1) avatarItemTypeIds.Add(1);
			if (costumeBoxSort.SortItme[1] == 1) avatarItemTypeIds.Add(2);
			if (costumeBoxSort.SortItme[2] == 1) {
				avatarItemTypeIds.Add(3);
				avatarItemTypeIds.Add(4);
			}
            if (avatarItemTypeIds.Count <= 0) avatarItemTypeIds.Add(0);
        }
		 lAvatarItem = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_ITEM>();
		foreach (L_USER_AVATAR_ITEM data in lAvatarItem)
		{
            // An item is kept only when both its target set and its item type are in the selected
            // lists.
            if (Array.IndexOf(targetSetIds, data.TARGET_SET_ID) != -1 &&
                avatarItemTypeIds.IndexOf(data.AVATAR_ITEM_TYPE) != -1)
			{
				lAvatarItemList.Add(data);
            }
		}
        // Keeps the count from the first call after a reset, so later filter changes do not alter
        // CostumeMax until OnDisable resets it.
        if(CostumeMax == 0)CostumeMax = lAvatarItemList.Count;

        Order order;
        // SortSetting 0 means ascending. Any other value means descending.
        if (costumeBoxSort.SortSetting == 0) order = Order.Asc; else order = Order.Desc;

        string OptionButtomText1 = Singleton<MC_CommonText>.getInstance.Get("Sort") + "\n";
        string OptionButtomText2 = string.Empty;
        isCostSort = false;
        // Each column sorts twice, first by AVATAR_ITEM_ID and then by the column key. The second
        // sort determines the final order. A SortColumn outside 0 to 3 leaves the filtered load
        // order and an empty second label part.
        switch (costumeBoxSort.SortColumn)
		{
			case 0:
                OptionButtomText2 = Singleton<MC_CommonText>.getInstance.Get("GotDateSort");
				if (order == Order.Asc)
				{
					lAvatarItemList.Sort((mca1, mca2) =>
					{
						return mca1.AVATAR_ITEM_ID - mca2.AVATAR_ITEM_ID;
					});
					// Final order is by record ID. Ascending puts ID 3 before ID 8.
					lAvatarItemList.Sort((mca1, mca2) =>
					{
						return mca1.ID - mca2.ID;
					});
				}
				else
				{
					lAvatarItemList.Sort((mca1, mca2) =>
					{
						return mca2.AVATAR_ITEM_ID - mca1.AVATAR_ITEM_ID;
					});
					lAvatarItemList.Sort((mca1, mca2) =>
					{
						return mca2.ID - mca1.ID;
					});
				}
				break;
		case 1:
                    OptionButtomText2 = Singleton<MC_CommonText>.getInstance.Get("Costume_Cost");
                    // Only the cost column sets isCostSort. Set*ItemList passes it to SetUiSprite.
                    isCostSort = true;
                    if (order == Order.Asc)
                    {
                    	lAvatarItemList.Sort((mca1, mca2) =>
                    	{
                    		return mca1.AVATAR_ITEM_ID - mca2.AVATAR_ITEM_ID;
                    	});
                    	lAvatarItemList.Sort((mca1, mca2) =>
                    	{
                    		return mca1.ITEM_COST - mca2.ITEM_COST;
                    	});
                    }
                    else
                    {
                    	lAvatarItemList.Sort((mca1, mca2) =>
                    	{
                    		return mca2.AVATAR_ITEM_ID - mca1.AVATAR_ITEM_ID;
                    	});
                    	lAvatarItemList.Sort((mca1, mca2) =>
                    	{
                    		return mca2.ITEM_COST - mca1.ITEM_COST;
                    	});
                    }
                    break;
            case 2:
                    OptionButtomText2 = Singleton<MC_CommonText>.getInstance.Get("Costume_Rank");
                    if (order == Order.Asc)
                    {
                    	lAvatarItemList.Sort((mca1, mca2) =>
                    	{
                    		return mca1.AVATAR_ITEM_ID - mca2.AVATAR_ITEM_ID;
                    	});
                    	lAvatarItemList.Sort((mca1, mca2) =>
                    	{
                    		return mca1.RANK - mca2.RANK;
                    	});
                    }
                    else
                    {
                    	lAvatarItemList.Sort((mca1, mca2) =>
                    	{
                    		return mca2.AVATAR_ITEM_ID - mca1.AVATAR_ITEM_ID;
                    	});
                    	lAvatarItemList.Sort((mca1, mca2) =>
                    	{
                    		return mca2.RANK - mca1.RANK;
                    	});
                    }
                    break;
            case 3:
                    OptionButtomText2 = Singleton<MC_CommonText>.getInstance.Get("Favorite");
                    if (order == Order.Asc)
                    {
                    	lAvatarItemList.Sort((mca1, mca2) =>
                    	{
                    		return mca1.AVATAR_ITEM_ID - mca2.AVATAR_ITEM_ID;
                    	});
                    	lAvatarItemList.Sort((mca1, mca2) =>
                    	{
                    		return mca1.FAVORITE - mca2.FAVORITE;
                    	});
                    }
                    else
                    {
                    	lAvatarItemList.Sort((mca1, mca2) =>
                    	{
                    		return mca2.AVATAR_ITEM_ID - mca1.AVATAR_ITEM_ID;
                    	});
                    	lAvatarItemList.Sort((mca1, mca2) =>
                    	{
                    		return mca2.FAVORITE - mca1.FAVORITE;
                    	});
                    }
                    break;
        }
        // The label is the localized Sort text, a line break, then the column name. InitLoad shows
        // it on the option button.
        OptionButtomLabel = OptionButtomText1 + OptionButtomText2;

        return lAvatarItemList;
    }

    protected List<M_AVATAR_ITEM> mAvatarItems = new List<M_AVATAR_ITEM>();
    protected List<M_AVATAR_ITEM> mSortItems = new List<M_AVATAR_ITEM>();
    List<L_USER_AVATAR_ITEM> vUserAvatarItem = new List<L_USER_AVATAR_ITEM>();
    Dictionary<int, L_USER_AVATAR_BOOK> lAvatarItemBooks = new Dictionary<int, L_USER_AVATAR_BOOK>();

    /// <summary>
    /// Master-data counterpart of SetSort for the AvatarBook scene. It filters all master items and
    /// the user's book records with the same rules, stores the book count in getItemCnt, and
    /// returns the filtered master items.
    /// </summary>
    public List<M_AVATAR_ITEM> SetSortMaster()
    {
        Debug.Log("SetSortMaster");
        List<M_AVATAR_ITEM> mAvatarItem = new List<M_AVATAR_ITEM>();
        List<M_AVATAR_ITEM> mAvatarItemList = new List<M_AVATAR_ITEM>();
        List<L_USER_AVATAR_BOOK> lAvatarItemList = new List<L_USER_AVATAR_BOOK>();
        Dictionary<string, object> getAvatarItemWhere = new Dictionary<string, object>();
        List<int> targetCharactorids = new List<int>();
        {
            if (costumeBoxSort.SortCharacter[0] == 1) targetCharactorids.Add(1);
            if (costumeBoxSort.SortCharacter[1] == 1) targetCharactorids.Add(2);
            if (costumeBoxSort.SortCharacter[2] == 1) targetCharactorids.Add(3);
            if (costumeBoxSort.SortCharacter[3] == 1) targetCharactorids.Add(4);
            if (costumeBoxSort.SortCharacter[4] == 1) targetCharactorids.Add(5);
            if (costumeBoxSort.SortCharacter[5] == 1) targetCharactorids.Add(6);
            if (costumeBoxSort.SortCharacter[6] == 1) targetCharactorids.Add(20);
        }
        int[] targetSetIds = GetComponent<MC_AvatarItem>().GetCharactarIdToTargetSetIds(targetCharactorids);
        if (targetSetIds.Length == 0) targetSetIds = new int[1];
        List<int> avatarItemTypeIds = new List<int>();
        {
            if (costumeBoxSort.SortItme[0] == 1) avatarItemTypeIds.Add(1);
            if (costumeBoxSort.SortItme[1] == 1) avatarItemTypeIds.Add(2);
            if (costumeBoxSort.SortItme[2] == 1)
            {
                avatarItemTypeIds.Add(3);
                avatarItemTypeIds.Add(4);
            }
            if (avatarItemTypeIds.Count <= 0) avatarItemTypeIds.Add(0);
        }
        mAvatarItem = Singleton<MC_LocalData>.getInstance.loadData<M_AVATAR_ITEM>();
        List<L_USER_AVATAR_BOOK> bookItemList = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_BOOK>();
        // A null result from loadData skips filtering and leaves the returned list empty.
        if (mAvatarItem != null) foreach (M_AVATAR_ITEM data in mAvatarItem)
        {
            if (Array.IndexOf(targetSetIds, data.TARGET_SET_ID) != -1 &&
                avatarItemTypeIds.IndexOf(data.AVATAR_ITEM_TYPE) != -1)
            {
                mAvatarItemList.Add(data);
            }
        }
        if (bookItemList != null) foreach (L_USER_AVATAR_BOOK data in bookItemList)
        {
            if (Array.IndexOf(targetSetIds, data.TARGET_SET_ID) != -1 &&
                avatarItemTypeIds.IndexOf(data.AVATAR_ITEM_TYPE) != -1)
            {
                lAvatarItemList.Add(data);
            }
        }
        // Counts filtered book records, shown as the collected figure in the AvatarBook counter
        // text.
        getItemCnt = lAvatarItemList.Count;
        Order order;
        if (costumeBoxSort.SortSetting == 0) order = Order.Asc; else order = Order.Desc;
        string OptionButtomText1 = Singleton<MC_CommonText>.getInstance.Get("Sort") + "\n";
        string OptionButtomText2 = string.Empty;
        // Only column 0 sorts, by BOOK_ID. Every other column keeps the loaded order, yet the
        // label still names the costume id sort.
        switch (costumeBoxSort.SortColumn)
        {
            case 0:
                OptionButtomText2 = Singleton<MC_CommonText>.getInstance.Get("SortMenu_CostumeID");

                if (order == Order.Asc)
                {
                    mAvatarItemList.Sort((mca1, mca2) =>
                    {
                        return mca1.BOOK_ID - mca2.BOOK_ID;
                    });
                }
                else
                {
                    mAvatarItemList.Sort((mca1, mca2) =>
                    {
                        return mca2.BOOK_ID - mca1.BOOK_ID;
                    });
                }
                break;
        default:
                OptionButtomText2 = Singleton<MC_CommonText>.getInstance.Get("SortMenu_CostumeID");
                break;
        }
        OptionButtomLabel = OptionButtomText1 + OptionButtomText2;

        return mAvatarItemList;
    }

    /// <summary>
    /// Writes the page indicator as current over total. For example, page 2 of 5 shows 2/5.
    /// </summary>
    private void chengePageInfo()
    {
        gameObject.transform.FindChild("CostumeListPageInfo").transform.FindChild("Text").GetComponent<Text>().text = nowPage + "/" + TotalPage;
    }

    /// <summary>
    /// Ceiling division with a floor of 1. 31 items give 31/15 = 2 with remainder 1, so 3 pages. 30
    /// items give exactly 2, and 0 items still give 1.
    /// </summary>
    private int SetPageInfo(int dataCnt)
    {
        int TotalPage = dataCnt / PAGE_MAX;
        int Reminder = dataCnt % PAGE_MAX;
        if (Reminder > 0) TotalPage += 1;
        if (TotalPage == 0) TotalPage = 1;
        return TotalPage;
    }
    public bool isReloadInit = false;
    public bool isDontMove = false;
    public bool isRankUpNext = false;
    /// <summary>
    /// Loads the data and fills the center page, then after a 0.5 second pause builds and fills the
    /// side pages. isTapStatus is cleared only at the very end, so slides stay blocked until the
    /// side pages are prepared.
    /// </summary>
    public IEnumerator InitLoad()
    {
        isInitEnd = false;
        GameObject uiRoot = gameObject;
        // On a reload the left container is hidden and the whole view is moved 10000 units right,
        // so the page refill happens off screen. It is tweened back later.
        if (isReloadInit)
        {
            Vector3 orgPos = Vector3.zero;
            orgPos = uiRoot.transform.localPosition;
            GameObject lObj;
            ItemListTable.TryGetValue(ITEMLIST_POSITION_LEFT, out lObj);
            if(lObj != null)
            lObj.SetActive(false);
            uiRoot.transform.localPosition = new Vector3(10000, 0, 0);
        }
        int MaxItem = 0;
        // COSTUME_MAX of the first status row is the capacity shown in the non-book counter.
        U_STATUS userStatus = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>()[0];
        int UserMax = userStatus.COSTUME_MAX;
        // SetSort runs in both scenes. In the AvatarBook scene SetSortMaster runs after it and
        // replaces OptionButtomLabel.
        vUserAvatarItem = SetSort();
        //表示中の3ページ分のデータを持ってくる
        if (sSceneName == SceneNames.AvatarBook)
        {
            mAvatarItems = SetSortMaster();
            MaxItem = mAvatarItems.Count;
        }
        else
        {
            MaxItem = vUserAvatarItem.Count;
        }
        TotalPage = SetPageInfo(MaxItem);
        SetButtonAction(true);
        if (sSceneName == SceneNames.AvatarBook)
        {
            // Book records are indexed before the center fill, because the master fillers look
            // each item up in lAvatarItemBooks.
            GetAvatarItemBook();
            SetCenterItemList(mAvatarItems);
        }
        else
        {
            SetCenterItemList(vUserAvatarItem);
        }
        while (!isCenterEnd) yield return 0;
        if (sSceneName == SceneNames.AvatarBook)
        {
            // Book counter text: the collected count over the filtered master count. For example,
            // 12 collected of 80 listed gives the localized prefix followed by 12/80.
            gameObject.transform.FindChild("Costume_Number_Background").transform.FindChild("Text").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Costume_BookColects") + getItemCnt + "/" + MaxItem;
        }
        else
        {
            gameObject.transform.FindChild("Costume_Number_Background").transform.FindChild("Text").GetComponent<Text>().text = Singleton<MC_CommonText>.getInstance.Get("Costume_ItemNum") + MaxItem + "/" + UserMax;
        }
        chengePageInfo();
        if (isReloadInit)
        {
            // Waiting one frame lets the refilled page settle before the view is tweened back from
            // its off-screen x.
            yield return 0;
            if (!isDontMove)
            {
                // リセット
                iTween.Init(uiRoot);

                // 0.2秒かけて移動
                iTween.MoveTo(uiRoot, iTween.Hash("x", 0f, "easeType", iTween.EaseType.easeOutExpo, "time", 0.2));
            }
            // The reload flag is cleared here so the next InitLoad runs normally, and the left
            // container hidden earlier is shown again.
            isReloadInit = false;
            GameObject lObj;
            ItemListTable.TryGetValue(ITEMLIST_POSITION_LEFT, out lObj);
            if (lObj != null)
                lObj.SetActive(true);
        }

        // isInitEnd turns true before the 0.5 second wait, so the center page is usable while the
        // side pages are still pending.
        isInitEnd = true;
        yield return new WaitForSeconds(0.5f);
        //他のテーブルを作成しておく
        if (!isRankUpNext)
        {
            GameObject _goNaviBar = gameObject.transform.FindChild("NavigationBar").gameObject;
            GameObject _goOptionBtn = _goNaviBar.transform.FindChild("OptionButton").gameObject;
            _goOptionBtn.transform.FindChild("Text").GetComponent<Text>().text = OptionButtomLabel;
        }
        // isRankUpNext skips the option button label update for this one load only and is then
        // cleared.
        isRankUpNext = false;
        // Right and left tables are built through CreateItemTables, whose callbacks fill them with
        // the next and previous pages from the lists loaded above.
        StartCoroutine(CreateItemTables(ITEMLIST_POSITION_RIGHT, () =>
        {
            if (sSceneName == SceneNames.AvatarBook)
            {
                SetRightItemList(mAvatarItems);
            }
            else
            {
                SetRightItemList(vUserAvatarItem);
            }
        }));

        StartCoroutine(CreateItemTables(ITEMLIST_POSITION_LEFT, () =>
        {
            if (sSceneName == SceneNames.AvatarBook)
            {
                SetLeftItemList(mAvatarItems);
            }
            else
            {
                SetLeftItemList(vUserAvatarItem);
            }
        }));

        isTapStatus = false;
    }

    //UIに画像を適応するのみ
    public virtual IEnumerator SetUiSprite(GameObject Obj, L_USER_AVATAR_ITEM vAvatarItem, Sprite image, bool isCostSort)
    {
        yield return 0;
    }
    /// <summary>
    /// These base overloads only wait a frame and draw nothing. A derived class can override them
    /// to apply the icon visuals. Each filler starts one per shown icon, passing the item and
    /// either the sprite and cost flag or the matching book record.
    /// </summary>
    public virtual IEnumerator SetUiSprite(GameObject Obj, M_AVATAR_ITEM vAvatarItem, Sprite image, bool isCostSort)
    {
        yield return 0;
    }
    public virtual IEnumerator SetUiSprite(GameObject Obj, M_AVATAR_ITEM mItem, L_USER_AVATAR_BOOK uBook)
    {
        yield return 0;
    }
    //並び替えオープンクラス
    public void OnOptionButtonClick()
    {
        // Setting isTapStatus blocks page slides while the sort menu is open. SetSortMenuClose
        // releases it.
        isTapStatus = true;
        GameObject parentObj = this.gameObject;
        CostumeBoxSortMenu = Instantiate(SortBoxPrefab) as GameObject;
        // The menu receives this object's name in pageParent and is parented under this object,
        // then shifted 45 units down from its local position.
        CostumeBoxSortMenu.GetComponent<AvatarBoxSortMenu>().pageParent = this.gameObject.name;
        CostumeBoxSortMenu.name = "AvatarBoxSortMenu";
        CostumeBoxSortMenu.SetActive(true);
        CostumeBoxSortMenu.transform.SetParent(parentObj.transform);
        CostumeBoxSortMenu.transform.localScale = Vector3.one;
        CostumeBoxSortMenu.transform.localPosition -= new Vector3(0,45,0);
    }

    //ソートメニュー閉じる
    public void SetSortMenuClose(bool isSort)
    {
        if (isSort) { 
        isReloadInit = true;
            nowPage = 1;
            StartCoroutine(InitLoad());
        }
        else
        {
            isTapStatus = false;
        }

        

        Destroy(CostumeBoxSortMenu);
    }

    #region TableSprite

    private GameObject CostumeBoxSortMenu;

    #endregion

    #region Utils

    /// <summary>
    /// Pads num to two digits after name. For example, Icon with 7 gives Icon07 and Icon with 12
    /// gives Icon12.
    /// </summary>
    private string GetNumName(string name, int num)
    {
        if (num >= 10)
        {
            name += num;
        }
        else
        {
            name = name + "0" + num;
        }
        return name;
    }

    #endregion

    #region Methods

    /// <summary>
    /// True once InitLoad has filled and labelled the center page, and false during Start and while
    /// InitLoad is running.
    /// </summary>
    public bool isInitEnd = false;

    /// <summary>
    /// Fills whichever container holds the Center slot with page nowPage of owned items. Icons past
    /// the end of the data are hidden and missing icons are created. The Center slot must already
    /// be registered in ItemListTable, or the name lookup throws.
    /// </summary>
    private void SetCenterItemList(List<L_USER_AVATAR_ITEM> lAvatarItemDatas)
	{
        isCenterEnd = false;
        AssetBundle assetBundle = null;
		Sprite image = null;

		// Start index and remaining count. With 40 items on page 3, CNT is 30 and overLoop is 10,
		// so slots 0 to 9 show items 30 to 39 and slots 10 to 14 are hidden.
		int CNT = PAGE_MAX * (nowPage - 1);
		int overLoop = lAvatarItemDatas.Count - (PAGE_MAX * (nowPage - 1));
        
		GameObject PageObj;
		//次のテーブルを探す
		ItemListTable.TryGetValue(ITEMLIST_POSITION_CENTER, out PageObj);

		for (int i = 0; i < PAGE_MAX; i++)
        {
			//構成するItemの名称を出しなおす
			int Cnt = i + 1;
			string ObjName = "ItemIcon" + Cnt.ToString("D3");

			GameObject Table;
			UnityEngine.UI.Image icon;
			// The icon cache is chosen by the container's own name, because the container in the
			// Center slot changes after each slide.
			if (PageObj.name == "ItemListTable02")
			{
				Table02Objects.TryGetValue(ObjName, out Table);
				Table02Sprites.TryGetValue(ObjName, out icon);
			}
			else if (PageObj.name == "ItemListTable03")
			{
				Table03Objects.TryGetValue(ObjName, out Table);
				Table03Sprites.TryGetValue(ObjName, out icon);
			}
			else
			{
				Table01Objects.TryGetValue(ObjName, out Table);
				Table01Sprites.TryGetValue(ObjName, out icon);
			}
			if (i >= overLoop)
            {
				if (Table != null)
				{
					Table.SetActive(false);
				}
			}
			else
			{
                if (Table != null) Table.SetActive(true);
                // Creates and caches an icon only when the container has none under this name yet,
                // so later fills reuse it.
                if (Table == null)
                {
                    Table = Instantiate(ListItemPrefab);
                    Table.name = ObjName;
                    Table.SetActive(true);

                    Table.transform.SetParent(PageObj.transform);
                    Table.transform.localScale = Vector3.one;

                    icon = Table.GetComponent<UnityEngine.UI.Image>();
                    if (PageObj.name == "ItemListTable02")
                    {
                        Table02Objects.Add(ObjName, Table);
                        Table02Sprites.Add(ObjName, icon);
                    }
                    else if (PageObj.name == "ItemListTable03")
                    {
                        Table03Objects.Add(ObjName, Table);
                        Table03Sprites.Add(ObjName, icon);
                    }
                    else
                    {
                        Table01Objects.Add(ObjName, Table);
                        Table01Sprites.Add(ObjName, icon);
                    }
                }

				// Owned-item icons carry the user record ID, while the master fillers store
				// AVATAR_ITEM_ID instead.
				Table.GetComponent<AvatarBoxItem>().ItemId = lAvatarItemDatas[CNT].ID;
				Table.GetComponent<AvatarBoxItem>().ParentSceneName = this.gameObject.name;
				Table.GetComponent<AvatarBoxItem>().avatarParentScene = this.gameObject;
                // Listeners are rebound each fill, so a reused icon reports its current item.
                AddEvent(Table);

				Sprite sprite = null;
				string assetPath = lAvatarItemDatas[CNT].ICON_ASSET_PATH;
                string assetName = string.Empty;
                // Items at their maximum rank use the Max variant. For example, item 1203 at rank
                // 5 of 5 gives 1203_Max_Icon, otherwise 1203_Icon.
                if (lAvatarItemDatas[CNT].RANK == lAvatarItemDatas[CNT].MAX_RANK)
                {
                    assetName = lAvatarItemDatas[CNT].AVATAR_ITEM_ID.ToString() + "_Max_Icon";
                }
                else
                {
                    assetName = lAvatarItemDatas[CNT].AVATAR_ITEM_ID.ToString() + "_Icon";
                }
                Table.GetComponent<MC_AvatarIcon>().setup(lAvatarItemDatas[CNT].AVATAR_ITEM_ID.ToString(), assetName, this.sSceneName);
                StartCoroutine(SetUiSprite(Table, lAvatarItemDatas[CNT], sprite, isCostSort));

				CNT++;
			}
		}	
		isCenterEnd = true;
    }

    /// <summary>
    /// Fills the Right-slot container with page nowPage + 1. On the last page it returns without
    /// changing that container and marks the step done.
    /// </summary>
    private void SetRightItemList(List<L_USER_AVATAR_ITEM> lAvatarItemDatas)
    {
		//オーバする分は、前ページから引っ張ってくる
		AssetBundle assetBundle = null;
		Sprite image = null;

		if (nowPage == TotalPage)
		{
			isRightEnd = true;
			return;
		}
		else
		{
			isRightEnd = false;
		}

		// With 40 items and nowPage 2, CNT is 30 and overLoop is 10, so page 3 shows ten icons and
		// hides five.
		int CNT = PAGE_MAX * nowPage;
		int overLoop = lAvatarItemDatas.Count - (PAGE_MAX * nowPage);

		GameObject PageObj;
		//次のテーブルを探す
		ItemListTable.TryGetValue(ITEMLIST_POSITION_RIGHT, out PageObj);
		// The container is snapped back to the right position before filling, since it may have
		// been the center or left container before a slide.
		PageObj.transform.localPosition = RightPosition;

		for (int j = 0; j < PAGE_MAX; j++)
        {
			//構成するItemの名称を出しなおす

			int Cnt = j + 1;
			string ObjName1 =  "ItemIcon" + Cnt.ToString("D3");
			GameObject Table = null;
			UnityEngine.UI.Image icon;
			if (PageObj.name == "ItemListTable02")
			{
				Table02Objects.TryGetValue(ObjName1, out Table);
				Table02Sprites.TryGetValue(ObjName1, out icon);
			}
			else if (PageObj.name == "ItemListTable03")
			{
				Table03Objects.TryGetValue(ObjName1, out Table);
				Table03Sprites.TryGetValue(ObjName1, out icon);
			}
			else
			{
				Table01Objects.TryGetValue(ObjName1, out Table);
				Table01Sprites.TryGetValue(ObjName1, out icon);
			}
			if (j >= overLoop)
            {
				if (Table != null)
				{
					Table.SetActive(false);
				}
			}
			else
            {
                if (Table != null) Table.SetActive(true);
                if (Table == null)
                {
                    Table = Instantiate(ListItemPrefab);
                    Table.name = ObjName1;
                    Table.SetActive(true);

                    Table.transform.SetParent(PageObj.transform);
                    Table.transform.localScale = Vector3.one;

                    icon = Table.GetComponent<UnityEngine.UI.Image>();
                    if (PageObj.name == "ItemListTable02")
                    {
                        Table02Objects.Add(ObjName1, Table);
                        Table02Sprites.Add(ObjName1, icon);
                    }
                    else if (PageObj.name == "ItemListTable03")
                    {
                        Table03Objects.Add(ObjName1, Table);
                        Table03Sprites.Add(ObjName1, icon);
                    }
                    else
                    {
                        Table01Objects.Add(ObjName1, Table);
                        Table01Sprites.Add(ObjName1, icon);
                    }
                }

				Table.GetComponent<AvatarBoxItem>().ItemId = lAvatarItemDatas[CNT].ID;
				Table.GetComponent<AvatarBoxItem>().ParentSceneName = this.gameObject.name;
				Table.GetComponent<AvatarBoxItem>().avatarParentScene = this.gameObject;
				AddEvent(Table);

                string assetPath = lAvatarItemDatas[CNT].ICON_ASSET_PATH;
                string assetName = string.Empty;
                if (lAvatarItemDatas[CNT].RANK == lAvatarItemDatas[CNT].MAX_RANK)
                {
                    assetName = lAvatarItemDatas[CNT].AVATAR_ITEM_ID.ToString() + "_Max_Icon";
                }
                else
                {
                    assetName = lAvatarItemDatas[CNT].AVATAR_ITEM_ID.ToString() + "_Icon";
                }
                Table.GetComponent<MC_AvatarIcon>().setup(lAvatarItemDatas[CNT].AVATAR_ITEM_ID.ToString(), assetName, this.sSceneName);
                StartCoroutine(SetUiSprite(Table, lAvatarItemDatas[CNT], image, isCostSort));

				CNT++;
			}

		}
		isRightEnd = true;
	}

	/// <summary>
	/// Fills the Left-slot container with page nowPage - 1. On page 1 it returns without changes
	/// and marks the step done.
	/// </summary>
	private void SetLeftItemList(List<L_USER_AVATAR_ITEM> lAvatarItemDatas)
    {
		//オーバする分は、前ページから引っ張ってくる
		AssetBundle assetBundle = null;
		Sprite image = null;

		if (nowPage == 1)
		{
			isLeftEnd = true;
			return;
		}
		else
		{
			isLeftEnd = false;
		}

		// Two pages back from nowPage gives the start. For nowPage 3 with 40 items, CNT is 15 and
		// overLoop is 25, so all fifteen slots show items 15 to 29.
		int CNT = PAGE_MAX * (nowPage - 2);
		int overLoop = lAvatarItemDatas.Count - (PAGE_MAX * (nowPage - 2));

		GameObject PageObj;
		//次のテーブルを探す
		ItemListTable.TryGetValue(ITEMLIST_POSITION_LEFT, out PageObj);
		PageObj.transform.localPosition = LeftPosition;
		for (int j = 0; j < PAGE_MAX; j++)
        {
			//構成するItemの名称を出しなおす
			int Cnt = j + 1;
			string ObjName1 =  "ItemIcon" + Cnt.ToString("D3");
			GameObject Table;
			UnityEngine.UI.Image icon;
			if (PageObj.name == "ItemListTable02")
			{
				Table02Objects.TryGetValue(ObjName1, out Table);
				Table02Sprites.TryGetValue(ObjName1, out icon);
			}
			else if (PageObj.name == "ItemListTable03")
			{
				Table03Objects.TryGetValue(ObjName1, out Table);
				Table03Sprites.TryGetValue(ObjName1, out icon);
			}
			else
			{
				Table01Objects.TryGetValue(ObjName1, out Table);
				Table01Sprites.TryGetValue(ObjName1, out icon);
			}
			if (j >= overLoop)
            {
				if (Table != null)
				{
					Table.SetActive(false);
				}
			}
			else
            {
                if (Table != null) Table.SetActive(true);
				//アイコンが存在する場合は使いまわす
					if (Table == null)
                {
                    Table = Instantiate(ListItemPrefab);
                    Table.name = ObjName1;
                    Table.SetActive(true);

                    Table.transform.SetParent(PageObj.transform);
                    Table.transform.localScale = Vector3.one;

                    icon = Table.GetComponent<UnityEngine.UI.Image>();
                    if (PageObj.name == "ItemListTable02")
                    {
                        Table02Objects.Add(ObjName1, Table);
                        Table02Sprites.Add(ObjName1, icon);
                    }
                    else if (PageObj.name == "ItemListTable03")
                    {
                        Table03Objects.Add(ObjName1, Table);
                        Table03Sprites.Add(ObjName1, icon);
                    }
                    else
                    {
                        Table01Objects.Add(ObjName1, Table);
                        Table01Sprites.Add(ObjName1, icon);
                    }
                }

				Table.GetComponent<AvatarBoxItem>().ItemId = lAvatarItemDatas[CNT].ID;
				Table.GetComponent<AvatarBoxItem>().ParentSceneName = this.gameObject.name;
				Table.GetComponent<AvatarBoxItem>().avatarParentScene = this.gameObject;
				AddEvent(Table);
                string assetPath = lAvatarItemDatas[CNT].ICON_ASSET_PATH;
                string assetName = string.Empty;
                if (lAvatarItemDatas[CNT].RANK == lAvatarItemDatas[CNT].MAX_RANK)
                {
                    assetName = lAvatarItemDatas[CNT].AVATAR_ITEM_ID.ToString() + "_Max_Icon";
                }
                else
                {
                    assetName = lAvatarItemDatas[CNT].AVATAR_ITEM_ID.ToString() + "_Icon";
                }
                Table.GetComponent<MC_AvatarIcon>().setup(lAvatarItemDatas[CNT].AVATAR_ITEM_ID.ToString(), assetName, this.sSceneName);
                StartCoroutine(SetUiSprite(Table, lAvatarItemDatas[CNT], image,isCostSort));
				CNT++;
			}
		}
		isLeftEnd = true;
	}


	#endregion
	#region SetBook


    /// <summary>
    /// Master-item version of the center fill used in the AvatarBook scene. It uses the same paging
    /// math, stores AVATAR_ITEM_ID in the icon and always requests the plain _Icon asset.
    /// </summary>
    private void SetCenterItemList(List<M_AVATAR_ITEM> mAvatarItem)
	{
        isCenterEnd = false;
		AssetBundle assetBundle = null;
		Sprite image = null;

		int CNT = PAGE_MAX * (nowPage - 1);
		int overLoop = mAvatarItem.Count - (PAGE_MAX * (nowPage - 1));
		GameObject PageObj;
		//次のテーブルを探す
		ItemListTable.TryGetValue(ITEMLIST_POSITION_CENTER, out PageObj);

		for (int i = 0; i < PAGE_MAX; i++)
        {
			//構成するItemの名称を出しなおす
			int Cnt = i + 1;
			string ObjName = "ItemIcon" + Cnt.ToString("D3");

			GameObject Table;
			UnityEngine.UI.Image icon;
			if (PageObj.name == "ItemListTable02")
			{
				Table02Objects.TryGetValue(ObjName, out Table);
				Table02Sprites.TryGetValue(ObjName, out icon);
			}
			else if (PageObj.name == "ItemListTable03")
			{
				Table03Objects.TryGetValue(ObjName, out Table);
				Table03Sprites.TryGetValue(ObjName, out icon);
			}
			else
			{
				Table01Objects.TryGetValue(ObjName, out Table);
				Table01Sprites.TryGetValue(ObjName, out icon);
			}
			if (i >= overLoop)
            {
				if (Table != null)
				{
					Table.SetActive(false);
				}
			}
			else{
                if (Table != null) Table.SetActive(true);
                if (Table == null)
                {
                    Table = Instantiate(ListItemPrefab);
                    Table.name = ObjName;
                    Table.SetActive(true);

                    Table.transform.SetParent(PageObj.transform);
                    Table.transform.localScale = Vector3.one;

                    icon = Table.GetComponent<UnityEngine.UI.Image>();
                    if (PageObj.name == "ItemListTable02")
                    {
                        Table02Objects.Add(ObjName, Table);
                        Table02Sprites.Add(ObjName, icon);
                    }
                    else if (PageObj.name == "ItemListTable03")
                    {
                        Table03Objects.Add(ObjName, Table);
                        Table03Sprites.Add(ObjName, icon);
                    }
                    else
                    {
                        Table01Objects.Add(ObjName, Table);
                        Table01Sprites.Add(ObjName, icon);
                    }
                }

				Table.GetComponent<AvatarBoxItem>().ItemId = mAvatarItem[CNT].AVATAR_ITEM_ID;
				Table.GetComponent<AvatarBoxItem>().ParentSceneName = this.gameObject.name;
				Table.GetComponent<AvatarBoxItem>().avatarParentScene = this.gameObject;
                AddEvent(Table);

                Sprite sprite = null;
				string assetPath = mAvatarItem[CNT].ICON_ASSET_PATH;
                string assetName = string.Empty;
                assetName = mAvatarItem[CNT].AVATAR_ITEM_ID.ToString() + "_Icon";
                if(mAvatarItem[CNT]!= null) Table.GetComponent<MC_AvatarIcon>().setup(mAvatarItem[CNT].AVATAR_ITEM_ID.ToString(), assetName, this.sSceneName);
                else Table.SetActive(false);
                // TryGetValue overwrites lBook, so it ends up null for items the user has no book
                // record for. SetUiSprite receives that null.
                L_USER_AVATAR_BOOK lBook = new L_USER_AVATAR_BOOK();
                lAvatarItemBooks.TryGetValue(mAvatarItem[CNT].AVATAR_ITEM_ID, out lBook);
                StartCoroutine(SetUiSprite(Table, mAvatarItem[CNT], lBook));

				CNT++;
			}
		}
		isCenterEnd = true;
	}

    /// <summary>
    /// Master-item version of the right fill. It returns early on the last page, exactly like the
    /// owned-item version.
    /// </summary>
    private void SetRightItemList(List<M_AVATAR_ITEM> mAvatarItem)
    {
        //オーバする分は、前ページから引っ張ってくる
        AssetBundle assetBundle = null;
        Sprite image = null;

        if (nowPage == TotalPage)
        {
            isRightEnd = true;
            return;
        }
        else
        {
            isRightEnd = false;
        }

        // For nowPage 1 with 20 master items, CNT is 15 and overLoop is 5, so the right page shows
        // items 15 to 19.
        int CNT = PAGE_MAX * nowPage;
        int overLoop = mAvatarItem.Count - (PAGE_MAX * nowPage);

        GameObject PageObj;
        //次のテーブルを探す
        ItemListTable.TryGetValue(ITEMLIST_POSITION_RIGHT, out PageObj);
        PageObj.transform.localPosition = RightPosition;

        for (int j = 0; j < PAGE_MAX; j++)
        {
            //構成するItemの名称を出しなおす

            int Cnt = j + 1;
            string ObjName1 = "ItemIcon" + Cnt.ToString("D3");
            GameObject Table = null;
            UnityEngine.UI.Image icon;
            if (PageObj.name == "ItemListTable02")
            {
                Table02Objects.TryGetValue(ObjName1, out Table);
                Table02Sprites.TryGetValue(ObjName1, out icon);
            }
            else if (PageObj.name == "ItemListTable03")
            {
                Table03Objects.TryGetValue(ObjName1, out Table);
                Table03Sprites.TryGetValue(ObjName1, out icon);
            }
            else
            {
                Table01Objects.TryGetValue(ObjName1, out Table);
                Table01Sprites.TryGetValue(ObjName1, out icon);
            }
            if (j >= overLoop)
            {
                if (Table != null)
                {
                    Table.SetActive(false);
                }
            }
            else
            {
                if (Table != null) Table.SetActive(true);
                if (Table == null)
                {
                    Table = Instantiate(ListItemPrefab);
                    Table.name = ObjName1;
                    Table.SetActive(true);

                    Table.transform.SetParent(PageObj.transform);
                    Table.transform.localScale = Vector3.one;

                    icon = Table.GetComponent<UnityEngine.UI.Image>();
                    if (PageObj.name == "ItemListTable02")
                    {
                        Table02Objects.Add(ObjName1, Table);
                        Table02Sprites.Add(ObjName1, icon);
                    }
                    else if (PageObj.name == "ItemListTable03")
                    {
                        Table03Objects.Add(ObjName1, Table);
                        Table03Sprites.Add(ObjName1, icon);
                    }
                    else
                    {
                        Table01Objects.Add(ObjName1, Table);
                        Table01Sprites.Add(ObjName1, icon);
                    }
                }

                Table.GetComponent<AvatarBoxItem>().ItemId = mAvatarItem[CNT].AVATAR_ITEM_ID;
                Table.GetComponent<AvatarBoxItem>().ParentSceneName = this.gameObject.name;
                Table.GetComponent<AvatarBoxItem>().avatarParentScene = this.gameObject;
                AddEvent(Table);

                string assetPath = mAvatarItem[CNT].ICON_ASSET_PATH;
                string assetName = string.Empty;
                assetName = mAvatarItem[CNT].AVATAR_ITEM_ID.ToString() + "_Icon";
                Table.GetComponent<MC_AvatarIcon>().setup(mAvatarItem[CNT].AVATAR_ITEM_ID.ToString(), assetName, this.sSceneName);
                L_USER_AVATAR_BOOK lBook = new L_USER_AVATAR_BOOK();
                // Book records come from lAvatarItemBooks, which GetAvatarItemBook fills during
                // InitLoad.
                lAvatarItemBooks.TryGetValue(mAvatarItem[CNT].AVATAR_ITEM_ID, out lBook);
                StartCoroutine(SetUiSprite(Table, mAvatarItem[CNT], lBook));
                
                CNT++;
            }

        }
        isRightEnd = true;
    }

    /// <summary>
    /// Master-item version of the left fill. It does nothing on page 1 and otherwise shows page
    /// nowPage - 1.
    /// </summary>
    private void SetLeftItemList(List<M_AVATAR_ITEM> mAvatarItem)
    {
        //オーバする分は、前ページから引っ張ってくる
        AssetBundle assetBundle = null;
        Sprite image = null;

        if (nowPage == 1)
        {
            isLeftEnd = true;
            return;
        }
        else
        {
            isLeftEnd = false;
        }

        int CNT = PAGE_MAX * (nowPage - 2);
        int overLoop = mAvatarItem.Count - (PAGE_MAX * (nowPage - 2));

        GameObject PageObj;
        //次のテーブルを探す
        ItemListTable.TryGetValue(ITEMLIST_POSITION_LEFT, out PageObj);
        PageObj.transform.localPosition = LeftPosition;
        for (int j = 0; j < PAGE_MAX; j++)
        {
            //構成するItemの名称を出しなおす
            int Cnt = j + 1;
            string ObjName1 = "ItemIcon" + Cnt.ToString("D3");
            GameObject Table;
            UnityEngine.UI.Image icon;
            if (PageObj.name == "ItemListTable02")
            {
                Table02Objects.TryGetValue(ObjName1, out Table);
                Table02Sprites.TryGetValue(ObjName1, out icon);
            }
            else if (PageObj.name == "ItemListTable03")
            {
                Table03Objects.TryGetValue(ObjName1, out Table);
                Table03Sprites.TryGetValue(ObjName1, out icon);
            }
            else
            {
                Table01Objects.TryGetValue(ObjName1, out Table);
                Table01Sprites.TryGetValue(ObjName1, out icon);
            }
            if (j >= overLoop)
            {
                if (Table != null)
                {
                    Table.SetActive(false);
                }
            }
            else
            {
                if (Table != null) Table.SetActive(true);
                //アイコンが存在する場合は使いまわす
                if (Table == null)
                {
                    Table = Instantiate(ListItemPrefab);
                    Table.name = ObjName1;
                    Table.SetActive(true);

                    Table.transform.SetParent(PageObj.transform);
                    Table.transform.localScale = Vector3.one;

                    icon = Table.GetComponent<UnityEngine.UI.Image>();
                    if (PageObj.name == "ItemListTable02")
                    {
                        Table02Objects.Add(ObjName1, Table);
                        Table02Sprites.Add(ObjName1, icon);
                    }
                    else if (PageObj.name == "ItemListTable03")
                    {
                        Table03Objects.Add(ObjName1, Table);
                        Table03Sprites.Add(ObjName1, icon);
                    }
                    else
                    {
                        Table01Objects.Add(ObjName1, Table);
                        Table01Sprites.Add(ObjName1, icon);
                    }
                }

                Table.GetComponent<AvatarBoxItem>().ItemId = mAvatarItem[CNT].AVATAR_ITEM_ID;
                Table.GetComponent<AvatarBoxItem>().ParentSceneName = this.gameObject.name;
                Table.GetComponent<AvatarBoxItem>().avatarParentScene = this.gameObject;
                AddEvent(Table);
                string assetPath = mAvatarItem[CNT].ICON_ASSET_PATH;
                string assetName = string.Empty;
                assetName = mAvatarItem[CNT].AVATAR_ITEM_ID.ToString() + "_Icon";
                Table.GetComponent<MC_AvatarIcon>().setup(mAvatarItem[CNT].AVATAR_ITEM_ID.ToString(), assetName, this.sSceneName);
                L_USER_AVATAR_BOOK lBook = new L_USER_AVATAR_BOOK();
                lAvatarItemBooks.TryGetValue(mAvatarItem[CNT].AVATAR_ITEM_ID, out lBook);
                StartCoroutine(SetUiSprite(Table, mAvatarItem[CNT], lBook));
                CNT++;
            }
        }
        isLeftEnd = true;
    }
    #endregion
    #region ItemClick

    /// <summary>
    /// Clears both listener lists before adding, so refilling a reused icon does not stack
    /// handlers. A short tap calls ShortTap and a long press calls LongTap on the icon's
    /// AvatarBoxItem. The object must carry Button, LongPress and AvatarBoxItem components.
    /// </summary>
    public void AddEvent(GameObject obj)
    {
        obj.GetComponent<Button>().onClick.RemoveAllListeners();
        obj.GetComponent<LongPress>().onLongPress.RemoveAllListeners();
        obj.GetComponent<Button>().onClick.AddListener(() =>
        {
            obj.GetComponent<AvatarBoxItem>().ShortTap(obj);
        });
        obj.GetComponent<LongPress>().onLongPress.AddListener(() =>
        {
            obj.GetComponent<AvatarBoxItem>().LongTap(obj);
        });
    }
    #endregion
    #region ItemList

    /// <summary>
    /// Objects added here are destroyed later by ItemListFinalize.
    /// </summary>
    public void AddItemList(GameObject obj)
	{
		ItemList.Add(obj);
	}
    #endregion

    /// <summary>
    /// 現在ひらいている されている衣装詳細を終了させる
    /// </summary>
    /// <param name="isFinalizeEnd"></param>
    /// <returns></returns>
    public bool SetEndDetails(bool isFinalizeEnd)
    {
        // Returns true when either detail window was found. The enhance detail window is always
        // ended with false, whatever isFinalizeEnd is.
        bool ret = false;
        // Both windows are found by object name, so only active objects named exactly
        // CostumeDetail or CostumeEnhanceDetail are closed.
        GameObject AvatarDetailObj = GameObject.Find("CostumeDetail");
        if (AvatarDetailObj != null)
        {
            // 衣装詳細が開いていたら、現在開いている衣装の詳細を終了
            AvatarDetailObj.GetComponent<AvatarDetail>().SetEnd(isFinalizeEnd);
            ret = true;
        }

        AvatarDetailObj = GameObject.Find("CostumeEnhanceDetail");
        if (AvatarDetailObj != null)
        {
            AvatarDetailObj.GetComponent<AvatarEnhanceDetail>().SetEnd(false);
            ret = true;
        }
        return ret;
    }

    #region SetBook

    /// <summary>
    /// Indexes the user's book records by AVATAR_ITEM_ID. The dictionary is not cleared here, so
    /// entries from earlier calls stay and a later record with an existing id does not replace
    /// them.
    /// </summary>
    private void GetAvatarItemBook()
    {
        List<L_USER_AVATAR_BOOK> uLists = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_BOOK>();

        if (uLists != null && uLists.Count > 0) {
            foreach (L_USER_AVATAR_BOOK u in uLists)
            {
                if (!lAvatarItemBooks.ContainsKey(u.AVATAR_ITEM_ID))
                {
                    lAvatarItemBooks.Add(u.AVATAR_ITEM_ID, u);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Returns the label built by the most recent SetSort or SetSortMaster call.
    /// </summary>
    public string getOptionButtomLabel()
    {
        return OptionButtomLabel;
    }

    #region SaveData Methods
    /// <summary>
    /// 別のソースでのデータをコピーする用
    /// </summary>
    /// <param name="newData"></param>
    /// <param name="oldData"></param>
    private void CopyCostumeBoxSort(AvatarBoxSort newData, AvatarBoxSort oldData)
    {
        for (var i = 0; i < oldData.SortCharacter.Length; i++)
        {
            newData.SortCharacter[i] = oldData.SortCharacter[i];
        }
        newData.SortSetting = oldData.SortSetting;
        for (var i = 0; i < oldData.SortItme.Length; i++)
        {
            newData.SortItme[i] = oldData.SortItme[i];
        }
        newData.SortColumn = oldData.SortColumn;
    }
    #endregion

    private bool isFlick;
    private bool isClick;
    /// <summary>
    /// Lets other components set or read the lock that SlideNext and SlidePrev check.
    /// </summary>
    public void SetIsTap(bool tapFlg)
    {
        isTapStatus = tapFlg;
    }
    public bool GetIsTap()
    {
        return isTapStatus;
    }

    /// <summary>
    /// True while a slide, the sort menu or a load is in progress. It is set before each slide
    /// starts and cleared in the refill callback.
    /// </summary>
    public bool isTapStatus;

    /// <summary>
    /// Each is false only while CreateItemTables is building that slot. RestartCreateTables resumes
    /// the first one left false.
    /// </summary>
    public bool isCreateCenterTableEnd = true;
    public bool isCreateRightTableEnd = true;
    public bool isCreateLeftTableEnd = true;
    private bool isSwipeEvent = true;

    /// <summary>
    /// Set by SetSort and passed to every SetUiSprite call for owned items.
    /// </summary>
    public bool isCostSort = false;

    /// <summary>
    /// Moves to the next page unless another action holds the lock or a CostumeDetail window is
    /// open. It does not check the page bound, so callers must make sure nowPage is below
    /// TotalPage.
    /// </summary>
    public void SlideNext()
    {
        if (isTapStatus)
        {
            return;
        }
        if (GameObject.Find("CostumeDetail") != null)
        {
            return;
        }
        isTapStatus = true;
        SlidePageOff();
        StartCoroutine(SlideNextPage());
    }

    /// <summary>
    /// nowPage is advanced first so the right-page refill afterwards targets the new neighbour.
    /// With 4 pages going from 2 to 3, the old center (page 2) becomes the left page, the old right
    /// (page 3) becomes the center, and the old left is moved right and refilled with page 4.
    /// </summary>
    private IEnumerator SlideNextPage()
    {
        nowPage += 1;

        GameObject centerObj;
        ItemListTable.TryGetValue(ITEMLIST_POSITION_CENTER, out centerObj);

        GameObject rightObj;
        ItemListTable.TryGetValue(ITEMLIST_POSITION_RIGHT, out rightObj);

        // 0.2秒かけて移動
        iTween.MoveTo(centerObj, iTween.Hash("x", NextTweenPos.x, "easeType", iTween.EaseType.easeOutExpo, "time", 0.2));

        while (!isRightEnd) yield return 0;
        int ObjCnt = rightObj.GetComponentsInChildren<Button>().Length;

        // Waiting 0.2 seconds lets the outgoing page clear the view before the next page slides
        // into the center.
        yield return new WaitForSeconds(0.2f);

        // 0.2秒かけて移動
        iTween.MoveTo(rightObj, iTween.Hash("x", CenterPosition.x, "easeType", iTween.EaseType.easeOutExpo, "time", 0.2));

        //KeyとValueを置き換える
        ItemListTable.Remove(ITEMLIST_POSITION_CENTER);
        ItemListTable.Remove(ITEMLIST_POSITION_RIGHT);
        GameObject leftObj;
        ItemListTable.TryGetValue(ITEMLIST_POSITION_LEFT, out leftObj);
        ItemListTable.Remove(ITEMLIST_POSITION_LEFT);
        // The old left container jumps straight to the right position without a tween, since it is
        // off screen.
        leftObj.transform.localPosition = RightPosition;

        ItemListTable.Add(ITEMLIST_POSITION_CENTER, rightObj);
        ItemListTable.Add(ITEMLIST_POSITION_LEFT, centerObj);
        ItemListTable.Add(ITEMLIST_POSITION_RIGHT, leftObj);

        chengePageInfo();
        // Navigation buttons hidden by SlidePageOff are restored to match the new page.
        SetButtonAction(true);

        // The Right slot is already registered, so CreateItemTables only runs the callback, which
        // refills the right page and releases the lock.
        StartCoroutine(CreateItemTables(ITEMLIST_POSITION_RIGHT, () =>
        {
            if (sSceneName == SceneNames.AvatarBook)
            {
                SetRightItemList(mAvatarItems);
            }
            else
            {
                SetRightItemList(vUserAvatarItem);
            }
            isTapStatus = false;
        }));
    }

    /// <summary>
    /// Mirror of SlideNext for the previous page, with the same lock and detail-window guards. The
    /// caller must make sure nowPage is above 1.
    /// </summary>
    public void SlidePrev()
    {
        if (isTapStatus)
        {
            return;
        }
        if (GameObject.Find("CostumeDetail") != null)
        {
            return;
        }
        isTapStatus = true;
        SlidePageOff();
        StartCoroutine(SlidePrevPage());
    }

    /// <summary>
    /// With nowPage going from 3 to 2, the old center (page 3) becomes the right page, the old left
    /// (page 2) becomes the center, and the old right is moved left and refilled with page 1, since
    /// 15 * (2 - 2) starts at index 0.
    /// </summary>
    private IEnumerator SlidePrevPage()
    {
        nowPage -= 1;
        GameObject centerObj;
        ItemListTable.TryGetValue(ITEMLIST_POSITION_CENTER, out centerObj);

        GameObject leftObj;
        ItemListTable.TryGetValue(ITEMLIST_POSITION_LEFT, out leftObj);

        // 0.2秒かけて移動
        iTween.MoveTo(centerObj, iTween.Hash("x", PrevTweenPos.x, "easeType", iTween.EaseType.easeOutExpo, "time", 0.2));

        while (!isLeftEnd) yield return 0;
        yield return new WaitForSeconds(0.2f);

        // 0.2秒かけて移動
        iTween.MoveTo(leftObj, iTween.Hash("x", CenterPosition.x, "easeType", iTween.EaseType.easeOutExpo, "time", 0.2));
        int ObjCnt = leftObj.GetComponentsInChildren<Button>().Length;

        //KeyとValueを置き換える
        ItemListTable.Remove(ITEMLIST_POSITION_CENTER);
        ItemListTable.Remove(ITEMLIST_POSITION_LEFT);
        GameObject rightObj;
        ItemListTable.TryGetValue(ITEMLIST_POSITION_RIGHT, out rightObj);
        ItemListTable.Remove(ITEMLIST_POSITION_RIGHT);
        rightObj.transform.localPosition = LeftPosition;

        ItemListTable.Add(ITEMLIST_POSITION_CENTER, leftObj);
        ItemListTable.Add(ITEMLIST_POSITION_RIGHT, centerObj);
        ItemListTable.Add(ITEMLIST_POSITION_LEFT, rightObj);

        chengePageInfo();
        SetButtonAction(true);

        // Refills the new left page and clears isTapStatus in the callback, which allows the next
        // slide.
        StartCoroutine(CreateItemTables(ITEMLIST_POSITION_LEFT, () =>
        {
            if (sSceneName == SceneNames.AvatarBook)
            {
                SetLeftItemList(mAvatarItems);
            }
            else
            {
                SetLeftItemList(vUserAvatarItem);
            }
            isTapStatus = false;
        }));
    }

    /// <summary>
    /// Hides both page buttons while a slide runs. SetButtonAction shows the right ones again
    /// afterwards.
    /// </summary>
    private void SlidePageOff()
    {
        gameObject.transform.FindChild("CostumeListPageInfo").transform.FindChild("NextButton").gameObject.SetActive(false);
        gameObject.transform.FindChild("CostumeListPageInfo").transform.FindChild("PrevButton").gameObject.SetActive(false);
    }

    /// <summary>
    /// With isView true, the buttons match the position: a single page hides both, page 1 shows
    /// only Next, the last page shows only Prev, and any middle page shows both. With isView false
    /// both are hidden.
    /// </summary>
    private void SetButtonAction(bool isView)
    {
        if (isView)
        {
            if (nowPage == 1 && nowPage == TotalPage)
            {
                gameObject.transform.FindChild("CostumeListPageInfo").transform.FindChild("PrevButton").gameObject.SetActive(false);
                gameObject.transform.FindChild("CostumeListPageInfo").transform.FindChild("NextButton").gameObject.SetActive(false);
            }
            else if (nowPage == 1)
            {
                gameObject.transform.FindChild("CostumeListPageInfo").transform.FindChild("PrevButton").gameObject.SetActive(false);
                gameObject.transform.FindChild("CostumeListPageInfo").transform.FindChild("NextButton").gameObject.SetActive(true);
            }
            else if (nowPage == TotalPage)
            {
                gameObject.transform.FindChild("CostumeListPageInfo").transform.FindChild("PrevButton").gameObject.SetActive(true);
                gameObject.transform.FindChild("CostumeListPageInfo").transform.FindChild("NextButton").gameObject.SetActive(false);
            }
            else
            {
                gameObject.transform.FindChild("CostumeListPageInfo").transform.FindChild("PrevButton").gameObject.SetActive(true);
                gameObject.transform.FindChild("CostumeListPageInfo").transform.FindChild("NextButton").gameObject.SetActive(true);
            }
        }
        else
        {
            gameObject.transform.FindChild("CostumeListPageInfo").transform.FindChild("PrevButton").gameObject.SetActive(false);
            gameObject.transform.FindChild("CostumeListPageInfo").transform.FindChild("NextButton").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Resumes the first unfinished step in a fixed order: center, right and left table creation,
    /// then center, right and left page fills. Only one step runs per call, so finishing several
    /// steps needs repeated calls.
    /// </summary>
    public void RestartCreateTables()
    {
        if (!isCreateCenterTableEnd)
        {
            StartCoroutine(CreateItemTables(ITEMLIST_POSITION_CENTER, () =>
            {
                if (sSceneName == SceneNames.AvatarBook)
                {
                    SetCenterItemList(mAvatarItems);
                }
                else {
                    SetCenterItemList(vUserAvatarItem);
                }
            }));
        }
        else if (!isCreateRightTableEnd)
        {
            StartCoroutine(CreateItemTables(ITEMLIST_POSITION_RIGHT, () =>
            {
                if (sSceneName == SceneNames.AvatarBook)
                {
                    SetRightItemList(mAvatarItems);
                }
                else
                {
                    SetRightItemList(vUserAvatarItem);
                }
            }));
        }
        else if (!isCreateLeftTableEnd)
        {
            StartCoroutine(CreateItemTables(ITEMLIST_POSITION_LEFT, () =>
            {
                if (sSceneName == SceneNames.AvatarBook)
                {
                    SetLeftItemList(mAvatarItems);
                }
                else
                {
                    SetLeftItemList(vUserAvatarItem);
                }
            }));
        }
        else if (!isCenterEnd)
        {
            if (sSceneName == SceneNames.AvatarBook)
            {
                SetCenterItemList(mAvatarItems);
            }
            else
            {
                SetCenterItemList(vUserAvatarItem);
            }
        }
        else if (!isRightEnd)
        {
            if (sSceneName == SceneNames.AvatarBook)
            {
                SetRightItemList(mAvatarItems);
            }
            else
            {
                SetRightItemList(vUserAvatarItem);
            }
        }
        else if (!isLeftEnd)
        {
            if (sSceneName == SceneNames.AvatarBook)
            {
                SetLeftItemList(mAvatarItems);
            }
            else
            {
                SetLeftItemList(vUserAvatarItem);
            }
        }
    }
    /// <summary>
    /// Clears isSwipeEvent, the same flag OnDisable clears when no detail window was open.
    /// </summary>
    public void isSwipEventOFF()
    {
        if (isSwipeEvent) isSwipeEvent = false;
    }

    /// <summary>
    /// Clears IS_NEW on every cached owned item whose record ID matches. Only the in-memory list
    /// used for drawing is changed.
    /// </summary>
    public void SetOffNew(int itemId)
    {
        vUserAvatarItem.ForEach(item => {
            if (item.ID == itemId)
            {
                item.IS_NEW = 0;
            }
        });
    }

    /// <summary>
    /// Clears IS_NEW on the cached book record for this item id, if one exists. The entry is
    /// removed and re-added with the same object, so the dictionary keeps one record per id.
    /// </summary>
    public void UpdateBookIsNewOff(int itemId)
    {
        L_USER_AVATAR_BOOK uBook;
        this.lAvatarItemBooks.TryGetValue(itemId, out uBook);
        if (uBook != null)
        {
            this.lAvatarItemBooks.Remove(itemId);
            uBook.IS_NEW = 0;
            this.lAvatarItemBooks.Add(itemId, uBook);
        }
    }

    /// <summary>
    /// Callback type for the onEndFlick field, taking a single string argument.
    /// </summary>
    public delegate void OnEndFlickCallback(string _vector);
}
