/*
 * Lists the three start positions for a saw blade, with Center as the zero default.
 */
using UnityEngine;
using System;

[Serializable]
public enum SawBladeStartPos {
	Center,
	Left,
	Right,
}
