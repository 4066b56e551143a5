using UnityEngine;

public enum FriendStateID
{
    /// <summary>
    /// Values are fixed; 8 is unused and 0 matches no member.
    /// </summary>
    Friend      = 1,    //フレンド
    Apply       = 2,    //フレンド申請中
    Cancel      = 3,    //フレンド申請キャンセル
    NG          = 4,    //フレンド拒否
    Refuse      = 5,    //フレンド相手から拒否された
    Refused     = 6,    //フレンド相手を拒否した
    Applied     = 7,    //フレンド相手から申請された
    Others      = 9,    //それ以外（フレンド数上限（未使用。※ステータスの代わり応答値appear_app_cnt_flgで判断））
}
