using UnityEngine;

public enum ExchangeItemType
{
	/// <summary>
	/// The numbering starts at 1, so the default value 0 matches no member.
	/// </summary>
	Pay = 1,       // 支払条件
	Give = 2,      // 付加条件
}
