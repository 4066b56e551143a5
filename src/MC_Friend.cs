/*
 * Reads friend records from the local store through MC_LocalData.loadData, which takes name-value
 * conditions joined with AND, and shapes them for screens. getStageSelectFriend merges two
 * filtered, newest-first lists into at most ten helpers. GetFriendCardData follows a friend's
 * leader card into M_CARD, and GetQuestClearFriend turns met-but-not-friend temporary rows into
 * L_FRIEND objects. CalDate turns a stored timestamp string into relative-time text from
 * MC_CommonText. The methods share no state beyond the instance held by GetInstance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;


public class MC_Friend : MonoBehaviour
{
	public enum E_STATE { APPLICATION = 7 }	// L_FRIEND.STATE_ID: application received
	public System.Action OnResult;

	/// <summary>
	/// シングルトン形式でインスタンス取得
	/// </summary>
	private static MC_Friend instance = null;
	/// <summary>
	/// Creates the instance on the first call and returns that same object on every later call.
	/// </summary>
	public static MC_Friend GetInstance()
	{
		if (instance == null)
		{
			instance = new MC_Friend();
		}
		return instance;
	}

	/// <summary>
	/// 外部形式のAPI クラス
	/// </summary>
	public GetUserFriendAPI UserFriend;
	public SearchUserFriendAPI SearchUserFriend;
    public ApplyUserFriendAPI ApplyUserFriend;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

    /// <summary>
    /// ステージ選択画面で表示するフレンドデータ取得
    /// </summary>
    /// <returns>The local user friend.</returns>
    public List<L_FRIEND> getStageSelectFriend()
    {
        List<L_FRIEND> ret = new List<L_FRIEND>();

        /*最上部に固定する助っ人を先に取得*/
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("STATE_ID", 1);

        ret = Singleton<MC_LocalData>.getInstance.loadData<L_FRIEND>(dic, MC_LocalData.E_CONDITION.AND);

        if (ret == null)
        {
            ret = new List<L_FRIEND>();
        }

        else
        {
            /*声援4時間以内のデータは除く*/
            ret.RemoveAll((data) => {
                // Drops state 1 friends cheered less than four hours ago: a gap of 3h59m gives
                // Days 0 and Hours 3 and is removed, while 4h00m is kept. Rows with no cheer date
                // stay, and a date DateTime.Parse cannot read throws out of the whole method.
                if (!string.IsNullOrEmpty(data.LAST_CHEER_DATE))
                {
                    TimeSpan timeOver = DateTime.Now - DateTime.Parse(data.LAST_CHEER_DATE);
                    return (timeOver.Days == 0 && timeOver.Hours < 4);
                }
                else
                {
                    return false;
                }
            });
            // Negating CompareTo reverses the order, so the largest LAST_ACCESS_DATE comes first.
            ret.Sort((x, y) => { return (x.LAST_ACCESS_DATE.CompareTo(y.LAST_ACCESS_DATE) * -1); });
        }

        /*マニュアルの助っ人取得*/

        List<L_FRIEND> work = new List<L_FRIEND>();

        dic = new Dictionary<string, object>();
        // Loaded with a null condition and filtered in memory to states 7, 2 and 9; state 1 is not
        // among them, so no row can appear in both lists.
        work = Singleton<MC_LocalData>.getInstance.loadData<L_FRIEND>(null, MC_LocalData.E_CONDITION.AND);
        //マニュアル要請がNG以外
        work = work == null ? null : work.FindAll(
            (x) => { return x.STATE_ID == 7 || x.STATE_ID == 2 || x.STATE_ID == 9; }
            );
        if (work == null)
        {
            work = new List<L_FRIEND>();
        }
        else
        {
            work.Sort((x, y) => { return (x.LAST_ACCESS_DATE.CompareTo(y.LAST_ACCESS_DATE) * -1); });
        }

        /*取得したデータを統合*/
        List<L_FRIEND> output = new List<L_FRIEND>();
    
        //5人選択
        int max = 5;
        int fixCnt = ret.Count >= max ? max : ret.Count;
        for (int i = 0; i < fixCnt; i++)
        {
            output.Add(ret[i]);
        }
        // Second group size: with five fixed helpers take five more, otherwise ten minus the fixed
        // count. For example, fixCnt 2 gives x2 = 8, so the total never exceeds ten; x2 is then
        // cut to work.Count when fewer rows exist.
        int x2 = fixCnt >= max ? max : max +(max - fixCnt);
        if (x2 > work.Count)
        {
            x2 = work.Count;
        }

        for (int i = 0; i < x2; i++)
        {
            output.Add(work[i]);
        }

        return output;
    }

    /// <summary>
    /// フレンドデータからカードデータを返す
    /// </summary>
    /// <returns>UserCard</returns>
    /// <param name="friendId">Friend identifier.</param>
    public UserCard GetFriendCardData(Int32 friendId)
    {
        UserCard userCard = null;

        List<L_FRIEND> listFriend = new List<L_FRIEND>();
        Dictionary<string, object> dic = new Dictionary<string, object>();
        // Only the first matching friend row and the first matching card row are used; if either
        // lookup returns null or nothing, the method returns null.
        dic.Add("USER_ID", friendId);
        listFriend = Singleton<MC_LocalData>.getInstance.loadData<L_FRIEND>(dic, MC_LocalData.E_CONDITION.AND);
        if (listFriend != null && listFriend.Count > 0)
        {
            //カードデータ取得
            dic = new Dictionary<string, object>();
            dic.Add("CARD_ID", listFriend[0].LEADER_CARD_ID);
            List<M_CARD> listCard = Singleton<MC_LocalData>.getInstance.loadData<M_CARD>(dic, MC_LocalData.E_CONDITION.AND);
            if (listCard != null && listCard.Count > 0)
            {
                userCard = new UserCard(listFriend[0], listCard[0]);
            }
        }

        return userCard;
    }


    /// <summary>
    /// フレンドデータ取得
    /// </summary>
    /// <returns>The local user friend.</returns>
    /// <param name="stateID">State I.</param>
    public List<L_FRIEND> GetLocalUserFriend(int stateID)
    {
        List<L_FRIEND> ret = new List<L_FRIEND>();

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("STATE_ID", stateID);

        // A null from loadData is returned as is, unlike getStageSelectFriend, which swaps it for
        // an empty list, so callers must test for null.
        ret = Singleton<MC_LocalData>.getInstance.loadData<L_FRIEND>(dic, MC_LocalData.E_CONDITION.AND);

        return ret;
    }

    /// <summary>
    /// クエスト中での出会い助っ人を取得
    /// </summary>
    /// <returns>The local user friend.</returns>
    /// <param name="max"></param>
    public List<L_FRIEND> GetQuestClearFriend(int max)
    {

        /*仮助っ人データから友達でないものを抜く*/

        List<L_TEMP_FRIEND> ret = new List<L_TEMP_FRIEND>();

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("IS_FRIEND", 0);
        dic.Add("IS_MEET", 1);

        ret = Singleton<MC_LocalData>.getInstance.loadData<L_TEMP_FRIEND>(dic, MC_LocalData.E_CONDITION.AND);

        List<L_FRIEND> output = new List<L_FRIEND>();

        if (ret == null || ret.Count < 1)
        {
            return output;
        }

        // Caps the count at max. With 8 rows and max 3, only the first three in load order are
        // converted, and max 0 or below returns an empty list.
        var count = ret.Count >= max ? max : ret.Count;

        for (int i = 0; i < count; i++)
        {
            if (max < i)
            {
                break;
            }

            // Copies the temporary row's id, name, level, leader card, card level and stats, and
            // fills the other constructor arguments with fixed literals. Int32.Parse throws if
            // CHARACTER_ID is not numeric.
            output.Add(
                new L_FRIEND(
                    ret[i].FRIEND_ID, 
                    Int32.Parse(ret[i].CHARACTER_ID),
                    2, 
                    ret[i].FRIEND_NAME,
                    string.Empty,
                    ret[i].LV,
                    ret[i].LEADER_CARD_ID, 
                    ret[i].CARD_LV, 
                    0, 
                    0, 
                    ret[i].HP, 
                    ret[i].ATT, 
                    ret[i].DEF, 
                    0, 
                    string.Empty, 
                    string.Empty, 
                    string.Empty, 
                    string.Empty, 
                    string.Empty, 
                    string.Empty, 
                    string.Empty, 
                    string.Empty, 
                    string.Empty,
                    string.Empty,
                    string.Empty, 
                    string.Empty, 
                    string.Empty, 
                    string.Empty, 
                    0, 
                    0, 
                    1, 
                    0, 
                    0,
                    0, 
                    0
                )
            );
        }

        return output;
    }

    /// <summary>
    /// ボタンにイベント登録する
    /// </summary>
    /// <param name="targetObj">Target object.</param>
    /// <param name="targetButtonName">Target button name.</param>
    /// <param name="buttonEvent">Button event.</param>
    public void SetButtonEvent(GameObject targetObj, string targetButtonName, Action buttonEvent)
    {
        GameObject button = targetObj.transform.FindChild(targetButtonName).gameObject;
        if (button != null)
        {
        }
    }

    /// <summary>
    /// Finds the direct child by name, then the first Text on that child or its descendants; a
    /// child with no Text is left unchanged.
    /// </summary>
    public void SetLabelText(GameObject targetObj, string name, string text)
    {
        GameObject labelObj = targetObj.transform.FindChild(name).gameObject;
        if (labelObj != null)
        {
            Text label = labelObj.GetComponentInChildren<Text>();
            if (label != null)
            {
                label.text = text;
            }
        }
    }



	/// <summary>
	/// 日付関数
	/// </summary>
	/// <returns>The date.</returns>
	/// <param name="targetData">Target data.</param>
	public string CalDate(string targetData)
	{
		if (string.IsNullOrEmpty (targetData)) {
			return string.Empty;
		}

		//data
		string[] nodes = targetData.Split(new char[] { '-' });

		// Expects year-month-day joined by '-', then a space and an hh:mm:ss time. nodes1[0] is
		// the day and nodes1[1] the time, and missing parts make the parsing below throw.
		string second = nodes [2].ToString();
		string[] nodes1 = second.Split(new char[] { ' ' });

		string before = Singleton<MC_CommonText>.getInstance.Get("BeforeDay");


		// First compares by calendar day only, measuring from midnight of the stored date. An
		// entry from 23:00 yesterday, checked at 01:00 today, is 25 hours past that midnight and
		// reports one day before.
		DateTime lastAccessDate = new DateTime (int.Parse(nodes [0]), int.Parse(nodes [1]), int.Parse(nodes1 [0]));
		DateTime nowDate = DateTime.Now;

		//サーバーとのフレがある場合
		if (lastAccessDate > nowDate) {
			// A stored date later than the device clock shows as 0 minutes before instead of a
			// negative span.
			return Singleton<MC_CommonText>.getInstance.Get("Minutes_Before", "0");
		}


		TimeSpan date = nowDate - lastAccessDate;

		int day = date.Days;

		if (day > 0 || date.Hours > 23) {
			return string.Format (before, day.ToString ());
		}

		string[] nodes2 = nodes1 [1].Split (new char[]{ ':' });

		lastAccessDate = new DateTime (int.Parse(nodes [0]), int.Parse(nodes [1]), int.Parse(nodes1 [0]), int.Parse(nodes2 [0]), int.Parse(nodes2 [1]), int.Parse(nodes2 [2]));

		//サーバーとのフレがある場合
		if (lastAccessDate > nowDate) {
			return Singleton<MC_CommonText>.getInstance.Get("Minutes_Before", "0");
		}

		date = nowDate - lastAccessDate;

		// For spans under a day, TimeSpan.ToString gives hh:mm:ss plus any fractional seconds, so
		// nodes3[0] is hours and nodes3[1] minutes. For example, 45 minutes gives '00:45:…' and
		// Minutes_Before 45, while 90 minutes gives '01:30:…' and Hour_Ago 1.
		string[] nodes3 = date.ToString().Split (new char[]{ ':' });

		if (nodes3.Length > 2) {

			if (int.Parse (nodes3 [0]) == 0) {
				int min;
				int.TryParse (nodes3 [1], out min);
				return Singleton<MC_CommonText>.getInstance.Get("Minutes_Before", min.ToString());
			} else {
				int hour;
				int.TryParse (nodes3 [0], out hour);
				return Singleton<MC_CommonText>.getInstance.Get("Hour_Ago", hour.ToString());
			}

		}

		return nodes1 [1].ToString().Substring (0, 5);
	}


}
