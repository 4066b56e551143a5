/*
 * Recovery tile gimmick: it plays the player's reaction, the particle system on goGimmick and a
 * sound, then passes the recovery data given at construction to cQuest.
 */
using UnityEngine;

public class MC_TileRecovery : MC_TileBase
{
    private L_TEMP_RECOVERY cLRecovery;

    public MC_TileRecovery(L_TEMP_RECOVERY cLRecovery)
    {
        this.cLRecovery = cLRecovery;
    }

    ~MC_TileRecovery()
    {
    }

    override public void remove()
    {
    }

    override public void playGimmick()
    {
        cQuest.cChara.playAction_forTile(cQuest.nPlayerId, this.eTile);

        goGimmick.GetComponent<ParticleSystem>().Play();
        cQuest.playStageSE("Sound_Recovery");

        cQuest.hitRecoveryTile(this.cLRecovery);
    }
}
