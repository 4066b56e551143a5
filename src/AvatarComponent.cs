/*
 * Builds a user's avatar look on a MonoBehaviour by grouping the renderers assigned in the
 * inspector into arrays and pushing textures and an unlit cutout shader into them.
 * InitializeAvatar finds the helper components, reads the user's active avatar, collects its item
 * ids and hands them to SetAvatarItems. That step sorts items by type into head, body, left-hand
 * and right-hand flags, then runs a completion callback that prepares the stand sprite and sets
 * isEnd back to true for pollers of GetIsChange. UnSetAvatarItem puts default textures from
 * Resources onto the hand-item and pet renderers. Awake must run before any texture step, because
 * every renderer array the other methods index is built there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AvatarComponent : MonoBehaviour
{
    const int AVATAR_COMPONENT_FALSE = 0;   //コンポーネントfalse
    const int AVATAR_COMPPONENT_TRUE = 1;   //コンポーネントtrue

    /// <summary>
    /// These values equal AvatarParts.left and AvatarParts.right and the type codes 3 and 4 handled
    /// in the SetAvatarItems switch.
    /// </summary>
    private const int AVATAR_TYPE_LEFT = 3;  //左手
    private const int AVATAR_TYPE_RIGHT = 4; //右手
    /// <summary>
    /// Four matches the number of members in AvatarParts (Hair, Clothe, left, right).
    /// </summary>
    private const int AvatarPartsMax = 4;    //アバター要素の最大数
    // Pet
    private const string AVATAR_ITEM_PET_TEXTURE = "Pet";

    public Avatar mAvatar;
    
    public L_USER_AVATAR activeAvatar;

    public ChangeCostumeAPI changeCostumeAPIController;
    private int userId;            //ユーザーID
    /// <summary>
    /// Starts true so GetIsChange reports no pending build before the first InitializeAvatar; that
    /// method sets it false and its completion callback sets it true again.
    /// </summary>
    private bool isEnd = true;            //全て取得する前であるか
    /// <summary>
    /// Starts true and is read through GetIsChangeFriend.
    /// </summary>
    private bool isFriendEnd = true;            //全て取得する前であるか
    private bool isError;            //エラーフラグ
    /// <summary>
    /// These four part flags are set true for every item in SetAvatarItems, then the flag for that
    /// item's type is cleared; the per-part setters set their own flag back to true.
    /// </summary>
    private bool isHead;           //ヘッド（終了フラグ）
    private bool isBody;           //ボディ（終了フラグ）
    private bool isLeft;            //左アイテム（終了フラグ）
    private bool isRight;           //右アイテム（終了フラグ）
    private int avatarPartsNum;

    private Avatar avatarModel;                  //アバター用
    private MC_AvatarItem avatarItemModel;       //アバターアイテム用

    private AvatarActionHome avatarActionHome;

    public bool isChangingCharacter = false;

    #region テクスチャを当てるパラメーター

    /// <summary>
    /// 頭アート
    /// </summary>
    private string[,] AssetHeadData = {
                                        { string.Empty, "head" },  //Hair01    
                                        { string.Empty, "head" },      //EyeBrow_Kiri  EyeBrow_Kiri
                                        { string.Empty, "head" },      //EyeBrow_Normal  EyeBrow_Normal
                                        { string.Empty, "head" },      //EyeBrow_shobon  EyeBrow_SHOBON
                                        { string.Empty, "head" },      //Eye_Close  Eye_Close
                                        { string.Empty, "head" },      //Eye_Kyaa  Eye_Kyaa
                                        { string.Empty, "head" },      //Eye_Kyoton  Eye_Kyoten
                                        { string.Empty, "head" },      //Eye_Niko  Eye_Niko
                                        { string.Empty, "head" },      //Eye_Normal  Eye_Normal2
                                        { string.Empty, "head" },      //Eye_Oko  Eye_Oko
                                        { string.Empty, "head" },      //Mouth_Anguri  Mouth_Anguri
                                        { string.Empty, "head" },      //Mouth_Nikkori  Mouth_Nikkori
                                        { string.Empty, "head" },      //Mouth_Oko  Mouth_Oko
                                        { string.Empty, "head" },      //Mouth_Open  Mouth_Open
                                        { string.Empty, "head" }       //Mouth_Pokaan  Mouth_Pokaan
                                     };
    /// <summary>
    /// ヘッドアート
    /// </summary>
    public Renderer BHair_All = null;
    /// <summary>
    /// 体ｱｰﾄ
    /// </summary>
    private string[,] AssetBodyData = {
                                      { string.Empty, "body" },   //ABode_Upper  AChest_PANT
                                      { string.Empty, "body" },   //AArmLT  aArm_L
                                      { string.Empty, "body" },   //AArmRT  aArm_R
                                      { string.Empty, "body" },   //ALegLT  aLeg_L
                                      { string.Empty, "body" },   //ALegRT  aLeg_R
                                      { string.Empty, "body" }   //ABoddyLower_Away  ABoddy_Under
                                     };
    /// <summary>
    /// ボディアート
    /// </summary>
    public Renderer AArmLT = null;
    public Renderer AArmRT = null;
    public Renderer ALegLT = null;
    public Renderer ALegRT = null;
    public Renderer ABoddy_Upper = null;
    public Renderer ABoddyLower_Away = null;
    /// <summary>
    /// 左アイテムアート
    /// </summary>
    private string[,] AssetItemLData = { { string.Empty, "Item" } };
    /// <summary>
    /// 左アイテムアート
    /// </summary>
    public Renderer Item_L = null;
    /// <summary>
    /// 右アイテムアート
    /// </summary>
    private string[,] AssetItemRData = { { string.Empty, "Item" } };
    /// <summary>
    /// 右アイテムアート
    /// </summary>
    public Renderer Item_R = null;

    // pet
    private string[,] AssetPetData = { { string.Empty, AVATAR_ITEM_PET_TEXTURE } };
    /// <summary>
    /// Shares the right-hand slot with the item renderer: SetAvatarItemRight and UnSetAvatarItem
    /// always write to both Item_R and this renderer together.
    /// </summary>
    public Renderer Pet = null;
    /// <summary>
    /// 顔アート
    /// </summary>
    private string[,] AssetFaceData = { };
    /// <summary>
    /// 顔アート
    /// </summary>
    public Renderer EyeBrow_Kiri = null;
    public Renderer EyeBrow_Normal = null;
    public Renderer EyeBrow_shobon = null;
    public Renderer Eye_Close = null;
    public Renderer Eye_Kyaa = null;
    public Renderer Eye_Kyoton = null;
    public Renderer Eye_Niko = null;
    public Renderer Eye_Normal = null;
    public Renderer Eye_Oko = null;
    public Renderer Mouth_Anguri = null;
    public Renderer Mouth_Nikkori = null;
    public Renderer Mouth_Oko = null;
    public Renderer Mouth_Open = null;
    public Renderer Mouth_Pokaan = null;

    #endregion

    private string animationPath = "UAvatar/Avatar";

    #region アサインしているレンダラー

    /// <summary>
    /// 顔レンダラーアサイン
    /// </summary>
    private Renderer[] AssetFaceObject = { };
    /// <summary>
    /// 体レンダラーアサイン
    /// </summary>
    private Renderer[] AssetBodyObject = { };
    /// <summary>
    /// Filled in Awake with 15 entries, one per row of AssetHeadData, in the same order as that
    /// table's comments.
    /// </summary>
    private Renderer[] AssetHeadObject = { };
    /// <summary>
    /// 左アイテムレンダラーアサイン
    /// </summary>
    private Renderer[] AssetItemLObject = { };
    /// <summary>
    /// 右アイテムレンダラーアサイン
    /// </summary>
    private Renderer[] AssetItemRObject = { };

    // pet
    private Renderer[] AssetPetObject = { };

    #endregion

    #region ロード用

    /// <summary>
    /// 顔アート用アセット情報
    /// </summary>
    private UnityEngine.Object[] FaceAssets = null;
    /// <summary>
    /// 体アート用アセット情報
    /// </summary>
    private UnityEngine.Object[] BodyAssets = null;

    #endregion

    #region unity関数

    /// <summary>
    /// C# field initializers cannot read other instance fields, so arrays holding the
    /// inspector-assigned renderers have to be built at runtime. Any entry is null when its
    /// inspector slot is left empty.
    /// </summary>
    private void Awake()
    {
        //ファイルトップで初期化できないため、ここで。
        AssetFaceObject = new Renderer[]
        {

         };
        // Hair comes first, followed by eyebrows, eyes and mouths: fifteen renderers in all.
        AssetHeadObject = new[]
        {
                                                          BHair_All
                                                        , EyeBrow_Kiri
                                                        , EyeBrow_Normal
                                                        , EyeBrow_shobon
                                                        , Eye_Close
                                                        , Eye_Kyaa
                                                        , Eye_Kyoton
                                                        , Eye_Niko
                                                        , Eye_Normal
                                                        , Eye_Oko
                                                        , Mouth_Anguri
                                                        , Mouth_Nikkori
                                                        , Mouth_Oko
                                                        , Mouth_Open
                                                        , Mouth_Pokaan
        };

        // Must keep six entries, because SetAvatarItemBody loops over the row count of
        // AssetBodyData (6) and uses the same index into this array.
        AssetBodyObject = new[] {
                                 AArmLT
                               , AArmRT
                               , ALegLT
                               , ALegRT
                               , ABoddy_Upper
                               , ABoddyLower_Away
                               };

        // One-element arrays so that the one-row AssetItemLData and AssetItemRData tables index
        // them in step.
        AssetItemLObject = new[] { Item_L };   //"Item"
       
        AssetItemRObject = new[] { Item_R };   //"Item"

        // pet
        AssetPetObject = new[] { Pet };
        
    }

    /// <summary>
    /// Fills avatarModel and avatarItemModel from a scene object named "AvatarChange" only while
    /// they are still null. If InitializeAvatar already took components from this object, those are
    /// kept.
    /// </summary>
    private void Start()
    {
        if (avatarModel == null && GameObject.Find("AvatarChange") != null)
        {
            avatarModel = GameObject.Find("AvatarChange").GetComponent<Avatar>();               //アバター用
        }
        if (avatarItemModel == null && GameObject.Find("AvatarChange") != null)
        {
            avatarItemModel = GameObject.Find("AvatarChange").GetComponent<MC_AvatarItem>();    //アバターアイテム用
        }
    }

    #endregion
    
    /// <summary>
    /// Returns isEnd: false while InitializeAvatar is building, true before the first call and
    /// after the callback has run.
    /// </summary>
    public bool GetIsChange()
    {
        return isEnd;
    }

    public bool GetIsChangeFriend()
    {
        return isFriendEnd;
    }

    /// <summary>
    /// Stores the id used by the parameterless InitializeAvatar, so it must be called before that
    /// overload.
    /// </summary>
    public void SetUserID(int memberId)
    {
        userId = memberId;
    }


    #region アバター作成

    public void AnimationHome()
    {

    }

    /// <summary>
    /// Uses the stored userId, which is 0 until SetUserID or InitializeAvatar(int) assigns it.
    /// </summary>
    public void InitializeAvatar()
    {
        InitializeAvatar(userId);
    }

    /// <summary>
    /// アバターの初期化（起動時に呼び出し用）
    /// 呼び出し後の「isEnd」フィールドを確認することにより、全てのアバター要素が取得できているのか
    /// isEnd == true → 全要素の取得完了
    /// isEnd == false → 進行中
    /// </summary>
    /// <param name="memberId"></param>
    public void InitializeAvatar(int memberId)
    {
        //test
        if(GetComponent<Avatar>() != null)
        {
            // Records a timing sample using realtimeSinceStartup. Matching calls in the completion
            // callback take the labelled sample after the stand and the final sample.
            GetComponent<Avatar>().MeasureAvatarCreate(Time.realtimeSinceStartup, string.Empty, false, false);
        }

        userId = memberId;
        // Falls back to components on this object when Start found no AvatarChange object.
        // GetUserActiveAvatar below needs an MC_AvatarItem from one of these sources.
        if (avatarModel == null)
        {
            avatarModel = GetComponent<Avatar>();               //アバター用
        }
        if (avatarItemModel == null)
        {
            avatarItemModel = GetComponent<MC_AvatarItem>();    //アバターアイテム用
        }

        isEnd = false;

        //アクティブアバター情報を取得
        activeAvatar = avatarItemModel.GetUserActiveAvatar(userId);
        // Hair and clothe ids are always added, while a hand id of 0 means an empty hand and is
        // left out. Example: HAIR_ID 5, CLOTHE_ID 9, LEFT_ID 0, RIGHT_ID 12 gives {5, 9, 12}.
        List<int> ids = new List<int>();
        ids.Add(activeAvatar.HAIR_ID);
        ids.Add(activeAvatar.CLOTHE_ID);
        if(activeAvatar.LEFT_ID != 0)
        {
            ids.Add(activeAvatar.LEFT_ID);
        }
        if(activeAvatar.RIGHT_ID != 0)
        {
            ids.Add(activeAvatar.RIGHT_ID);
        }
        
        var itemIds = ids.ToArray();

        // SetAvatarItems calls this callback as its last step, so isEnd is true again by the time
        // InitializeAvatar returns.
        SetAvatarItems(userId, itemIds, () =>
        {
            SetStandView();
            //test
            if (GetComponent<Avatar>() != null)
            {
                GetComponent<Avatar>().MeasureAvatarCreate(Time.realtimeSinceStartup, "台座", true, false);
            }

            isEnd = true;

            //test
            if (GetComponent<Avatar>() != null)
            {
                GetComponent<Avatar>().MeasureAvatarCreate(Time.realtimeSinceStartup, string.Empty, false, true);
            }
        });
    }

    /// <summary>
    /// Briefly activates the child named "Stand" so its SpriteRenderer can take the sprite, then
    /// deactivates it. The stand ends hidden but has its sprite ready. It needs that child and a
    /// loaded "uiparts" bundle.
    /// </summary>
    public void SetStandView()
    {
        transform.FindChild("Stand").gameObject.SetActive(true);

        AssetBundle ab = null;
        Sprite sp = null;

        ab = Singleton<AssetBundleMng>.getInstance.getAssetBundle("uiparts");

        // Forms the asset name "Costume_ChangeOfClothes_Stand.png" inside the bundle.
        sp = ab.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_ChangeOfClothes_Stand"));

        transform.FindChild("Stand").gameObject.GetComponent<SpriteRenderer>().sprite = sp;

        transform.FindChild("Stand").gameObject.SetActive(false);
    }

    /// <summary>
    /// アバターアイテム一覧を取得しアバター要素の設定を行う
    /// </summary>
    /// <param name="user_id"></param>
    /// <param name="items"></param>
    /// <param name="callback"> フィールドの初期化用</param>
    private void SetAvatarItems(int user_id, int[] items, Action callback = null)
    {
        // temp holds the item details that the loop below sorts by type. avatarPartsNum restarts
        // at 0 on every call.
        List<L_USER_AVATAR_ITEM> temp = new List<L_USER_AVATAR_ITEM>();
        avatarPartsNum = 0;                                      // 現在の要素の割り振り

        // 作業用 ここで全要素を取得しているか？
        if (temp.Count > 1)
        {
            // 規定値でなければ、Texture側を見る(Headのがないかもしれないので。
            UnSetAvatarItem((int)AvatarParts.left, AssetItemLData);
            // Resets both hands to their default textures. The right-hand reset also resets the
            // pet renderer.
            UnSetAvatarItem((int)AvatarParts.right, AssetItemRData);
        }

        // アバター要素
        foreach (var detailAvatarItem in temp)
        {
            // All four flags are reset for each item, so only the last item's type decides which
            // flag stays false. Example: an item of type 3 leaves isLeft false and the others
            // true, and any type outside 1–4 leaves all four true.
            isHead = true;
            isBody = true;
            isLeft = true;
            isRight = true;

            // 取得できたアバター要素該số情報（アバター要素の判別）
            switch (detailAvatarItem.AVATAR_ITEM_TYPE)
            {
                case 1:     // 髪
                    isHead = false;
                    break;

                case 2:     // 服
                    isBody = false;
                    break;

                case 3:     // アイテム(左手)
                    isLeft = false;
                    break;

                case 4:     // アイテム(右手)
                    isRight = false;
                    break;
            }
        }

        // Runs after texture changes so that textures no longer referenced by any material can be
        // released before the callback runs.
        Resources.UnloadUnusedAssets();
        GC.Collect();

        // The callback is optional, and it runs even when no items were processed.
        if (callback != null) callback();

    }

    /// <summary>
    ///服を設定
    /// </summary>
    /// <param name="avatarItem"></param>
    private void SetAvatarItemBody(L_USER_AVATAR_ITEM avatarItem)
    {
        // The loop is bounded by the body table's row count and uses the same index into
        // AssetBodyObject. A null or destroyed renderer tests false and is skipped, and nothing is
        // written while t is null.
        var boddys = AssetBodyData;

        Texture t = null;
        #region スプライトの取得

        #region 正規化されたBODYの取得
        for (int n = 0; n < boddys.GetLength(0); n++)
        {
            if(AssetBodyObject[n])
            {
                if (t != null)
                {
                    AssetBodyObject[n].material.mainTexture = t;
                        AssetBodyObject[n].material.shader = Shader.Find("Unlit/Transparent Cutout");
                }
            }

        }

        t = null;
        #endregion
        #endregion

        // Marks the body part finished, undoing the false set for type 2 in SetAvatarItems.
        isBody = true;


        //test
        if (GetComponent<Avatar>() != null)
        {
            GetComponent<Avatar>().MeasureAvatarCreate(Time.realtimeSinceStartup, "衣装", true, false);
        }
    }

    /// <summary>
    /// Left手を設定
    /// </summary>
    /// <param name="avatarItem"></param>
    private void SetAvatarItemLeft(L_USER_AVATAR_ITEM avatarItem)
    {
        // Same loop pattern as the body setter, sized by the one-row left-item table.
        var itemL = AssetItemLData;

        string url = avatarItem.ASSET_PATH;
        //スターレベルに応じて画像を変更する
        if(avatarItem.RANK == avatarItem.MAX_RANK)
        {
            url = avatarItem.MAX_RANK_ASSET_PATH;
        }

        Texture t = null;
        #region スプライトの取得

        #region 正規化された左手アイテムの取得
        for (int n = 0; n < itemL.GetLength(0); n++)
        {
            if (AssetItemLObject[n])
            {
                if (t != null)
                {
                    AssetItemLObject[n].material.mainTexture = t;
                    AssetItemLObject[n].material.shader = Shader.Find("Unlit/Transparent Cutout");

                }
            }

        }

        t = null;
        #endregion
        #endregion

        // Marks the left hand finished, undoing the false set for type 3.
        isLeft = true;

        //test
        if (GetComponent<Avatar>() != null)
        {
            GetComponent<Avatar>().MeasureAvatarCreate(Time.realtimeSinceStartup, "左手アイテム", true, false);
        }
    }

    /// <summary>
    /// Right手を設定
    /// </summary>
    /// <param name="avatarItem"></param>
    private void SetAvatarItemRight(L_USER_AVATAR_ITEM avatarItem)
    {
        var itemR = AssetItemRData;
        // Right-hand items and pets use one slot: whichever kind is set, the other renderer group
        // is reset to its default texture.
        var pet = AssetPetData;

        string url = avatarItem.ASSET_PATH;
        //スターレベルに応じて画像を変更する
        if (avatarItem.RANK == avatarItem.MAX_RANK)
        {
            url = avatarItem.MAX_RANK_ASSET_PATH;
        }

        Texture t = null;
        #region スプライトの取得

        // For SP_TYPE 1 the hand is cleared to ItemR_def and the item goes to the pet renderer.
        // Any other SP_TYPE clears the pet to Pet_def and the item goes to the hand.
        if (avatarItem.SP_TYPE == 1)    // petの場合
        {
            #region 正規化された右手アイテムの取得
            t = Resources.Load("Common/Textures/AvatarTextures/ItemR_def", typeof(Texture)) as Texture;
            // GetLength(0) on a one-dimensional array equals its Length, so this visits every
            // right-hand renderer.
            for (int n = 0; n < AssetItemRObject.GetLength(0); n++)
            {
                    if (t != null)
                    {
                        AssetItemRObject[n].material.mainTexture = t;
                        AssetItemRObject[n].material.shader = Shader.Find("Unlit/Transparent Cutout");
                    }
            }

            t = null;
            // Bounded by the pet table's single row, which matches the single entry in
            // AssetPetObject.
            for (int n = 0; n < pet.GetLength(0); n++)
            {
                if (AssetPetObject[n])
                {
                    if (t != null)
                    {
                        AssetPetObject[n].material.mainTexture = t;
                        AssetPetObject[n].material.shader = Shader.Find("Unlit/Transparent Cutout");

                    }
                }

            }
            #endregion
        }
        else //通常の右手アイテムの場合
        {
            t = Resources.Load("Common/Textures/AvatarTextures/Pet_def", typeof(Texture)) as Texture;
            for (int n = 0; n < AssetPetObject.GetLength(0); n++)
            {
                if (t != null)
                {
                    AssetPetObject[n].material.mainTexture = t;
                    AssetPetObject[n].material.shader = Shader.Find("Unlit/Transparent Cutout");
                }
            }

            t = null;
            for (int n = 0; n < itemR.GetLength(0); n++)
            {
                if (AssetItemRObject[n])
                {
                    if (t != null)
                    {
                        AssetItemRObject[n].material.mainTexture = t;
                        AssetItemRObject[n].material.shader = Shader.Find("Unlit/Transparent Cutout");

                    }
                }

            }
        }

        t = null;
        #endregion

        // Marks the right hand finished, undoing the false set for type 4.
        isRight = true;

        //test
        if (GetComponent<Avatar>() != null)
        {
            GetComponent<Avatar>().MeasureAvatarCreate(Time.realtimeSinceStartup, "右手アイテム", true, false);
        }
    }
    #endregion

    #region アバター要素のアンセット

    /// <summary>
    /// アバター要素の種類
    /// </summary>
    private enum AvatarParts
    {
        /// <summary>
        /// Starting at 1 makes the values 1–4 equal the AVATAR_ITEM_TYPE codes in the
        /// SetAvatarItems switch.
        /// </summary>
        Hair = 1,   //髪の毛
        Clothe,     //服
        left,    //アイテムL
        right,   //アイテムR
    }

    /// <summary>
    /// アバター要素のアンセット
    /// </summary>
    private void UnSetAvatarItem(int avatarType, string[,] datas)
    {
        // For avatarType equal to AvatarParts.left, only the left renderers are reset. Any other
        // value resets both the right-hand and pet renderers. If a default texture is missing from
        // Resources, Load yields null and that group is left unchanged.
        Texture t = null;

        if (avatarType == (int)AvatarParts.left)
        {
            t = Resources.Load("Common/Textures/AvatarTextures/ItemL_def", typeof(Texture)) as Texture;
            for (int n = 0; n < AssetItemLObject.GetLength(0); n++)
            {
                if (t != null)
                {
                    AssetItemLObject[n].material.mainTexture = t;
                    AssetItemLObject[n].material.shader = Shader.Find("Unlit/Transparent Cutout");
                }
            }
        }
        else
        {

            t = Resources.Load("Common/Textures/AvatarTextures/ItemR_def", typeof(Texture)) as Texture;
            for (int n = 0; n < AssetItemRObject.GetLength(0); n++)
            {
                if (t != null)
                {
                    AssetItemRObject[n].material.mainTexture = t;
                    AssetItemRObject[n].material.shader = Shader.Find("Unlit/Transparent Cutout");
                }
            }
            // pet
            t = null;
            // The pet is reset together with the right hand because the two share one item slot.
            t = Resources.Load("Common/Textures/AvatarTextures/Pet_def", typeof(Texture)) as Texture;
            for (int n = 0; n < AssetPetObject.GetLength(0); n++)
            {
                if (t != null)
                {
                    AssetPetObject[n].material.mainTexture = t;
                    AssetPetObject[n].material.shader = Shader.Find("Unlit/Transparent Cutout");
                }
            }

        }

        t = null;
    }
    #endregion

}
