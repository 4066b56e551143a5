/*
 * Start tile gimmick that plays the player's reaction and the quest start telop.
 */
using UnityEngine;

public class MC_TileStart : MC_TileBase
{
    private bool bAnimPlay;

    public MC_TileStart()
    {
        this.bAnimPlay = false;
    }

    ~MC_TileStart()
    {
    }

    override public void remove()
    {
    }

    override public void playGimmick()
    {

        // bAnimPlay makes this run once per tile instance; later calls do nothing.
        if (!this.bAnimPlay)
        {
            cQuest.cChara.playAction_forTile(cQuest.nPlayerId, this.eTile);

            cQuest.playTelop(MC_Telop.E_TELOP.QUEST_START);

            bAnimPlay = true;
        }

    }
}
