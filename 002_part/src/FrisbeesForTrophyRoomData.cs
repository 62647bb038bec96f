using System;
using UnityEngine;

// Convenience class that packs all the returned locked and unlocked frisbees in here
[Serializable]
public class FrisbeesForTrophyRoomData {
	public int[] frisbeeIndexes;
	public bool[] frisbeeIsUnlocked;
}
