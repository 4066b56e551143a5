using UnityEngine;

public enum ExchangeEventType
{
	/// <summary>
	/// Normal is 0, so it is the default value.
	/// </summary>
	Normal,          // 通常エリア
	Event,           // イベントエリア
}
