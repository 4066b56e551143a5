/*
 * Constants marking an unset value: -1 for ints, null for strings.
 */
using UnityEngine;

public struct NullValue {

	public const int        Int    = -1;
	public const string     String = null;
};
