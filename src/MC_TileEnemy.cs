/*
 * Tile gimmick that plays the player's tile reaction for the START type rather than for its own
 * type.
 */
using UnityEngine;

public class MC_TileEnemy : MC_TileBase
{
    public MC_TileEnemy()
    {
    }

    ~MC_TileEnemy()
    {
    }

    override public void remove()
    {
    }

    override public void playGimmick()
    {
        cQuest.cChara.playAction_forTile(cQuest.nPlayerId, MC_Map.E_TYPE.START);
    }
}
