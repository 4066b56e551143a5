/*
 * Skins the costume sort menu once, when the component starts. It loads sprites from the "uiparts"
 * asset bundle and label strings from MC_CommonText, and puts them on named children. The menu has
 * four sections: a title, a table of six character icons and three part buttons, two display-order
 * button rows, and a close/OK pair. One checker sprite is shared by every toggle button. The class
 * holds no state and handles no clicks. It only sets images and texts, so each child name it looks
 * up must exist in the prefab under the expected parent.
 */
using UnityEngine;

public class MC_AvatarSort : MonoBehaviour {

    void Start () {
        InitLoad();
    }


    /// <summary>
    /// Each lookup goes through FindChild and then .gameObject or GetComponent. Transform lookups
    /// return null for an absent child, so a renamed or missing node throws there and stops the
    /// rest of the setup.
    /// </summary>
    private void InitLoad()
    {
        AssetBundle lAssetBung = null;
        Sprite lSprite = null;

        // The bundle is fetched once and reused for every LoadAsset. Each asset name is formed as
        // "<name>.png".
        lAssetBung = AssetBundleMng.getInstance.getAssetBundle( "uiparts" );

        // 共通
        Sprite _checkerSprite = lAssetBung.LoadAsset<Sprite>(string.Format("{0}.png", "Sort_Checker"));

        // Sets the root image to the background.
        lSprite = lAssetBung.LoadAsset<Sprite>(string.Format("{0}.png", "Sort_Costume_Background"));
        // Requires an Image on this object itself, which receives the menu background.
        this.gameObject.GetComponent<UnityEngine.UI.Image>().sprite = lSprite;

        // 1)メニューバー
        GameObject lMenuBar = this.gameObject.transform.FindChild("01CostumeBoxSortManuText").gameObject;
        lMenuBar.GetComponent<UnityEngine.UI.Text>().text = MC_CommonText.getInstance.Get( "SortMenu_WindowTitle" );


        // 2)　装備キャラクタテーブル
        GameObject lEquipCharacterTable = this.gameObject.transform.FindChild("02EquipmentCharacterTable").gameObject;

        GameObject lEquipCharacterTableText = lEquipCharacterTable.transform.FindChild("0201EquipmentCharacterTableText").gameObject;
        // The two strings are joined with no separator. For example, "A" and "B" give "AB".
        lEquipCharacterTableText.GetComponent<UnityEngine.UI.Text>().text = MC_CommonText.getInstance.Get( "SortMenu_Wear" )+MC_CommonText.getInstance.Get( "SortMenu_Character" );

        // キャラクタアイコン
        lSprite = lAssetBung.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_Detail_Icon_Miku"));

        // Icons are found by name, so the order of assignment here (01, 02, 05, 04, 06, 03) does
        // not have to follow the numeric prefixes.
        GameObject lCharacterIconTable = lEquipCharacterTable.transform.FindChild("0202CharacterIconTable").gameObject;

        // ミクアイコン
        GameObject lMiku = lCharacterIconTable.transform.FindChild("01MikuIcon").gameObject;
        // The first icon reuses the sprite loaded above. Every later icon loads its own sprite
        // before it is assigned.
        lMiku.GetComponent<UnityEngine.UI.Image>().sprite = lSprite;
        // チェッカー
        lMiku.transform.FindChild("Checker").GetComponent<UnityEngine.UI.Image>().sprite = _checkerSprite;



        // リンアイコン
        lSprite = lAssetBung.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_Detail_Icon_Rin"));
        // Each icon loads its own sprite into lSprite, which overwrites the previous one. The load
        // must stay before the assignment that uses it.
        GameObject lRin = lCharacterIconTable.transform.FindChild("02RinIcon").gameObject;
        lRin.GetComponent<UnityEngine.UI.Image>().sprite = lSprite;
        // チェッカー
        lRin.transform.FindChild("Checker").GetComponent<UnityEngine.UI.Image>().sprite = _checkerSprite;

        //カイトアイコン
        lSprite = lAssetBung.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_Detail_Icon_Kaito"));
        GameObject lKaito = lCharacterIconTable.transform.FindChild("05KaitoIcon").gameObject;
        lKaito.GetComponent<UnityEngine.UI.Image>().sprite = lSprite;
        // チェッカー
        lKaito.transform.FindChild("Checker").GetComponent<UnityEngine.UI.Image>().sprite = _checkerSprite;

        // ルカアイコン
        lSprite = lAssetBung.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_Detail_Icon_Luka"));
        GameObject lLuka = lCharacterIconTable.transform.FindChild("04LukaIcon").gameObject;
        lLuka.GetComponent<UnityEngine.UI.Image>().sprite = lSprite;
        // チェッカー
        lLuka.transform.FindChild("Checker").GetComponent<UnityEngine.UI.Image>().sprite = _checkerSprite;

        // メイコアイコン
        lSprite = lAssetBung.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_Detail_Icon_Meiko"));
        GameObject lMeiko = lCharacterIconTable.transform.FindChild("06MeikoIcon").gameObject;
        lMeiko.GetComponent<UnityEngine.UI.Image>().sprite = lSprite;
        // チェッカー
        lMeiko.transform.FindChild("Checker").GetComponent<UnityEngine.UI.Image>().sprite = _checkerSprite;

        // レンアイコン
        lSprite = lAssetBung.LoadAsset<Sprite>(string.Format("{0}.png", "Costume_Detail_Icon_Len"));
        GameObject lLen = lCharacterIconTable.transform.FindChild("03LenIcon").gameObject;
        lLen.GetComponent<UnityEngine.UI.Image>().sprite = lSprite;
        // チェッカー
        lLen.transform.FindChild("Checker").GetComponent<UnityEngine.UI.Image>().sprite = _checkerSprite;



        // The part buttons live under the character table, not under the root.
        GameObject lPartsNameTable = lEquipCharacterTable.transform.FindChild("0203PartsNameTable").gameObject;

        // 髪
        GameObject lHair = lPartsNameTable.transform.FindChild("01PartsButtonHair").gameObject;
        // This one orange sprite is loaded here and stays in lSprite for the clothes and arms
        // buttons. Moving this load below them would give those two the last icon's sprite.
        lSprite = lAssetBung.LoadAsset<Sprite>(string.Format("{0}.png", "Sort_Costume_Button_Orange"));
        lHair.GetComponent<UnityEngine.UI.Image>().sprite = lSprite;
        lHair.transform.FindChild("ButtonText").GetComponent<UnityEngine.UI.Text>().text = MC_CommonText.getInstance.Get("SortMenu_Head");
        lHair.transform.FindChild("Checker").GetComponent<UnityEngine.UI.Image>().sprite = _checkerSprite;

        // 服
        GameObject lClothes = lPartsNameTable.transform.FindChild("02PartsButtonClothes").gameObject;
        // Relies on lSprite still holding the orange sprite loaded for the hair button.
        lClothes.GetComponent<UnityEngine.UI.Image>().sprite = lSprite;
        lClothes.transform.FindChild("ButtonText").GetComponent<UnityEngine.UI.Text>().text = MC_CommonText.getInstance.Get("SortMenu_Clothe");
        lClothes.transform.FindChild("Checker").GetComponent<UnityEngine.UI.Image>().sprite = _checkerSprite;

        // アーム
        GameObject lArms = lPartsNameTable.transform.FindChild("03PartsButtonArms").gameObject;
        lArms.GetComponent<UnityEngine.UI.Image>().sprite = lSprite;
        lArms.transform.FindChild("ButtonText").GetComponent<UnityEngine.UI.Text>().text = MC_CommonText.getInstance.Get("SortMenu_Arms");
        lArms.transform.FindChild("Checker").GetComponent<UnityEngine.UI.Image>().sprite = _checkerSprite;



        // 3) 表示順テーブル
        GameObject lDispOrderTable = this.gameObject.transform.FindChild("03DisplayOrderTable").gameObject;
        GameObject lDispOrderTableText = lDispOrderTable.transform.FindChild("0301DisplayOrderTableLabel").gameObject;
        lDispOrderTableText.GetComponent<UnityEngine.UI.Text>().text = MC_CommonText.getInstance.Get( "SortMenu_SortTypeTitle" );


        // Looked up on the root, not under the display-order label table, so both button rows must
        // be direct children of this object.
        GameObject lItemDispOrderTable01 = this.gameObject.transform.FindChild("0302DispalyOrderTable01").gameObject;

        // コスト
        lSprite = lAssetBung.LoadAsset<Sprite>(string.Format("{0}.png", "Sort_Costume_Button_Green"));
        GameObject lCost = lItemDispOrderTable01.transform.FindChild("01ButtonCost").gameObject;
        // This button gets its sprite and checker but no label here, so it shows the text set in
        // the prefab.
        lCost.GetComponent<UnityEngine.UI.Image>().sprite = lSprite;
        lCost.transform.FindChild("Checker").GetComponent<UnityEngine.UI.Image>().sprite = _checkerSprite;

        // ランク
        GameObject lRank = lItemDispOrderTable01.transform.FindChild("02ButtonRank").gameObject;
        lRank.GetComponent<UnityEngine.UI.Image>().sprite = lSprite;
        lRank.transform.FindChild("ButtonText").GetComponent<UnityEngine.UI.Text>().text = MC_CommonText.getInstance.Get("SortMenu_Rank");
        lRank.transform.FindChild("Checker").GetComponent<UnityEngine.UI.Image>().sprite = _checkerSprite;

        // 入手順
        GameObject lReceive = lItemDispOrderTable01.transform.FindChild("03ButtonReceiveOrder").gameObject;
        lReceive.GetComponent<UnityEngine.UI.Image>().sprite = lSprite;
        // [SortMenu_GetId] = "値が入ってない"の為で
        if ( lReceive.transform.FindChild("ButtonText").GetComponent<UnityEngine.UI.Text>().text.Equals( string.Empty ) ) {
            lReceive.transform.FindChild("ButtonText").GetComponent<UnityEngine.UI.Text>().text = MC_CommonText.getInstance.Get("SortMenu_GetId");
        }
        lReceive.transform.FindChild("Checker").GetComponent<UnityEngine.UI.Image>().sprite = _checkerSprite;

        // お気に入り
        GameObject lLocked = lItemDispOrderTable01.transform.FindChild("04ButtonLocked").gameObject;
        lLocked.GetComponent<UnityEngine.UI.Image>().sprite = lSprite;
        lLocked.transform.FindChild("ButtonText").GetComponent<UnityEngine.UI.Text>().text = MC_CommonText.getInstance.Get("SortMenu_Favorite");
        lLocked.transform.FindChild("Checker").GetComponent<UnityEngine.UI.Image>().sprite = _checkerSprite;



        // Also found on the root. Its two buttons share the white sprite loaded next.
        GameObject lItemDispOrderTable02 = this.gameObject.transform.FindChild("0302DispalyOrderTable02").gameObject;

        // 昇順
        lSprite = lAssetBung.LoadAsset<Sprite>(string.Format("{0}.png", "Sort_Costume_Button_White"));
        // Ascending and descending each get a label and the shared checker, like the other
        // toggles.
        GameObject lAssend = lItemDispOrderTable02.transform.FindChild("01ButtonAssend").gameObject;
        lAssend.GetComponent<UnityEngine.UI.Image>().sprite = lSprite;
        lAssend.transform.FindChild("ButtonText").GetComponent<UnityEngine.UI.Text>().text = MC_CommonText.getInstance.Get("SortMenu_Assend");
        lAssend.transform.FindChild("Checker").GetComponent<UnityEngine.UI.Image>().sprite = _checkerSprite;

        // 降順
        GameObject lDescend = lItemDispOrderTable02.transform.FindChild("02ButtonDescend").gameObject;
        lDescend.GetComponent<UnityEngine.UI.Image>().sprite = lSprite;
        lDescend.transform.FindChild("ButtonText").GetComponent<UnityEngine.UI.Text>().text = MC_CommonText.getInstance.Get("SortMenu_Descend");
        lDescend.transform.FindChild("Checker").GetComponent<UnityEngine.UI.Image>().sprite = _checkerSprite;



        // 4) 確認ボタンテーブル
        GameObject lConfirmBtnTalbe = this.gameObject.transform.FindChild("04ConfirmButtonTable").gameObject;


        // 閉じる
        GameObject lCloseBtn = lConfirmBtnTalbe.transform.FindChild("01CloseButton").gameObject;
        // Loads the close button's own sprite, which replaces the white one.
        lSprite = lAssetBung.LoadAsset<Sprite>(string.Format("{0}.png", "Sort_Card_Button_Close"));
        lCloseBtn.GetComponent<UnityEngine.UI.Image>().sprite = lSprite;
        lCloseBtn.transform.FindChild("ButtonText").GetComponent<UnityEngine.UI.Text>().text = MC_CommonText.getInstance.Get("SortMenu_Close");

        // 決定
        GameObject lOKBtn = lConfirmBtnTalbe.transform.FindChild("02OKButton").gameObject;
        // The OK button's label comes from "SortMenu_Submit".
        lSprite = lAssetBung.LoadAsset<Sprite>(string.Format("{0}.png", "Sort_Button_OK"));
        lOKBtn.GetComponent<UnityEngine.UI.Image>().sprite = lSprite;
        lOKBtn.transform.FindChild("ButtonText").GetComponent<UnityEngine.UI.Text>().text = MC_CommonText.getInstance.Get("SortMenu_Submit");
    }
}
