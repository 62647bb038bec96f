/*
 * Selects one of two views for a stats box, with Stars as the zero default.
 */
using UnityEngine;
using System;

[Serializable]
public enum StatsBox2DView {
	Stars,
	CoinsAndLevelbar
}
