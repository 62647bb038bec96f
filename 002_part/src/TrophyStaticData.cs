/*
 * Serializable per-trophy data set in the inspector: display texts, picture, ids and the progress
 * needed to unlock the trophy.
 */
using UnityEngine;

[System.Serializable]
public class TrophyStaticData {

    public string name;
    public TrophyReferenceId id;
    public string specialText;
    public string description;
    public Texture texture;
    public int progressToUnlockAt;
    public int papayaId;

    public TrophyStaticData() {
    }
}
