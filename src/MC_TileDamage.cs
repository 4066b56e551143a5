/*
 * Tile gimmick for damage tiles: it shakes the camera, plays a sound, reports the hit to cQuest
 * and plays the player's tile reaction.
 */
using UnityEngine;

public class MC_TileDamage : MC_TileBase
{
    public MC_TileDamage()
    {
    }

    ~MC_TileDamage()
    {
    }

    override public void remove()
    {
    }

    override public void playGimmick()
    {

        // DAMAGE_S gets the small sound and a second shake argument of 0.5; any other tile type
        // gets the large sound and 1.0.
        if (this.eTile == MC_Map.E_TYPE.DAMAGE_S)
        {
            cQuest.shakeCamera(0.6f, 0.5f);
            cQuest.playStageSE("Sound_SmallDamage");
        }
        else
        {
            cQuest.shakeCamera(0.6f, 1.0f);
            cQuest.playStageSE("Sound_LargeDamage");
        }
        
        cQuest.hitDamageTile(this.eTile);

        cQuest.cChara.playAction_forTile(cQuest.nPlayerId, this.eTile);
    }
}
