/*
 * Tile gimmick that plays a sound and slides the player one step in the direction fixed at
 * construction.
 */
using UnityEngine;

public class MC_TileMove : MC_TileBase
{
    private MC_QuestDef.E_MOVE_DIR eDir;


    public MC_TileMove(MC_QuestDef.E_MOVE_DIR eDir)
    {
        this.eDir = eDir;
    }


    ~MC_TileMove()
    {

    }

    override public void remove()
    {
    }

    override public void playGimmick()
    {
        cQuest.playStageSE("Sound_Increase");

        cQuest.skatePlayer(this.eDir, 1);
    }
}
