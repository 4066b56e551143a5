/*
 * Sets cQuest's reversal flag, then plays the player's reaction for this tile; the flag is not
 * reset here.
 */
using UnityEngine;

public class MC_TileReversal : MC_TileBase
{
    public MC_TileReversal()
    {
    }

    ~MC_TileReversal()
    {
    }

    override public void remove()
    {
    }

    override public void playGimmick()
    {
        cQuest.bReversal = true;
        cQuest.cChara.playAction_forTile(cQuest.nPlayerId, this.eTile);
    }
}
