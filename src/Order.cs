using UnityEngine;

public enum Order
{
	/// <summary>
	/// Asc is 0, so it is the default value.
	/// </summary>
	Asc,  // 昇順
	Desc, // 降順
}
