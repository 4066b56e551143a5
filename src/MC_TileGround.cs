/*
 * Plain tile gimmick: stepping on it only triggers the player's action for this tile type.
 */
using UnityEngine;

public class MC_TileGround : MC_TileBase
{
    public MC_TileGround()
    {
    }

    ~MC_TileGround()
    {
    }

    override public void remove()
    {
    }

    override public void playGimmick()
    {
        cQuest.cChara.playAction_forTile(cQuest.nPlayerId, this.eTile);
    }
}
