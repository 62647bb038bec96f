/*
 * Lists popup states from Hidden through AnimatingOut, with Hidden as the zero default.
 */
using UnityEngine;
using System;

[Serializable]
public enum TrophyPopupState {
	Hidden,
	AnimatingIn,
	Showing,
    AnimatingOut,
}
