using UnityEngine;
using UnityEngine.UI;

//====================================================================================================
public class MC_BattleCharacter
{
}
