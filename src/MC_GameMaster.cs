/*
 * Cross-scene shared state: one singleton whose public fields screens and API handlers write and
 * later read back. These include API result flags, error codes, list and tab selections, transfer
 * data and event-quest results. Nothing in the class ties the fields together, so each keeps
 * whatever value was last assigned for as long as the singleton lives. The methods query the local
 * database through MC_LocalData.loadData, using equality conditions combined with AND, for a
 * user's avatar or an avatar item.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class MC_GameMaster : Singleton<MC_GameMaster>
{
    /// <summary>NewsType: なし</summary>
    public enum E_NEWS_STATUS
    {
        /// <summary>
        /// eNewsStatus has no initializer, so it starts at NONE (0), the same value as INIT_CACHE.
        /// </summary>
        NONE = 0,
        CREATED = 1,
        CLOSED = 2,
        INIT_CACHE = NONE,      // unread since Title reset it: Home opens the news once
    }
    /// <summary>NewsType: AvatarModel</summary>
    private const int AVATAR_STATUS_NON = 0;
    /// <summary>
    /// GetUserActiveAvatar passes this as the IS_ACTIVE filter. Passing AVATAR_STATUS_NON (0) to
    /// GetUserAvatar omits that filter entirely.
    /// </summary>
    private const int AVATAR_STATUS_ACTIVE = 1;
    private const int A_MODEL_FALSE = 0;
    private const int A_MODEL_TRUE = 1;

    /// <summary>NewsType: 祝福機能</summary>
    /// 祝福状態: 送信に成功したか
    public int nInvitationIsSuccess;
    /// 祝福機能メッセージ
    public string sInvitationMessage = System.String.Empty;

    /// <summary>FriendType: 祝福機能</summary>
    /// FriendId
    public int nFriendId;

    /// 価格調整のため、ベースのライフを超えたライフを消費したか
    public int nIsOverCost;

    /// <summary>LoginBonus</summary>
    /// ログイン年月の記憶用
    public int nLoginBonusLoginMonth;
    /// ログインボーナスの累計ログイン日数の記憶(ログインが確定できない場合があるので、loginドキュワ前は0）
    public int nLoginBonusLoginCount;
    /// ログインボーナスのページ画像ファイル名
    public string sLoginBonusBackground = System.String.Empty;

    /// <summary>RookieBonus</summary>
    /// ログイン年月の記憶用
	public int nRookieBonusLoginCount;
    /// ログインボーナスのページ画像ファイル名
	public string sRookieBonusBackground = System.String.Empty;

    /// <summary>MissionClear: ミッション</summary>
    /// ミッション画面でタップしたミッションのid( Unityからのキーのみ)
    public int nMissionMissionType;
    /// <summary>MissionClear: ミッション</summary>
    /// ミッション画面でタップしたミッションのid( Unityからのキーのみ)
    public int nMissionMissionId;
    /// ゲーム画面でクリアしたミッションをポップアップ表示する用( Unityからのキーのみ)
    public int nMissionMissionIsClear;

    /// イベントクエストのデータ
    public U_QUEST cUserEventQuestUQuest;		// ユーザーカード情報(クエスト)
    public U_EVENT cUserEventQuestUEvent;		// ユーザーイベント情報
    public U_STATUS cUserEventQuestUStatus;		// イベント情報
    /// <summary>
    /// These lists have no initializer and stay null until a caller assigns them.
    /// </summary>
    public List<L_TEMP_RESULT_ITEM> cUserEventQuestResultItem; 	// 一時報酬
    public List<L_DIALOG> cUserEventQuestLDialog; 				// 一時ダイアログ
    public int nUserEventQuestYellPoint; 							// エールの大きさ
    public int nUserEventQuestItemStatus; 						// アイテム獲得のポップ制御用ステータス
    public int nUserEventQuestGetGp; 								// クエストクリア時に獲得したGP量
    public string sUserEventQuestStageName = System.String.Empty; // クエストクリア時のステージ名前（表示用）
    public int nUserEventQuestGetExp; 							// クエストクリア時に獲得したEXP量
    public int nUserEventQuestGetYell; 							// クエストクリア時に獲得したYELL量
	public int nUserEventQuestGetNoteLv; 						// クエストクリア時に昇格した音符レベル

    /// <summary>UserTransfer: ユーザー引継ぎ</summary>
    /// ユーザー引継ぎの時登録出来る情報
	public int nUserTransferLv;
	public string sUserTransferUserName = System.String.Empty;

    /// <summary>現在のプロフィールの公開ステータス(1:公開、2:未公開)</summary>
    public int nProfileStatus;

    /// <summary>UserExchangeItem など</summary>
    /// ルーブル交換、アバターアイテム
    /// Exchange: プレゼントBOXへ送ったかどうか
    public int nExchangeIsGivePresent;
    /// Exchange: エラーコード
    public int nExchangeErrCode;
    /// Exchange: エラーメッセージ
    public string sExchangeErrMsg = System.String.Empty;

    /// <summary>UserCard: カード関連</summary>
    public int nCostumeBoxErrCode;
    public int nCardBoxErrCode;

    public ExchangeEventType eExchangeEventType;

    /// マスタ管理テーブル: DL回数
    public int nMasterTableDownloadCnt;
    /// マスタ管理テーブル: DL回数MAX値
    public int nMasterTableDownloadMaxCnt;

    /// <summary>UserDeck: デッキ関連</summary>
    public int nUserDeckStatusFriendSpecialCard;

    /// <summary>UserCard: カード関連</summary>
    public int nUserCardSuccess;

    /// <summary>UserEvent: クエスト関連</summary>
    public int nEventQuestStatus;

    public int nQuestLimitFlag;
    /// <summary>
    /// Holds a list of QUEST_LIMIT_CHECK_DATA and starts null.
    /// </summary>
    public List<QUEST_LIMIT_CHECK_DATA> nQuestLimitCheckData;

    /// <summary>UserQuest: クエスト関連</summary>
    public int nQuestStatus;

    /// <summary>AvatarItem: アバター関連</summary>
    public int nAvatarItemErrCode;

    /// <summary>キャンペーンボーナス: ホームでの強制リロードページ指定</summary>
    public int nCampaignRewardIsSuccess;
    /// <summary>キャンペーンボーナス: ホームでの強制リロードページ指定</summary>
    public string sCampaignRewardMessage = System.String.Empty;

    /// <summary>L_MISSION</summary>
    public L_MISSION cDetailMission;
    /// <summary>ミッションタブの状態維持</summary>
    public MissionList.MissionEventType eMissionEventType = MissionList.MissionEventType.Daily;
    /// ミッションページスクロール情報(前ページから戻ってきた時にスクロール位置を復元)
    public MissionList.MissionDisplayStatusCode eMissionDisplayStatusCode = MissionList.MissionDisplayStatusCode.Normal;
    public float ScrollValue = 1.0f;

    /// レアリティ強化リスト
    public List<M_AVATAR_ITEM_RANK_UP_MATERIAL_ITEM> dicM_AVATAR_ITEM_RANK_UP_MATERIAL_ITEM;

    /// ミッション報酬受け取りが成功したか
    public bool bMissionRewardIsSuccess;
    /// ミッションの報酬受取レスポンスのステータス値
    public int nMissionRewardStatus;
    /// ミッションの報酬受取のミッションID
    public int nMissionRewardMissionId;

    /// <summary>プレゼントボックス</summary>
    public bool bPresentIsSuccess;
    /// プレゼントボックスの遷移元を保持（プレゼントボックスのタブを開くとき使用）
    public int nPresentPageNum;
    /// プレゼントボックスのリストを表示する場合に使用するページ数
    public int nPresentListPageNum = 1;

    /// <summary>スタミナ情報取得</summary>
    public string sEventPointNowDate = System.String.Empty;

    /// <summary>スタミナ・クエスト情報取得</summary>
    // スタミナ
    public int nUserStaminaErrCode;
    // クエスト
    public int nQuestIsPlaying;
    public int nQuestIsRaid;

    /// アバター変更成功ステータス
    public int nAvatarErrCode;
    /// カード
    public int nCardStatus;
    public int nUserNameErrCode;

	public int nFavorite;
	public Int32 LastSelectedDeckId = 0;
	/// <summary>
	/// Starts null, like lFriend and the avatar lists below, so readers must handle the unassigned
	/// case.
	/// </summary>
	public List<L_BONUS_REWARD> sBonus = null;


    /// マスターデータ管理
    public string sMasterManagementNowDate = System.String.Empty;

    /// ユーザーデータ管理
    public string sMasterTableTableId = System.String.Empty;
    public string sMissionNowDate = System.String.Empty;
    public string sUserTableTableId = System.String.Empty;

    /// アプリケーションのバージョン情報
    /// イベントページ確認用
    public int nAppExistNewVersion;
    /// 最初のログインかどうか
    public int nAppIsInitData;
    /// イベント開催中かどうか
	public int nEventQuestIsPlaying;

    //! 選択エリアのオブジェクト<br>
    public GameObject goSelectAreaObject;

    public FriendMode TargetMode;

    public int TargetFriendId;

    public List<L_FRIEND> lFriend = null;

    // 楽曲関連
    public string sSelectMusicAssetPath = System.String.Empty;
    public string sSelectMusicAssetFileName = System.String.Empty;

    /// カードリストのシーンを保持する
    public MC_CardList.E_CARD_SCENE eSceneId;
    /// カードリストの表示形式（スキル、スペシャルカード）を保持する
    public MC_CardList.CardListType eCardListType;

    /// ゲームのステータス
    public int nErrorCode;

    /// ニュースステータス(NewsType)
    public MC_GameMaster.E_NEWS_STATUS eNewsStatus;

	/// Gacha告知用引継ぎ情報
	/// トランスファーパスワード
	public string sTransferPassword = System.String.Empty;
	/// トランスファーコード
	public string sTransferCode = string.Empty;

	/// メンテナンスワード
	public string sMaintenanceWord = string.Empty;

    ~MC_GameMaster()
    {
    }

    /// <summary>
    /// Filters on USER_ID and IS_ACTIVE = 1 with no ID condition. Returns null when the user has no
    /// active avatar row.
    /// </summary>
    public L_USER_AVATAR GetUserActiveAvatar(int user_id)
    {
        L_USER_AVATAR userAvatar = null;
        userAvatar = GetUserAvatar(user_id, MC_GameMaster.AVATAR_STATUS_ACTIVE, 0);
        return userAvatar;
    }

    /// <summary>
    /// USER_ID is always part of the filter, while a status or id of 0 is left out. For example,
    /// (5, 0, 12) gives {USER_ID: 5, ID: 12}.
    /// </summary>
    public L_USER_AVATAR GetUserAvatar(int user_id, int status, int id)
    {
        L_USER_AVATAR userAvatar = null;
        Dictionary<string, System.Object> condition = new Dictionary<string, System.Object>();
        condition.Add("USER_ID", user_id);
        if (status != 0)
        {
            condition.Add("IS_ACTIVE", status);
        }
        if (id != 0)
        {
            condition.Add("ID", id);
        }
        // AND combines the conditions, so a row must match every key added above.
        List<L_USER_AVATAR> lList = MC_LocalData.getInstance.loadData<L_USER_AVATAR>(condition, MC_LocalData.E_CONDITION.AND);
        if (lList != null && lList.Count > 0)
        {
            // Each row overwrites the previous one, so when several rows match, the last row in
            // the result is returned. The method returns null when none match.
            foreach (L_USER_AVATAR data in lList)
            {
                userAvatar = data;
            }
        }
        return userAvatar;
    }

    /// <summary>ローカルDBからユーザーアバターアイテム情報取得</summary>
    public L_USER_AVATAR_ITEM GetUserAvatarItem(int itemId)
    {
        // The first row matching ID is returned. With no match, a newly constructed
        // L_USER_AVATAR_ITEM comes back instead of null, so callers should not test for null to
        // detect a missing item.
        Dictionary<string, System.Object> condition = new Dictionary<string, System.Object>();
        condition.Add("ID", itemId);
        List<L_USER_AVATAR_ITEM> lList = MC_LocalData.getInstance.loadData<L_USER_AVATAR_ITEM>(condition, MC_LocalData.E_CONDITION.AND);
        L_USER_AVATAR_ITEM data = new L_USER_AVATAR_ITEM();
        if (lList != null && lList.Count > 0)
        {
            return lList[0];
        }
        return data;
    }

    // マスタデータを保持
    public List<L_USER_AVATAR_ITEM> listL_UserAvatarItem;
    /// <summary>
    /// Like listL_UserAvatarItem, it is null until assigned.
    /// </summary>
    public List<L_USER_AVATAR_BOOK> listL_UserAvatarBook;
}
