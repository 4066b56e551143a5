/*
 * Keeps a card sort type on a UI object and shows it in a label. Awake caches the Text component
 * of a child named "Text". Each later assignment to OwnCardSortType stores the value and rewrites
 * that label from MC_CardSort.GetCardSortLabelText.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardSortTypeComponent : MonoBehaviour
{
    // Component 割当先オブジェクト用

    private const string LabelObjectName = "Text";

    // Component (表示対象)
    public Text cardSortLabel;

    /// Component でカード属性を設定できる
    private MC_CardSort . CardSortType ownCardSortType;

    public MC_CardSort . CardSortType OwnCardSortType
    {
        get
        {
            return ownCardSortType;
        }

        set
        {
            ownCardSortType = value;

            // If no label is known when the value is set, only the value is stored, and the label
            // is not refreshed afterwards.
            if ( cardSortLabel != null )
            {
                        // 属性のラベル文字列が取得できたら、表示用 Text に設定
                cardSortLabel . text = MC_CardSort . GetCardSortLabelText ( ownCardSortType );
            }
        }
    }

    void Awake ()
    {
        Transform cardTypeLabelTransform = gameObject . transform . FindChild ( LabelObjectName );
        GameObject cardTypeLabel = cardTypeLabelTransform != null ? cardTypeLabelTransform . gameObject : null;
        // When no child of that name exists, cardSortLabel keeps whatever the inspector assigned.
        if ( cardTypeLabel != null )
        {
            // 表示対象となるオブジェクトを探し、取得できたら保存しておく
            cardSortLabel = cardTypeLabel . GetComponent < Text > ();
        }
    }
}
