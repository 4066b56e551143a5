/*
 * Tags a game object with a character type, None until assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardTypeComponent : MonoBehaviour
{
    /// Component でカード属性を設定できる
    public CharacterType OwnCardType = CharacterType.None;
}
