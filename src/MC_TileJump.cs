/*
 * Tile gimmick that jumps the player in the direction fixed at construction.
 */
using UnityEngine;

public class MC_TileJump : MC_TileBase
{
    private MC_QuestDef.E_MOVE_DIR eDir;

    public MC_TileJump(MC_QuestDef.E_MOVE_DIR eDir)
    {
        this.eDir = eDir;
    }

    ~MC_TileJump()
    {

    }

    override public void remove()
    {
    }

    override public void playGimmick()
    {
        // アニメーション＆エフェクト
        if (nTileIdx < 2)
        {
            // Index 0 or 1 uses the normal jump sound and higher indexes the large one; the move
            // count is the index plus one, so index 2 moves 3.
            cQuest.playStageSE("Sound_Jump");
        }
        else
        {
            cQuest.playStageSE("Sound_LargeJump");
        }
        cQuest.movePlayer(this.eDir, nTileIdx + 1);
    }
}
