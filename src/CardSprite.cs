/*
 * Shows a card picture on this Button's Image and keeps the card data behind it. Sprites load
 * synchronously from bundles held by AssetBundleMng. The bundle name is the asset path plus the
 * size suffix from MC_Card.ConvertCardSize, lowercased, and the asset is the asset name plus
 * ".png". A two-step swap lets a caller load the next card with PresetCardData, which already
 * shows its sprite, and commit it into CardData later with SwitchCardData. The integer overload
 * hands drawing to the MC_Card on the same object, and the visibility callbacks switch whether the
 * card takes clicks.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;

// Cardタイプやサイズなどでデータを分けるのが面倒だからクラス作成
[RequireComponent(typeof(Sprite))]
public class CardSprite : Button
{
    // カードのサイズ
    public MC_Def.CardSpriteSize CardSize;

    // Cardのデータ
    public UserCard CardData { get; protected set; }

    // サムネ未取得時のリソース情報
    private const string UnknownCardResourcePath = "uiparts";
    private const string UnknownCardResourceFileName = "Card_Card_Box_Secret";

    // 選択なしカード画像情報
    private const string NoSelectCardBackgroundResourcePath = "uiparts";
    private const string NoSelectCardBackgroundResourceFileName = "Card_NoSelect_Background";

    // 影画像情報
    private const string CardShadowResourcePath = "uiparts";
    private const string CardShadowResourceFileName = "_UI_CardShadow";
    private const string ShadowObjectName = "Shadow";
    private GameObject shadowObject;

    public MC_CardList.ClickSoundType ButtonClickSoundType = MC_CardList.ClickSoundType.OK;

    /// <summary>
    /// 選択可能か
    /// </summary>
    public bool AllowSelect { get; set; }
    /// <summary>
    /// 選択されているか
    /// </summary>
    public bool IsSelected { get; set; }
    /// <summary>
    /// プリセットか
    /// </summary>
    public bool IsPresetReady { get; private set; }

    /// <summary>
    /// Pending card and sprite from PresetCardData; SwitchCardData moves them into CardData and the
    /// Image, then clears both.
    /// </summary>
    private UserCard presetCardData;
    private UnityEngine.Sprite presetCardSprite;

    /// <summary>
    /// Current asset name, or the card id as text from the integer overload; _loadImage loads
    /// "{sName}.png" from it.
    /// </summary>
    string sName;

	void Init()
	{
		AllowSelect = true;
		IsSelected = false;
		IsPresetReady = false;
	}

    // カメラに映っていないとき
    void OnBecameInvisible()
    {
        // Unity calls this when no camera sees the renderer; the card then takes no clicks until
        // OnBecameVisible.
        SetEnabled(false);
    }

    // カメラに映っている時
    void OnBecameVisible()
    {
        SetEnabled(true);
    }

    /// <summary>
    /// 有効無効
    /// </summary>
    public void SetEnabled(bool enable)
    {
        GetComponent<Button>().interactable = enable;
    }

    /// <summary>
    /// Cardの情報をセット
    /// </summary>
    public void SetCardData(UserCard cardData)
    {
        // アセット名は選択用に持っておかないとなくなるので
        if (cardData != null)
        {
            // Null data keeps the previous name. This method only stores data and leaves the Image
            // unchanged.
            this.sName = cardData.AssetName;
        }

        this.CardData = cardData;
    }

    /// <summary>
    /// Cardの情報情報から画像をセット
    /// </summary>
    void setCardSpriteFromCardData()
    {
        var image = GetComponent<Image>();

        // Cardがなければ空
        if (CardData == null)
        {
            image.sprite = null;
            return;
        }

        // 未所持対策
        if (CardData.AssetPath == null || CardData.AssetName == null)
        {
            // Data without a path or name gets the placeholder; setCardSprite alone would return
            // early and leave the old sprite showing.
            SetUnknownCardThumbnail();
            return;
        }

        // アセット名は使いまわすので保持しておかないとわからなくなっちゃう
        this.sName = CardData.AssetName;

        SetCardSprite(CardData.AssetPath, CardData.AssetName, this.CardSize);
    }

    /// <summary>
    /// カードのスプライトをセット
    /// </summary>
    /// <param name="cardId"></param>
    public void SetCardSprite(int cardId)
    {
        this.SetCardSprite(cardId, CardSize);
    }

    /// <summary>
    /// カードのスプライトをセット
    /// </summary>
    /// <param name="cardId"></param>
    /// <param name="cardSize"></param>
    public void SetCardSprite(int cardId, MC_Def.CardSpriteSize cardSize)
    {
        this.sName = cardId.ToString();
        var dic = new Dictionary<string, object>();
        dic.Add("CARD_ID", cardId);

        // Each of the three named sizes maps to type 2 and any other value keeps 0; the cast type
        // and the id go to MC_Card.setup, which needs an MC_Card on this object.
        int nType = 0;
        switch(cardSize)
        {
            case MC_Def.CardSpriteSize.Small:
                nType = 2;
                break;
            case MC_Def.CardSpriteSize.Medium:
                nType = 2;
                break;
            case MC_Def.CardSpriteSize.Large:
                nType = 2;
                break;
        }
        gameObject.GetComponent<MC_Card>().setup((MC_Def.E_CARD_TYPE)nType, cardId);
    }

    /// <summary>
    /// カードのスプライトをセット
    /// </summary>
    /// <param name="assetPath"></param>
    /// <param name="assetName"></param>
    /// <param name="cardSize"></param>
    public void SetCardSprite(string assetPath, string assetName, MC_Def.CardSpriteSize cardSize)
    {
        setCardSprite(assetPath, assetName, cardSize, true);
    }

    /// <summary>
    /// カードのスプライトをセット
    /// </summary>
    private void setCardSprite(string assetPath, string assetName, MC_Def.CardSpriteSize cardSize, bool shadowActive)
    {
        // A null or empty path or name leaves the current sprite unchanged.
        if (String.IsNullOrEmpty(assetPath) || String.IsNullOrEmpty(assetName))
        {
            return;
        }

        this.StopAllCoroutines();

        // データをセット
		var assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle ((assetPath + MC_Card.ConvertCardSize (cardSize)).ToLower());
		// The bundle key is the lowercased path plus size suffix, but the asset name keeps its
		// case, so name "Card01" loads "Card01.png".
		var spTmp = assetBundle.LoadAsset<UnityEngine.Sprite> (string.Format ("{0}.png", assetName ) );
		this.GetComponent<UnityEngine.UI.Image>().sprite = spTmp;
    }

    /// <summary>
    /// カードのスプライトをプリセット
    /// </summary>
    public void PresetCardData(UserCard cardData)
    {
        // Set before the null check, so a null preset still counts as ready and SwitchCardData
        // will then clear CardData.
        this.IsPresetReady = true;

        // Cardがなければ空
        this.presetCardData = cardData;
        if (cardData == null)
        {
            return;
        }

        // Same naming as setCardSprite with this CardSize; the sprite shows at once and is also
        // kept for SwitchCardData.
        var assetBundle = Singleton<AssetBundleMng>.getInstance.getAssetBundle ((cardData.AssetPath + MC_Card.ConvertCardSize (this.CardSize)).ToLower());
		var spTmp = assetBundle.LoadAsset<UnityEngine.Sprite> (string.Format ("{0}.png", cardData.AssetName));
		presetCardSprite = spTmp;
		this.GetComponent<UnityEngine.UI.Image>().sprite = spTmp;
    }
    /// <summary>
    /// カードのスプライトをプリセット切り替え
    /// </summary>
    public void SwitchCardData()
    {
        // With no preset pending this sets CardData and the sprite to null.
        this.CardData = this.presetCardData;
        GetComponent<Image>().sprite = presetCardSprite;

        this.presetCardData = null;
        presetCardSprite = null;
        this.IsPresetReady = false;
    }

    /// <summary>
    /// 不明なカードサムネイルをセット
    /// </summary>
    public void SetUnknownCardThumbnail()
    {
        // Loads the fixed placeholder from uiparts, with -1 cast in place of a named size.
        this.setCardSprite(
            CardSprite.UnknownCardResourcePath,
            CardSprite.UnknownCardResourceFileName,
            (MC_Def.CardSpriteSize)(-1),
            false
        );
    }

    /// <summary>
    /// 選択なしカード背景をセット
    /// </summary>
    public void SetNoSelectCardbackground()
	{
		GetComponent<Image>().enabled = true;
        // Here the size suffix goes on the file name, while the bundle lookup gets the -1 size.
        this.setCardSprite(
			CardSprite.NoSelectCardBackgroundResourcePath,
			CardSprite.NoSelectCardBackgroundResourceFileName + MC_Card.ConvertCardSize(this.CardSize),
            (MC_Def.CardSpriteSize)(-1),
            false
        );
		GetComponent<Image>().color = new Color(255, 255, 255, 255);
		if(gameObject.transform.FindChild("Loading") != null)
		{
			Destroy(gameObject.transform.FindChild("Loading").gameObject);
		}
    }

    /// <summary>
    /// 何もカードスプライトがない状態をにセット
    /// </summary>
    public void SetNullSprite()
    {
        GetComponent<Image>().sprite = null;
    }

    /// <summary>
    /// 影のアクティブ状態を変更
    /// </summary>
    void setShadowActive(bool isActive)
    {
        if (this.shadowObject != null)
        {
            this.shadowObject.SetActive(isActive);
        }
    }

	/// <summary>
	/// A null bundle returns with nothing changed; otherwise sName must already name the asset.
	/// </summary>
	void _loadImage( string sKey, AssetBundle assetBundle )
	{
		Sprite sprite = null;

		if( null == assetBundle )
		{
			return;
		}
		
		sprite = assetBundle.LoadAsset<Sprite>( string.Format( "{0}.png", this.sName ) );

		// Unload(false) frees the bundle but keeps assets already loaded from it, such as this
		// sprite, so it must follow LoadAsset.
		assetBundle.Unload( false );

		GetComponent<Image>().enabled = true;
        
		if( null != sprite )
		{
			GetComponent<Image>().sprite = sprite;
		}
		else
		{
			// A missing asset falls back to the common unknown-card sprite from GX_Sprite.
			sprite = Singleton<GX_Sprite>.getInstance.getSprite("MC_SP_Common", "Card_Unknown.png");
			GetComponent<Image>().sprite = sprite;
		}

		
		if( this.gameObject.transform.FindChild( "Loading" ) != null )
		{
			Destroy( this.gameObject.transform.FindChild("Loading").gameObject );
		}
		this.GetComponent<RectTransform>().localRotation = Quaternion.Euler( 0, 0, 0 );
	}

}
