using UnityEngine;
using System;

/// <summary>
/// Names two world kinds, with Normal as the zero default and Bonus as the other.
/// </summary>
[Serializable]
public enum WorldType {
	Normal,
	Bonus,
}
