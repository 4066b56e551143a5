/*
 * Tile gimmick that only plays the player's reaction for this tile's own type.
 */
using UnityEngine;

public class MC_TileGoal : MC_TileBase
{

    public MC_TileGoal()
    {
    }

    ~MC_TileGoal()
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
