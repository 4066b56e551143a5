/*
 * Tile gimmick that asks cQuest to draw the sign board for this tile's index.
 */
using UnityEngine;

public class MC_TileSignBoard : MC_TileBase
{
    public MC_TileSignBoard()
    {
    }

    ~MC_TileSignBoard()
    {
    }

    override public void remove()
    {
    }

    override public void playGimmick()
    {
		cQuest.drawSignBoard(nTileIdx);
    }
}
