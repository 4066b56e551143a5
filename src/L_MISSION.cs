/*
 * Holds one mission row as plain settable properties. The constructor gives every integer -1 and
 * every string string.Empty, and copy overwrites all twenty properties from another L_MISSION.
 * Date and period values such as CLEARED_DATE and TRY_END_DATE stay raw strings that nothing here
 * parses or compares. Any rule about status, flags or counts lives in the code that reads these
 * rows.
 */
using System;

public class L_MISSION : DB_TableBase
{
    /// <summary>
    /// Every property gets a non-null default, so an unfilled row reads as -1 or an empty string
    /// rather than null. Flags such as IS_EVENT, IS_RECEIVED and IS_NEW are therefore neither 0 nor
    /// 1 until assigned.
    /// </summary>
    public L_MISSION()
    {
        this.MISSION_ID = -1;
        this.LIST_STATUS = -1;
        this.IS_EVENT = -1;
        this.MISSION_TYPE_ID = -1;
        this.MISSION_TITLE = string.Empty;
        this.MISSION_DESCRIPTION = string.Empty;
        this.REWARD_ID = -1;
        this.IS_RECEIVED = -1;
        this.IS_NEW = -1;
        this.CONDITION_CLEAR_COUNT = -1;
        this.CHALLENGE_COUNT = -1;
        this.TRY_MOVE_TYPE = -1;
        this.TRY_LABEL = string.Empty;
        this.TRY_MOVE_VALUE = string.Empty;
        this.CLEARED_DATE = string.Empty;
        this.UPD_DATE = string.Empty;
        this.TRY_START_DATE = string.Empty;
        this.TRY_END_DATE = string.Empty;
        this.RECEIVE_END_DATE = string.Empty;
        // VIEW_ORDER also starts at -1, so an unfilled row sorts below any non-negative order
        // value.
        this.VIEW_ORDER = -1;
    }
/// <summary>ミッションID</summary>
    public Int32 MISSION_ID { get; set; }
/// <summary>表示ステータス</summary>
    public Int32 LIST_STATUS { get; set; }
/// <summary>イベントフラグ</summary>
    public Int32 IS_EVENT { get; set; }
/// <summary>ミッション種別ID</summary>
    public Int32 MISSION_TYPE_ID { get; set; }
/// <summary>ミッションタイトル</summary>
    public String MISSION_TITLE { get; set; }
/// <summary>ミッション説明</summary>
    public String MISSION_DESCRIPTION { get; set; }
/// <summary>報酬ID</summary>
    public Int32 REWARD_ID { get; set; }
/// <summary>報酬受け取りフラグ</summary>
    public Int32 IS_RECEIVED { get; set; }
/// <summary>新着ミッションフラグ</summary>
    public Int32 IS_NEW { get; set; }
/// <summary>条件クリア回数</summary>
    public Int32 CONDITION_CLEAR_COUNT { get; set; }
/// <summary>挑戦可能回数</summary>
    public Int32 CHALLENGE_COUNT { get; set; }
/// <summary>移動先分類</summary>
    public Int32 TRY_MOVE_TYPE { get; set; }
/// <summary>ラベル</summary>
    public String TRY_LABEL { get; set; }
/// <summary>移動先</summary>
    public String TRY_MOVE_VALUE { get; set; }
/// <summary>ミッションクリア日時</summary>
    public String CLEARED_DATE { get; set; }
/// <summary>ミッション進捗更新日時</summary>
    public String UPD_DATE { get; set; }
/// <summary>挑戦可能期間（FROM）</summary>
    public String TRY_START_DATE { get; set; }
/// <summary>挑戦可能期間（TO）</summary>
    public String TRY_END_DATE { get; set; }
/// <summary>挑戦可能期間（報酬受け取り）</summary>
    public String RECEIVE_END_DATE { get; set; }
/// <summary>表示順</summary>
    public Int32 VIEW_ORDER { get; set; }
    /// <summary>
    /// Overrides the DB_TableBase copy hook by assigning each field in declaration order. Strings
    /// are shared by reference, which is harmless because .NET strings are immutable.
    /// </summary>
    public override void copy(Object objParam)
    {
        // If objParam is another row type, such as an L_REWARD, this cast throws
        // InvalidCastException before any assignment, and this instance stays unchanged. A null
        // objParam passes the cast and throws NullReferenceException on the next line.
        L_MISSION copyParam = (L_MISSION)objParam;
        this.MISSION_ID = copyParam.MISSION_ID;
        this.LIST_STATUS = copyParam.LIST_STATUS;
        this.IS_EVENT = copyParam.IS_EVENT;
        this.MISSION_TYPE_ID = copyParam.MISSION_TYPE_ID;
        this.MISSION_TITLE = copyParam.MISSION_TITLE;
        this.MISSION_DESCRIPTION = copyParam.MISSION_DESCRIPTION;
        this.REWARD_ID = copyParam.REWARD_ID;
        this.IS_RECEIVED = copyParam.IS_RECEIVED;
        this.IS_NEW = copyParam.IS_NEW;
        this.CONDITION_CLEAR_COUNT = copyParam.CONDITION_CLEAR_COUNT;
        this.CHALLENGE_COUNT = copyParam.CHALLENGE_COUNT;
        this.TRY_MOVE_TYPE = copyParam.TRY_MOVE_TYPE;
        this.TRY_LABEL = copyParam.TRY_LABEL;
        this.TRY_MOVE_VALUE = copyParam.TRY_MOVE_VALUE;
        this.CLEARED_DATE = copyParam.CLEARED_DATE;
        this.UPD_DATE = copyParam.UPD_DATE;
        this.TRY_START_DATE = copyParam.TRY_START_DATE;
        this.TRY_END_DATE = copyParam.TRY_END_DATE;
        this.RECEIVE_END_DATE = copyParam.RECEIVE_END_DATE;
        this.VIEW_ORDER = copyParam.VIEW_ORDER;
    }
}
