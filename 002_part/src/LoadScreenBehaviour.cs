/*
 * Load-screen step: Awake starts a coroutine that frees unused assets, shows the load screen
 * prefab with a tip, then loads the scene named by GameController.getSceneToLoad.
 */
using System;
using System.Collections;

using UnityEngine;

public class LoadScreenBehaviour : MonoBehaviour {

	private static readonly StringID[] TIPS = new StringID[] {StringID.TIP_1,StringID.TIP_2,StringID.TIP_3,StringID.TIP_4,
															StringID.TIP_5,StringID.TIP_6,StringID.TIP_7};
	/// <summary>
	/// Static so it persists across scene loads; -1 means no tip has been shown yet.
	/// </summary>
	private static int currentTip = -1;

	public GameObject loadScreenPrefab = null;
	
	public GUIText tipText = null;
	public float tipTextWrapWidth = 0.0f;
	

	public virtual void Awake() {
		
		if(Globals.getScreenType() == ScreenType.IPhone640x960 || Globals.getScreenType() == ScreenType.IPad768x1024) {
			// These two screen types get twice the wrap width.
			tipTextWrapWidth = tipTextWrapWidth * 2;
		}
		
		StartCoroutine(CleanUpAndLoad());
	}
	
	public virtual IEnumerator CleanUpAndLoad() {
		yield return Resources.UnloadUnusedAssets();
	
		GameObject.Instantiate(loadScreenPrefab);
		
		// The first load picks a random tip (integer Range excludes the upper bound, giving 0–6);
		// later loads advance and wrap, so 6 goes to 0.
		if(currentTip == -1) {
			currentTip = UnityEngine.Random.Range(0, TIPS.Length);
		}
		else {
			currentTip++;
			if(currentTip >= TIPS.Length) {
				currentTip = 0;
			}
		}
		
		tipText.text = Strings.Get(TIPS[currentTip]);
		Globals.wrapGuiText(tipText, tipTextWrapWidth);

		Application.LoadLevel(GameController.getSceneToLoad());
	}
	
}
