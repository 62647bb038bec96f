using UnityEngine;
using System;

/// <summary>
/// Lists world themes, with Undefined at zero so that an unset theme reads as Undefined.
/// </summary>
[Serializable]
public enum WorldTheme {
	Undefined,
	Leisure,
	Western,
	Pirate,
	BonusLeisure,
	BonusWestern,
	BonusPirate,
	Snow,
	MasterLeisure,
	MasterWestern,
	MasterPirate,
	MasterSnow,
}
