/*
 * A single day slot of the bonus dialog. Write-only properties set the icon, the number and the
 * stamp image, and each one skips a reference that is not assigned. PushStamp waits for the
 * sheet's draw animation to end, then plays the stamp animation and makes the stamp visible again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LoginBonusDialog_PartsComponent : MonoBehaviour
{


    public Image BonusIconSprite;
    public Image StampSprite;
    public Text BonusCountLabel;
    public Animator StampAnimation;

    /// <summary>
    /// ボーナスアイコン
    /// </summary>
    public Sprite BonusIcon
    {
        // There is no getter, so callers can only write this value.
        set
        {
            if (BonusIconSprite != null)
            {
                BonusIconSprite.sprite = value;
            }
        }
    }

    /// <summary>
    /// ボーナス回数
    /// </summary>
    public int BonusCount
    {
        set
        {
            if (BonusCountLabel != null)
            {
                // Shows the number as plain digits, for example 7 becomes "7".
                BonusCountLabel.text = value.ToString();
            }
        }
    }

    /// <summary>
    /// ボーナススタンプ
    /// </summary>
    public Sprite BonusStamp
    {
        set
        {
            if (StampSprite != null)
            {
                // Only the sprite is changed. Whether it is visible depends on its color alpha,
                // which LoginBonusDialog sets to 0 for today's stamp.
                StampSprite.sprite = value;
            }
        }
    }

    /// <summary>
    /// スタンプ押下
    /// </summary>
    /// <returns></returns>
    public IEnumerator PushStamp()
    {
        //押下
        if (StampSprite != null)
        {
            // Waits half a second, then searches the whole scene for an object named "BonusSheet"
            // and takes its parent, which must have MC_DrawStyle.
            yield return new WaitForSeconds(0.5f);
            //タンブルビュー兄弟待ち
            GameObject _goParent = GameObject.Find("BonusSheet").transform.parent.gameObject;
            // Polls once per frame until the parent's drawing animation ends, so the stamp does
            // not play while the sheet is still moving.
            while (_goParent.GetComponent<MC_DrawStyle>().isDrawAnim())
            {
                yield return null;
            }

            //アニメーション開始


            //エフェクトのアニメータはDISABLEにしているので、有効に変えます
            StampAnimation.enabled = true;
            //フラグを下ろして再生
            StampAnimation.SetInteger("LoginAchieved", (int)CommonConstants.E_LOGIN_ACHIEVE_STATE.NOT_ACHIEVED);

            //ステートを取得
            AnimatorStateInfo stateInfo = StampAnimation.GetCurrentAnimatorStateInfo(0);
            
            //ステートが終わるまで待つ
            while (stateInfo.IsName("LoginStamp_Push"))
            {
                // Reads the state again each frame, because the struct read earlier does not
                // update, and the loop ends once the state is no longer "LoginStamp_Push".
                yield return null;
                stateInfo = StampAnimation.GetCurrentAnimatorStateInfo(0);
            }

            //色を戻す
            Color color;
            color.a = 1.0f;
            color.r = 255;
            color.g = 255;
            color.b = 255;
            // Alpha 1 makes the stamp opaque again after the animation.
            StampSprite.color = color;
        }
    }



}
