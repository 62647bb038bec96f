/*
 * Lists object states from Idle through GoalReached, with Idle as the zero default.
 */
using UnityEngine;
using System;

[Serializable]
public enum State {
	Idle,
	Ready,
	PickedUp,
	Flying,
	FlyingInTunnel,
	Crashed,
	CrashedIntoWater,
	OutOfWorldBounds,
	GoalReached,
}
