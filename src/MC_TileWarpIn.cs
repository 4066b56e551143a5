/*
 * Warp entry tile gimmick: it plays the warp sound and warps the player using this tile's index.
 */
using UnityEngine;

public class MC_TileWarpIn : MC_TileBase
{
    public MC_TileWarpIn()
    {
    }

    ~MC_TileWarpIn()
    {
    }

    override public void remove()
    {
    }

    override public void playGimmick()
    {
        cQuest.playStageSE("Sound_Warp");
        cQuest.warpPlayer(nTileIdx);
    }
}
