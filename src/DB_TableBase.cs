/// <summary>
/// Base of every table row. MC_GameData, MC_LocalData and MC_Master fill and save rows by
/// reflection over their public int/long/float/double/string properties; copy takes over all
/// columns from another row of the same table.
/// </summary>
public abstract class DB_TableBase
{
	public abstract void copy(object objParam);
}
