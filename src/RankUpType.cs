/*
 * Numeric rank-up type codes, 0 to 4, kept as instance fields.
 */
using UnityEngine;

public class RankUpType
{
    public int GOLD = 0;
    public int MATERIAL = 1;
    public int COST = 2;
    public int AVATAR_ITEM = 3;
    public int AVATAR_RECYCLE = 4;

    public RankUpType()
    {
    }
}
