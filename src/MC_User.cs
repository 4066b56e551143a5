/*
 * Provides static helpers around the locally stored user status record. Two digit-reordering
 * conversions map between an internal numeric user ID and a nine-character display ID. Getters
 * read fields from the first U_STATUS entry held by MC_LocalData, and a progress helper returns a
 * ratio clamped at 1. SetU_Status merges a server-provided status into MC_GameData, saves it to
 * MC_LocalData when it has a positive USER_ID, and reschedules the stamina-full local
 * notification. CheckLimitOver first loads the static cU_Status, then runs four capacity checks in
 * a fixed order and opens a dialog for the first failure; onWindowClick routes the player's button
 * choice on that dialog to a card, avatar or deck screen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ユーザ関連クラス
/// </summary>
public class MC_User : MonoBehaviour {

    /// <summary>
    /// ユーザデータ
    /// </summary>
    private static U_STATUS cU_Status;

    /// <summary>
    /// 初期化
    /// </summary>
    void Awake() {

    }
    
    /// <summary>
    /// 初回フレーム更新前処理
    /// </summary>
    void Start() {

    }

    /// <summary>
    /// 破棄処理
    /// </summary>
    void OnDestroy() {

    }

    /// <summary>
    /// 更新処理
    /// </summary>
    void Update() {

    }

    /// <summary>
    /// ID表示処理
    /// </summary>
    /// <param name="userID">ユーザID</param>
    /// <returns></returns>
    public static string ConvertDispUserID(int userID) {

        // Zero is treated as no user, so it has no display form and the method returns null
        // instead of a nine-character string.
        if (userID == 0) {
            return null;
        }

        //変換種別格納用
        var conversionType = userID.ToString();

        //入れ替え後の配列
        var DataList = new List<string>();

        // The digits are stored least-significant first, so DataList[0] is always the last digit
        // of the ID and acts as the key that picks the reordering in the switch below.
        int tmpLength = conversionType.Length;

        //IDを逆順で格納(逆順の方が入れ替えが楽だから)
        for (int loopCnt = (tmpLength - 1); 0 <= loopCnt; loopCnt--) {
            DataList.Add(conversionType.Substring(loopCnt, 1));
        }

        //指定桁数未満はゼロで埋める
        if (conversionType.Length < 9) {
            // Zeros are appended after the reversed digits, which are the high-order positions, so
            // an ID shorter than nine digits still yields nine entries and reads up to DataList[8]
            // stay in range. For 123 the list becomes 3,2,1,0,0,0,0,0,0.
            for (int plus = 0; plus < (9 - conversionType.Length); plus++) {
                DataList.Add("0");
            }
        }

        var InversionId = String.Empty;


        //種別からIDを入れ替える
        switch (DataList[0]) {
            // Each case puts the key digit DataList[0] first and permutes the other eight entries,
            // so ConvertUserIDFromDispUserID can read the same key back from position 0 and choose
            // its matching order.
            case "0":
                InversionId = DataList[0] + DataList[5] + DataList[6] + DataList[1] + DataList[4] + DataList[7] + DataList[2] + DataList[3] + DataList[8];
                break;
            case "1":
                InversionId = DataList[0] + DataList[8] + DataList[4] + DataList[7] + DataList[6] + DataList[2] + DataList[3] + DataList[1] + DataList[5];
                break;
            case "2":
                InversionId = DataList[0] + DataList[8] + DataList[1] + DataList[4] + DataList[2] + DataList[5] + DataList[3] + DataList[7] + DataList[6];
                break;
            // Worked example: 123 pads to 3,2,1,0,0,0,0,0,0; the key is 3, and taking entries
            // 0,6,8,2,5,1,4,3,7 gives the display ID 300102000.
            case "3":
                InversionId = DataList[0] + DataList[6] + DataList[8] + DataList[2] + DataList[5] + DataList[1] + DataList[4] + DataList[3] + DataList[7];
                break;
            case "4":
                InversionId = DataList[0] + DataList[1] + DataList[5] + DataList[2] + DataList[3] + DataList[7] + DataList[6] + DataList[4] + DataList[8];
                break;
            case "5":
                InversionId = DataList[0] + DataList[3] + DataList[4] + DataList[5] + DataList[2] + DataList[6] + DataList[8] + DataList[7] + DataList[1];
                break;
            case "6":
                InversionId = DataList[0] + DataList[2] + DataList[7] + DataList[3] + DataList[8] + DataList[6] + DataList[5] + DataList[1] + DataList[4];
                break;
            case "7":
                InversionId = DataList[0] + DataList[1] + DataList[2] + DataList[5] + DataList[7] + DataList[4] + DataList[8] + DataList[6] + DataList[3];
                break;
            case "8":
                InversionId = DataList[0] + DataList[7] + DataList[5] + DataList[8] + DataList[6] + DataList[1] + DataList[2] + DataList[4] + DataList[3];
                break;
            case "9":
                InversionId = DataList[0] + DataList[4] + DataList[8] + DataList[6] + DataList[1] + DataList[3] + DataList[7] + DataList[5] + DataList[2];
                break;
            default:
                break;
        }

        // The result is a string, so a display ID whose key digit is 0 keeps its leading zero and
        // stays nine characters long.
        return InversionId;
    }

    /// <summary>
    /// Turns a display ID back into the internal number. A nine-character string that parses to a
    /// non-negative value is reordered; any other numeric string is parsed and returned unchanged.
    /// int.Parse throws FormatException for non-integer text and OverflowException for a value
    /// outside the int range.
    /// </summary>
    public static int ConvertUserIDFromDispUserID(string userID) {
        

        if (string.IsNullOrEmpty(userID)) {
            // Null or empty maps to 0, matching ConvertDispUserID, which returns null for ID 0.
            return 0;
        }

        //表示IDじゃ無い場合はそのまま返す(旧IDが混じってる可能性があるから)
        if (userID.Length != 9 || int.Parse(userID) < 0) {
            // Only nine-character strings are decoded. A shorter, longer or negative numeric
            // string is returned as its plain integer value, e.g. "4567" gives 4567.
            return int.Parse(userID);
        }


        //入れ替え後の配列
        var DataList = new List<string>();

        var length = userID.Length;

        //IDを1桁ずつ格納
        for (int loopCnt = 0; loopCnt < length; loopCnt++) {
            // Here the digits stay in written order, so DataList[0] is the key digit that the
            // encoder placed first.
            DataList.Add(userID.Substring(loopCnt, 1));
        }

        // RealID starts as "0". If the first character matched no case, for example a leading '+'
        // that int.Parse accepted above, the final parse returns 0 instead of failing on an empty
        // string.
        var RealID = "0";


        //種別からIDを入れ替える
        switch (DataList[0]) {
            // Every case ends with DataList[0], which puts the key digit back as the last digit of
            // the internal ID, where ConvertDispUserID took it from.
            case "0":
                RealID = DataList[8] + DataList[5] + DataList[2] + DataList[1] + DataList[4] + DataList[7] + DataList[6] + DataList[3] + DataList[0];
                break;
            case "1":
                RealID = DataList[1] + DataList[3] + DataList[4] + DataList[8] + DataList[2] + DataList[6] + DataList[5] + DataList[7] + DataList[0];
                break;
            case "2":
                RealID = DataList[1] + DataList[7] + DataList[8] + DataList[5] + DataList[3] + DataList[6] + DataList[4] + DataList[2] + DataList[0];
                break;
            // Continuing the example, 300102000 splits into 3,0,0,1,0,2,0,0,0. Taking entries
            // 2,8,1,4,6,7,3,5,0 gives 000000123.
            case "3":
                RealID = DataList[2] + DataList[8] + DataList[1] + DataList[4] + DataList[6] + DataList[7] + DataList[3] + DataList[5] + DataList[0];
                break;
            case "4":
                RealID = DataList[8] + DataList[5] + DataList[6] + DataList[2] + DataList[7] + DataList[4] + DataList[3] + DataList[1] + DataList[0];
                break;
            case "5":
                RealID = DataList[6] + DataList[7] + DataList[5] + DataList[3] + DataList[2] + DataList[1] + DataList[4] + DataList[8] + DataList[0];
                break;
            case "6":
                RealID = DataList[4] + DataList[2] + DataList[5] + DataList[6] + DataList[8] + DataList[3] + DataList[1] + DataList[7] + DataList[0];
                break;
            case "7":
                RealID = DataList[6] + DataList[4] + DataList[7] + DataList[3] + DataList[5] + DataList[8] + DataList[2] + DataList[1] + DataList[0];
                break;
            case "8":
                RealID = DataList[3] + DataList[1] + DataList[4] + DataList[2] + DataList[7] + DataList[8] + DataList[6] + DataList[5] + DataList[0];
                break;
            case "9":
                RealID = DataList[2] + DataList[6] + DataList[3] + DataList[7] + DataList[1] + DataList[5] + DataList[8] + DataList[4] + DataList[0];
                break;
            default:
                break;
        }

        // Leading zeros from the encoder's padding drop out here, so int.Parse("000000123")
        // returns 123, completing the round trip.
        return int.Parse(RealID);
    }

    /// <summary>
    /// ローカル情報取得
    /// </summary>
    /// <returns>ローカル情報</returns>
    public static U_STATUS GetLocalUserStatus() {
        // This getter and the ones below read element [0] of the locally stored U_STATUS list on
        // every call. They reflect whatever SetU_Status last saved, and they need at least one
        // stored entry.
        return Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>()[0];
    }

    /// <summary>
    /// 現在の所持石数取得
    /// </summary>
    /// <returns>石数</returns>
    public static int GetUserStone() {
        var uStatus = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>()[0];
        // The stone total is purchased plus free stones; for example, 30 purchased and 15 free
        // give 45.
        return uStatus.PURCHASE_STONE + uStatus.FREE_STONE;
    }

    /// <summary>
    /// 現在の所持ポイント数取得
    /// </summary>
    /// <returns>ポイント数</returns>
    public static int GetUserPoint() {
        var uStatus = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>()[0];
        return uStatus.YELL_POINT;
    }

    /// <summary>
    /// 現在の所持ゴールド数取得
    /// </summary>
    /// <returns>ゴールド数</returns>
    public static int GetUserGold() {
        var uStatus = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>()[0];
        return uStatus.GOLD;
    }

    /// <summary>
    /// 友達招待ユーザ判定取得
    /// </summary>
    /// <returns>友達招待ユーザ判定</returns>
    public static bool GetIsInvited() {
        var uStatus = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>()[0];
        // Any positive IS_INVITED counts as invited; zero or a negative value gives false.
        return uStatus.IS_INVITED > 0 ? true : false;
    }

    /// <summary>
    /// 現在のカード保持上限取得
    /// </summary>
    /// <returns>上限値</returns>
    public static int GetUserCardMax() {
        var uStatus = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>()[0];
        return uStatus.CARD_MAX;
    }

    /// <summary>
    /// 現在のアバター保持上限取得
    /// </summary>
    /// <returns>上限値</returns>
    public static int GetUserCostumeMax() {
        var uStatus = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>()[0];
        return uStatus.COSTUME_MAX;
    }

    /// <summary>
    /// スタミナ上限取得
    /// </summary>
    /// <returns>スタミナ上限</returns>
    public static int GetUserStaminaMax() {
        var uStatus = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>()[0];
        return uStatus.STM_MAX;
    }

    /// <summary>
    /// スタミナ取得
    /// </summary>
    /// <returns>スタミナ</returns>
    public static int GetUserStamina() {
        var uStatus = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>()[0];
        return uStatus.STM;
    }

    /// <summary>
    /// Returns MY_ROOM_SHORT_NEWS from the first locally stored status exactly as stored, with no
    /// fallback text.
    /// </summary>
    public static string GetShortNews()
    {
        var uStatus = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>()[0];
        return uStatus.MY_ROOM_SHORT_NEWS;
    }

    /// <summary>
    /// Maps the header avatar icon name in AVATAR_IMG to a number from 1 to 6, following the order
    /// of the comparisons below. Any other name yields 0.
    /// </summary>
    public static int GetCharaId()
    {
        var uStatus = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>()[0];
        int result = 0;

        // String == in C# is an ordinal, case-sensitive comparison, so a name that differs only in
        // letter case falls through to 0.
        if (uStatus.AVATAR_IMG == "_UI_Header_AvatarIcon_Miku") {
            result = 1;
		} else if (uStatus.AVATAR_IMG == "_UI_Header_AvatarIcon_Rin") {
            result = 2;
		} else if (uStatus.AVATAR_IMG == "_UI_Header_AvatarIcon_Len"){
            result = 3;
		} else if (uStatus.AVATAR_IMG == "_UI_Header_AvatarIcon_Luka") {
            result = 4;
		} else if (uStatus.AVATAR_IMG == "_UI_Header_AvatarIcon_Kaito") {
            result = 5;
        } else if (uStatus.AVATAR_IMG == "_UI_Header_AvatarIcon_Meiko") {
            result = 6;
        }

        return result;
    }


    /// <summary>
    /// 数値を0.0f〜1.0fの割合にして返す
    /// </summary>
    /// <param name="now">現在の値</param>
    /// <param name="max">最大値</param>
    /// <returns>0.0f〜1.0fの割合値</returns>
    public static float GatProgressValue(float now, float max) {
        //どちらも０の場合は１を返す
        if (now == 0 && max == 0) {
            // Both-zero is handled first because 0/0 in float arithmetic is NaN, and the ratio > 1
            // clamp below would not catch NaN.
            return 1f;
        }

        // Float division does not throw. With max 0 and a positive now, the ratio is positive
        // infinity, which the clamp turns into 1.
        var ratio = now / max;

        // Only the upper bound is clamped. now 30 with max 60 gives 0.5, and now 90 with max 60
        // gives 1. A negative now gives a negative ratio, which passes through unchanged.
        if (ratio > 1) {
            ratio = 1f;
        }

        return ratio;
    }
    /// <summary>
    /// レスポンスから取得したユーザ情報をセットする
    /// </summary>
    /// <param name="dicJson"></param>
    public static void SetU_Status(Dictionary<string, object> dicJson)
    {

        //HTTPレスポンス成功時、データ解析
        if (dicJson.ContainsKey("U_STATUS") == true && dicJson["U_STATUS"] != null)
        {

            // The sub-dictionary under "U_STATUS" goes to MC_GameData.setParam. The check that
            // follows then reads MC_GameData.cU_Status to decide whether the result is usable.
            Singleton<MC_GameData>.getInstance.setParam<U_STATUS>((Dictionary<string, object>)dicJson["U_STATUS"]);
            //ゲームデータ初期化データ..受け取れる状態な場合は保存する
            if (Singleton<MC_GameData>.getInstance.cU_Status != null &&
                Singleton<MC_GameData>.getInstance.cU_Status.USER_ID > 0)
            {
                // Only a status with a positive USER_ID is persisted locally and used to
                // reschedule the stamina-full notification.
                Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.cU_Status);
                SetLocalPushStaminaMax(Singleton<MC_GameData>.getInstance.cU_Status);
            }
            else
            {
                // Otherwise the in-memory status is replaced with the first locally stored entry,
                // so MC_GameData falls back to the last saved record.
                Singleton<MC_GameData>.getInstance.cU_Status = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>()[0];
            }

            //招待用に取得しておく
            Singleton<MC_GameData>.getInstance.listU_Status = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>();

        }

    }

    /// <summary>
    /// Same flow as the dictionary overload, but the U_STATUS object is passed to copyParam. A null
    /// argument leaves MC_GameData and local storage untouched.
    /// </summary>
    public static void SetU_Status(U_STATUS uStatus)
    {

        //HTTPレスポンス成功時、データ解析
        if (uStatus != null)
        {

            Singleton<MC_GameData>.getInstance.copyParam<U_STATUS>(uStatus);
            //ゲームデータ初期化データ..受け取れる状態な場合は保存する
            if (Singleton<MC_GameData>.getInstance.cU_Status != null &&
                Singleton<MC_GameData>.getInstance.cU_Status.USER_ID > 0)
            {
                Singleton<MC_LocalData>.getInstance.saveData(Singleton<MC_GameData>.getInstance.cU_Status);
                SetLocalPushStaminaMax(Singleton<MC_GameData>.getInstance.cU_Status);
            }
            else
            {
                // Same fallback as the dictionary overload: the last saved local record replaces
                // the unusable in-memory status.
                Singleton<MC_GameData>.getInstance.cU_Status = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>()[0];
            }

            //招待用に取得しておく
            Singleton<MC_GameData>.getInstance.listU_Status = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>();

        }
    }

    /// <summary>
    /// ローカルプッシュ（スタミナ回復）を設定する（スタミナＭＡＸまでの時間を通知する：設定がオンの時のみ）
    /// </summary>
    /// <param name="uStatus">ユーザーステータスデータ</param>
    private static void SetLocalPushStaminaMax(U_STATUS uStatus){

        //ローカルプッシュ設定の読込
        var pushSetting = PlayerPrefs.GetFloat("StaminaPushSetting");

        //ローカルプッシュ設定の取得
        var script = GameObject.Find("FelloPush").GetComponent<FelloPushComponent>();

        //プッシュ有効化で実行したい
        if (script != null && pushSetting == 1){    
            //スタミナ自動回復を行う場合のみローカルプッシュを設定
            if (uStatus.STM != uStatus.STM_MAX){

                //ＭＡＸ時間計算（現在の時刻＋回復に必要な時間）
                var dtStmMax = DateTime.UtcNow;
                // Time to full stamina is the missing stamina multiplied by the heal interval.
                // STM_HEAL_MINUTE is in minutes, so it is multiplied by 60 to get seconds per
                // point. Example: STM 40, STM_MAX 50 and a 3-minute interval give 10 × 180 = 1800
                // seconds, so the notification is set for 30 minutes after the current UTC time.
                // int.Parse throws if the setting is not an integer.
                dtStmMax = dtStmMax.AddSeconds((uStatus.STM_MAX - uStatus.STM) * (int.Parse(Singleton<MC_CommonSetting>.getInstance.Get("STM_HEAL_MINUTE")) * 60));

                //ローカルプッシュ設定
                script.setLocalPushNotification(Singleton<MC_CommonText>.getInstance.Get("LocalPushMessage_StaminaMax"), dtStmMax, Singleton<MC_CommonText>.getInstance.Get("LocalPushTag_StaminaMax"));

            }else{
                //ローカルプッシュ解除
                script.cancelLocalPushNotification(Singleton<MC_CommonText>.getInstance.Get("LocalPushTag_StaminaMax"));
            }
        }
    }

    /// <summary>
    /// Runs four checks in order: card count, avatar item count, main deck cost, then active avatar
    /// cost. It stops at the first failure, opens a dialog for it and returns false. A true result
    /// means every check passed and no dialog was shown.
    /// </summary>
    public static bool CheckLimitOver()
    {
        // The private checks below read the static cU_Status instead of loading it themselves, so
        // it must be refreshed here before any of them runs.
        cU_Status = Singleton<MC_LocalData>.getInstance.loadData<U_STATUS>()[0];

        bool isCardCount = false;
        string messageBody = String.Empty;
        string titleMessage = String.Empty;

        string leftButtonMessage = String.Empty;
        Home.E_PAGE leftEPage;
        string centerButtonMessage = String.Empty;
        Home.E_PAGE rightEPage;
        string rightButtonMessage = String.Empty;

        // A false result means the card count is over the limit. The dialog gets three buttons,
        // and all three callbacks are onWindowClick.
        isCardCount = isCardCountcheck();  // カードの所持数を調べる
        if(!isCardCount)
        {
            messageBody = Singleton<MC_CommonText>.getInstance.Get("Card") + Singleton<MC_CommonText>.getInstance.Get("MessageOver") + "\n" + Singleton<MC_CommonText>.getInstance.Get("YouMayExpandBoxOrDecreaseCard");
            titleMessage = Singleton<MC_CommonText>.getInstance.Get("Card") + Singleton<MC_CommonText>.getInstance.Get("Over");
            leftButtonMessage = Singleton<MC_CommonText>.getInstance.Get("BoxExpand");
            leftEPage = Home.E_PAGE.CARD_BOX_EXPAND;
            centerButtonMessage = Singleton<MC_CommonText>.getInstance.Get("CardStrengthen");
            rightEPage = Home.E_PAGE.CARD_MIX;
            rightButtonMessage = Singleton<MC_CommonText>.getInstance.Get("CardSell");
            var rightEPage_b = Home.E_PAGE.CARD_SELL;

            var messageDict = new Dictionary<string, string>{
                {MC_WindowMng.KEY_TITLE, titleMessage},
                {MC_WindowMng.KEY_MESSAGE, messageBody},
                {MC_WindowMng.KEY_L_BTN, leftButtonMessage},
                {MC_WindowMng.KEY_R_BTN, rightButtonMessage },
                {MC_WindowMng.KEY_C_BTN, centerButtonMessage }
            };
            // "Win_ErrorCardCount" also appears as a case label in onWindowClick, which switches
            // on the clicked window's name. The two strings must stay identical.
            Singleton<MC_WindowMng>.getInstance.addCommonPrefab(
                MC_WindowMng.E_ADD_MODE.CHANGE,
                "Win_ErrorCardCount",
                messageDict,
                MC_WindowMng.E_BTN_TYPE.THREE,
                0.0f,
                onWindowClick,
                onWindowClick,
                onWindowClick
            );

            return false;
        }

        // isCardCount is reused for the avatar item result; the flag only holds the latest check's
        // outcome.
        isCardCount = isAvatarItemCountcheck();  // アバターアイテムの所持数を調べる
        if (!isCardCount)
        {
            messageBody = Singleton<MC_CommonText>.getInstance.Get("Costume_ItemCount") + Singleton<MC_CommonText>.getInstance.Get("MessageOver") + "\n" + Singleton<MC_CommonText>.getInstance.Get("YouMayExpandBoxOrDecreaseCostume");
            titleMessage = Singleton<MC_CommonText>.getInstance.Get("Costume_ItemCount") + Singleton<MC_CommonText>.getInstance.Get("Over");
            leftButtonMessage = Singleton<MC_CommonText>.getInstance.Get("BoxExpand");
            leftEPage = Home.E_PAGE.AVATAR_BOX_EXPAND;
            centerButtonMessage = Singleton<MC_CommonText>.getInstance.Get("CostumeRankUp");

            rightButtonMessage = Singleton<MC_CommonText>.getInstance.Get("Costume_RecycleShortName");

            var messageDict = new Dictionary<string, string> {
                {MC_WindowMng.KEY_TITLE, titleMessage},
                {MC_WindowMng.KEY_MESSAGE, messageBody},
                {MC_WindowMng.KEY_L_BTN, leftButtonMessage},
                {MC_WindowMng.KEY_R_BTN, rightButtonMessage },
                {MC_WindowMng.KEY_C_BTN, centerButtonMessage }
            };
            // "Win_ErrorAvatarItemCount" must match its case label in onWindowClick, just like the
            // card count window.
            Singleton<MC_WindowMng>.getInstance.addCommonPrefab(
                MC_WindowMng.E_ADD_MODE.CHANGE,
                "Win_ErrorAvatarItemCount",
                messageDict,
                MC_WindowMng.E_BTN_TYPE.THREE,
                0.0f,
                onWindowClick,
                onWindowClick,
                onWindowClick
            );

            return false;
        }



        // The deck cost dialog uses a single button (E_BTN_TYPE.ONE), so only the third callback
        // is supplied and the message has no left or right labels.
        isCardCount = isCardDeckCostcheck();  // カードデッキコストを調べる
        if (!isCardCount)
        {
            messageBody = Singleton<MC_CommonText>.getInstance.Get("CardCount") + Singleton<MC_CommonText>.getInstance.Get("MessageOver") + "\n";
            titleMessage = Singleton<MC_CommonText>.getInstance.Get("CardCount") + Singleton<MC_CommonText>.getInstance.Get("Over");

            centerButtonMessage = Singleton<MC_CommonText>.getInstance.Get("DeckEdit");
            rightEPage = Home.E_PAGE.DECK_EDIT;

            var messageDict = new Dictionary<string, string> {
                {MC_WindowMng.KEY_TITLE, titleMessage},
                {MC_WindowMng.KEY_MESSAGE, messageBody},
                {MC_WindowMng.KEY_C_BTN, centerButtonMessage }
            };
            Singleton<MC_WindowMng>.getInstance.addCommonPrefab(
                MC_WindowMng.E_ADD_MODE.CHANGE,
                "Win_ErrorCardDeckCost",
                messageDict,
                MC_WindowMng.E_BTN_TYPE.ONE,
                0.0f,
                null,
                null,
                onWindowClick
            );

            return false;
        }

        // This last check depends on MC_GameData.listL_UserAvatar already holding the user's
        // avatars.
        isCardCount = isAvatarCostcheck();  // アバターコストを調べる
        if (!isCardCount)
        {
            messageBody = Singleton<MC_CommonText>.getInstance.Get("Costume_CostLabel") + Singleton<MC_CommonText>.getInstance.Get("MessageOver") + "\n";
            titleMessage = Singleton<MC_CommonText>.getInstance.Get("Costume_CostLabel") + Singleton<MC_CommonText>.getInstance.Get("Over");

            centerButtonMessage = Singleton<MC_CommonText>.getInstance.Get("Costume_Change");

            var messageDict = new Dictionary<string, string> {
                {MC_WindowMng.KEY_TITLE, titleMessage},
                {MC_WindowMng.KEY_MESSAGE, messageBody},
                {MC_WindowMng.KEY_C_BTN, centerButtonMessage }
            };
            Singleton<MC_WindowMng>.getInstance.addCommonPrefab(
                MC_WindowMng.E_ADD_MODE.CHANGE,
                "Win_ErrorAvatarCost",
                messageDict,
                MC_WindowMng.E_BTN_TYPE.ONE,
                0.0f,
                null,
                null,
                onWindowClick
            );

            return false;
        }

        // Reached only when all four checks pass.
        return true;


    }

    /// <summary>
    /// Counts every L_CARD record in local storage, with no filter by user or status. It fails only
    /// when the count exceeds CARD_MAX: 100 cards with a limit of 100 pass, and 101 fail.
    /// </summary>
    static private bool isCardCountcheck()
    {
        //カードの数多すぎ？
        var luCard = Singleton<MC_LocalData>.getInstance.loadData<L_CARD>();
        //キャラカードの合計を調べる
        if (luCard.Count > cU_Status.CARD_MAX)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Finds the deck in MC_GameData.listU_DeckStatus whose DECK_ID equals MAIN_DECK_ID and
    /// compares its COST_TOTAL with CARD_COST_MAX. That deck must be present, because element [0]
    /// is read without a count check.
    /// </summary>
    static private bool isCardDeckCostcheck()
    {
        //カードのデッキコストは超えているか
        var loadLudeckstatus = new List<U_DECK_STATUS>();
        foreach (var item in Singleton<MC_GameData>.getInstance.listU_DeckStatus)
        {
            //メインの使用中のデッキを取得
            if (item.DECK_ID == cU_Status.MAIN_DECK_ID)
            {
                loadLudeckstatus.Add(item);
                // break keeps only the first matching deck, even if a DECK_ID appears more than
                // once.
                break;
            }
            
        }
        //比較を行う
        if (loadLudeckstatus[0].COST_TOTAL > cU_Status.CARD_COST_MAX)
        {
            return false;
        }

        return true;
    }
    /// <summary>
    /// Counts avatar items whose STATUS is 1 or 2 and whose USER_ID equals the configured user ID.
    /// It fails when that count exceeds COSTUME_MAX; items with any other status are ignored.
    /// </summary>
    static private bool isAvatarItemCountcheck()
    {
        //アバターアイテムの数多すぎ？
        var luCostume = new List<L_USER_AVATAR_ITEM>();
        var LuUserAvatarItem = Singleton<MC_LocalData>.getInstance.loadData<L_USER_AVATAR_ITEM>();

        foreach (var item in LuUserAvatarItem)
        {
            //所持か新着
            if (item.STATUS == 1 || item.STATUS == 2)
            {
                // sUserId is parsed once for each item whose status matches, so a non-numeric
                // value throws on the first such item.
                if (item.USER_ID == int.Parse(Singleton<MC_Config>.getInstance.sUserId))
                {
                    luCostume.Add(item);
                }
            }
        }
        //アバターの合計を調べる
        if (luCostume.Count> cU_Status.COSTUME_MAX)
        {
            return false;
        }

        return true;
    }
    /// <summary>
    /// Takes the first avatar in MC_GameData.listL_UserAvatar that is active and belongs to the
    /// configured user, and fails when its AVATAR_COSTS exceeds AVATAR_COST_MAX. Such an avatar
    /// must exist, because element [0] is read without a count check.
    /// </summary>
    static private bool isAvatarCostcheck()
    {
        //アバターコストは超えているか
        var loadLuAvatarM = new List<L_USER_AVATAR>();

        foreach (var item in Singleton<MC_GameData>.getInstance.listL_UserAvatar)
        {
            //メインの使用中アバターを取得
            if (item.IS_ACTIVE == 1 && item.USER_ID == int.Parse(Singleton<MC_Config>.getInstance.sUserId))
            {
                loadLuAvatarM.Add(item);
                break;
            }

        }
        //比較を行う
        if (loadLuAvatarM[0].AVATAR_COSTS > cU_Status.AVATAR_COST_MAX)
        {
            return false;
        }

        return true;
    }


    /// <summary>
    /// Shared click handler for the limit dialogs. The window's GameObject name picks the case, and
    /// eBtnType picks the destination. Each case plays the OK sound and closes the window before
    /// opening a screen; a name that matches no case does nothing.
    /// </summary>
    static public void onWindowClick(GameObject go, MC_WindowMng.E_BTN_TYPE eBtnType)
    {
        switch (go.name)
        {
            case "Win_ErrorCardCount":
                // The Home component is fetched before closeWindow and is used only by the TWO
                // branch.
                Home home = GameObject.Find("Home").GetComponent<Home>();
                Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK");
                Singleton<MC_WindowMng>.getInstance.closeWindow();
                //どちらのボタンが押されたか
                if (eBtnType == MC_WindowMng.E_BTN_TYPE.TWO)
                {
                    //枠拡張のページに
                    home.changePage(Home.E_PAGE.CARD_BOX_EXPAND);
                    // After switching to card box expansion, the card menu becomes the active page
                    // and the footer highlights it.
                    GameObject.Find("Home").GetComponent<Home>().setActivePage(Home.E_PAGE.CARD_MENU);  // Home画面遷移
                    GameObject.Find("Footer").GetComponent<Footer>().SetFocus(Home.E_PAGE.CARD_MENU);
                }
                else if (eBtnType == MC_WindowMng.E_BTN_TYPE.THREE)
                {
                    //エリア選択しているなら選択しているものを閉じる
                    GameObject goAreaSelect = GameObject.Find("QuestAreaSelect");
                    // An open quest area selection is dismissed first; the null check lets this
                    // run when no area selection exists.
                    if (goAreaSelect != null)
                    {
                        goAreaSelect.GetComponent<QuestAreaSelect>().SetActOut();
                    }
                    //強化へ
                    //カードリスト呼び出し
                    GameObject goCardList = GameObject.Find("CardList");
                    if (goCardList == null)
                    {
                        // An existing CardList is reused if one is found; otherwise the prefab is
                        // instantiated. Either way it is reparented to UI_Canvas and reset to unit
                        // scale.
                        goCardList = (GameObject)Instantiate(Resources.Load("Graphics/Card/Prefab/CardList"));
                    }
                    goCardList.transform.SetParent(GameObject.Find("UI_Canvas").transform);
                    goCardList.transform.localScale = Vector3.one;
                    // Strengthen setup: one card can be selected, no deck is preselected (-1), and
                    // favorite or in-deck cards stay selectable.
                    goCardList.GetComponent<MC_CardList>().eSceneId = MC_CardList.E_CARD_SCENE.STRENGTHEN;
                    goCardList.GetComponent<MC_CardList>().eCardListType = MC_CardList.CardListType.CardStrengthen;
                    goCardList.GetComponent<MC_CardList>().SelectedCardMaxCount = 1;
                    goCardList.GetComponent<MC_CardList>().SelectedDeckId = -1;
                    //強化の時は持っている枚数をカウント
                    goCardList.GetComponent<MC_CardList>().IsShowStockCardNumHeader = true;
                    //強化の時は選択カード枚数をフッターで表示
                    goCardList.GetComponent<MC_CardList>().IsShowCardInfoFooter = true;
                    goCardList.GetComponent<MC_CardList>().IsShowSelectedDeckMark = false;
                    goCardList.GetComponent<MC_CardList>().IsShowUsedDeckMark = true;
                    goCardList.GetComponent<MC_CardList>().DenySelectFavoriteCards = false;
                    goCardList.GetComponent<MC_CardList>().DenySelectUsedDeckCards = false;
                    // Earlier selections are cleared and the selection footer is reset to 0 after
                    // the mode fields are set.
                    goCardList.GetComponent<MC_CardList>().ClearSelectedCards();
                    goCardList.GetComponent<MC_CardList>().SetCardSelectFooterLabel(0);
                    // カード選択画面フッターメッセージ設定
                    goCardList.GetComponent<MC_CardList>().SetCardInfoFooterMessage(Singleton<MC_CommonText>.getInstance.Get("Message_Card_FooterInfo", "強化"));
                    //所持カードをセット
                    goCardList.GetComponent<CardList>().ActiveUserCard = goCardList.GetComponent<MC_CardList>().GetUserCardList();
                    goCardList.GetComponent<MC_CardSort>().CardSortConditionName = "CardStrengthen";

                    // 合成リスト呼び出し
                    GameObject goCardMix = GameObject.Find("CardMix");
                    if (goCardMix == null)
                    {
                        goCardMix = (GameObject)Instantiate(Resources.Load("Graphics/Card/Prefab/CardMix"));
                    }
                    goCardMix.transform.SetParent(GameObject.Find("UI_Canvas").transform);
                    goCardMix.transform.localScale = Vector3.one;
                    // CardMix is placed 1000 units to the right of the canvas origin.
                    goCardMix.transform.localPosition = new Vector3(1000f, 0f, 0f);
                    GameObject.Find("Home").GetComponent<Home>().setActivePage(Home.E_PAGE.CARD_MENU);  // Home画面遷移
                    GameObject.Find("Footer").GetComponent<Footer>().SetFocus(Home.E_PAGE.CARD_MENU);
                }
                else if (eBtnType == MC_WindowMng.E_BTN_TYPE.ONE)
                {
                    //エリア選択しているなら選択しているものを閉じる
                    GameObject goAreaSelect = GameObject.Find("QuestAreaSelect");
                    if (goAreaSelect != null)
                    {
                        goAreaSelect.GetComponent<QuestAreaSelect>().SetActOut();
                    }
                    //売却へ
                    //カードリスト呼び出し
                    GameObject goCardList = GameObject.Find("CardList");
                    if (goCardList == null)
                    {
                        goCardList = (GameObject)Instantiate(Resources.Load("Graphics/Card/Prefab/CardList"));
                    }
                    goCardList.transform.SetParent(GameObject.Find("UI_Canvas").transform);
                    goCardList.transform.localScale = Vector3.one;
                    // Sell setup: up to 20 cards can be selected, and favorites and cards used in
                    // decks cannot be. IsClearSelectCards is set to false here, whereas the
                    // strengthen branch calls ClearSelectedCards.
                    goCardList.GetComponent<MC_CardList>().eSceneId = MC_CardList.E_CARD_SCENE.SELL;
                    goCardList.GetComponent<MC_CardList>().eCardListType = MC_CardList.CardListType.CardSell;
                    goCardList.GetComponent<MC_CardList>().SelectedDeckId = -1;
                    goCardList.GetComponent<MC_CardList>().IsClearSelectCards = false;
                    goCardList.GetComponent<MC_CardList>().IsShowStockCardNumHeader = true;
                    goCardList.GetComponent<MC_CardList>().IsShowCardSellFooter = true;
                    goCardList.GetComponent<MC_CardList>().IsGrayOutCardToSelectLimit = true;
                    goCardList.GetComponent<MC_CardList>().DenySelectFavoriteCards = true;
                    goCardList.GetComponent<MC_CardList>().IsShowUsedDeckMark = true;
                    goCardList.GetComponent<MC_CardList>().DenySelectUsedDeckCards = true;
                    goCardList.GetComponent<MC_CardList>().ListType = "CardSell";
                    goCardList.GetComponent<MC_CardList>().SelectedCardMaxCount = 20;
                    //所持カードをセット
                    goCardList.GetComponent<CardList>().ActiveUserCard = goCardList.GetComponent<MC_CardList>().GetUserCardList();
                    goCardList.GetComponent<MC_CardSort>().CardSortConditionName = "CardSell";
                    GameObject.Find("Home").GetComponent<Home>().setActivePage(Home.E_PAGE.CARD_MENU);  // Home画面遷移
                    GameObject.Find("Footer").GetComponent<Footer>().SetFocus(Home.E_PAGE.CARD_MENU);
                }
                break;
            case "Win_ErrorAvatarItemCount":
                Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK");
                Singleton<MC_WindowMng>.getInstance.closeWindow();
                Home home2 = GameObject.Find("Home").GetComponent<Home>();
                //どちらのボタンが押されたか
                if (eBtnType == MC_WindowMng.E_BTN_TYPE.TWO)
                {
                    //枠拡張のページに
                    home2.changePage(Home.E_PAGE.AVATAR_BOX_EXPAND);
                }
                else if (eBtnType == MC_WindowMng.E_BTN_TYPE.THREE)
                {
                    //エリア選択しているなら選択しているものを閉じる
                    GameObject goAreaSelect = GameObject.Find("QuestAreaSelect");
                    if (goAreaSelect != null) {
                        goAreaSelect.GetComponent<QuestAreaSelect>().SetActOut();
                    }
                    //強化へ
                    //アバター一覧を呼び出し
                    var goAvatarList = Instantiate(Resources.Load("Graphics/Avatar/Prefab/AvatarBox")) as GameObject;
                    goAvatarList.transform.SetParent(GameObject.Find("UI_Canvas").transform);
                    goAvatarList.transform.localScale = Vector3.one;
                    //アイテム選択画面として起動
                    goAvatarList.GetComponent<AvatarItemList>().sSceneName = SceneNames.AvatarRankUp;
                    goAvatarList.name = "AvatarEnhance";
                    //ナビゲーションに強化を設定
                    Singleton<MC_Navigation>.getInstance.drawNavigation("CostumeEnhance");
                }
                else if (eBtnType == MC_WindowMng.E_BTN_TYPE.ONE)
                {
                    //エリア選択しているなら選択しているものを閉じる
                    GameObject goAreaSelect = GameObject.Find("QuestAreaSelect");
                    if (goAreaSelect != null)
                    {
                        goAreaSelect.GetComponent<QuestAreaSelect>().SetActOut();
                    }
                    //リサイクルへ
                    //アバター一覧を呼び出し
                    var goAvatarList = Instantiate(Resources.Load("Graphics/Avatar/Prefab/AvatarRecycle")) as GameObject;
                    goAvatarList.transform.SetParent(GameObject.Find("UI_Canvas").transform);
                    goAvatarList.transform.localScale = Vector3.one;
                    //アイテム選択画面として起動
                    goAvatarList.GetComponent<AvatarItemList>().sSceneName = SceneNames.AvatarRecycle;
                    goAvatarList.name = "AvatarRecycle";
                    //ナビゲーションにリサイクルを設定
                    Singleton<MC_Navigation>.getInstance.drawNavigation("CostumeRecycle");
                }
                break;
            // The deck cost dialog has one button, so eBtnType is not checked and any click opens
            // a new DeckEdit screen on UI_Canvas.
            case "Win_ErrorCardDeckCost":
                Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK");
                Singleton<MC_WindowMng>.getInstance.closeWindow();
                //エリア選択しているなら選択しているものを閉じる
                GameObject goAreaSelects = GameObject.Find("QuestAreaSelect");
                if (goAreaSelects != null)
                {
                    goAreaSelects.GetComponent<QuestAreaSelect>().SetActOut();
                }
                //インスタンス
                GameObject goDeckEdit = Instantiate(Resources.Load("Graphics/Deck/Prefab/DeckEdit")) as GameObject;
                //引き継ぐ
                goDeckEdit.transform.SetParent(GameObject.Find("UI_Canvas").transform);
                goDeckEdit.transform.localScale =Vector3.one;
                //ナビゲーションにデッキ編集を設定
                Singleton<MC_Navigation>.getInstance.drawNavigation("EditDeck");
                break;
            // Likewise, any click on the avatar cost dialog opens a new AvatarChange screen, named
            // so that it can be found by name.
            case "Win_ErrorAvatarCost":
                Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK");
                Singleton<MC_WindowMng>.getInstance.closeWindow();
                //エリア選択しているなら選択しているものを閉じる
                GameObject goAreaSelectCost = GameObject.Find("QuestAreaSelect");
                if (goAreaSelectCost != null) {
                    goAreaSelectCost.GetComponent<QuestAreaSelect>().SetActOut();
                }
                //アバター一覧を呼び出し
                GameObject goAvatarChange = Instantiate(Resources.Load("Graphics/Avatar/Prefab/AvatarChange")) as GameObject;
                goAvatarChange.transform.SetParent(GameObject.Find("UI_Canvas").transform);
                goAvatarChange.transform.localScale = Vector3.one;
                goAvatarChange.name = "AvatarChange";
                //ナビゲーションにアバター変更を設定
                Singleton<MC_Navigation>.getInstance.drawNavigation("CostumeChange");
                break;
            // CheckLimitOver never opens Win_Error. This case closes the window and returns to the
            // title scene.
            case "Win_Error":
                Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK");
                Singleton<MC_WindowMng>.getInstance.closeWindow();
                Singleton<MC_GameMain>.getInstance.changeScene(MC_GameMain.E_SCENE.TITLE);
                break;

        }
    }

}
