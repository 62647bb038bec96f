using UnityEngine;

[System.Serializable]
public class TrophyData : MonoBehaviour {
	
	public TrophyStaticData[] trophyData;
	public TrophyReferenceId[] playTimeTrophies;
	public int[] playTimeTrophySeconds;
	public float[] frisbeeSpeedForTrophies;
	
	public void Awake() {
#if UNITY_EDITOR
		if(Application.isEditor && Debug.isDebugBuild) {
			if(trophyData.Length != System.Enum.GetValues(typeof (TrophyReferenceId)).Length) {
				Debug.LogError("Incorrect number of entries in trophydata array.");
			} else {
				for(var refId = 0; refId < System.Enum.GetValues(typeof (TrophyReferenceId)).Length; ++refId) {
					TrophyReferenceId refId2 = ((TrophyReferenceId) refId);
					
					if(trophyData[refId].id != refId2) {
						Debug.LogError("Trophy data at index " + refId + " has trophyId " + trophyData[refId].id + " but should be " + refId2 + ". Please correct it and/or sort the trophydata");
					
					}
				}			
			}
		}
#endif
	}
	
	public int getTrophyCount() {
		return trophyData.Length;
	}
	

	public string getTrophyName(int index) {
		return Strings.Get(trophyData[index].name);
	}
	
	public string getTrophySpecialText(int index) {
		return Strings.Get(trophyData[index].specialText);
	}
	
	public string getTrophyDescription(int index) {
		return Strings.Get(trophyData[index].description);
	}
	
	public Texture getTrophyTexture(int index) {
		return trophyData[index].texture;
	}
	
	public int getPapayaId(int index) {
		return trophyData[index].papayaId;
	}
	
	public string getTrophySaveKey(int index) {
		return System.Enum.GetName(typeof(TrophyReferenceId), trophyData[index].id);
	}
	
	public string getTrophyGameCenterIdentifier(int index) {
		return System.Enum.GetName(typeof(TrophyReferenceId), trophyData[index].id);
	}
	
	public int getTrophyProgressToUnlockAt(int index) {
		return trophyData[index].progressToUnlockAt;
	}
	
	public TrophyReferenceId[] getPlayTimeTrophyRefIds() {
		return playTimeTrophies;
	}
	
	public int getPlayTimeInSecondsForTrophy(TrophyReferenceId refId) {
		for(var i = 0; i < playTimeTrophies.Length; ++i) {
			if(playTimeTrophies[i] == refId) {
				return (playTimeTrophySeconds[i]);
			}
		}
		
		Debug.LogError("Invalid playtime trophy ref: " + refId);
		
		return 0;
	}
	
	public float getFrisbeeSpeedSquaredForTrophy(int index) {
		return frisbeeSpeedForTrophies[index] * frisbeeSpeedForTrophies[index];
	}
}
