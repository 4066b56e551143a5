/*
 * Declares a DB_TableBase row type with no properties; its constructor and copy override do
 * nothing.
 */
using System;

public class L_TEMP_BATTLE_CHARACTER : DB_TableBase
{
    public L_TEMP_BATTLE_CHARACTER()
    {
    }
    public override void copy(Object objParam)
    {
    }
}
