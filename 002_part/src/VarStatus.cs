using UnityEngine;
using System;

/// <summary>
/// Gives a request status whose zero default is InProgress, not NotSet.
/// </summary>
[Serializable]
public enum VarStatus {
	InProgress,
	RequestFailed,
	NotSet,
	OK,
}
