using UnityEngine;
using System.Collections;

/// <summary>
/// Control the resume countdown "texts".
/// </summary>
[System.Serializable]
public class ResumeCountdownBehaviour : MonoBehaviour {
    private const float ANI_TIME = 0.6f;
    private const float ANI_TIME_GO = 1.0f;

	private GUIText theGuiText;
	private Transform theTransform;
	private Material mat;
    private Vector3 baseScale;

    public virtual void Awake() { 
        theGuiText = guiText;
        theTransform = transform;
        mat = theGuiText.material;
        baseScale = transform.localScale;
        theGuiText.enabled = false;
	}

    /// <summary>
    /// Runs as a coroutine; each number finishes its animation before the next starts, but the
    /// final text is not waited on.
    /// </summary>
    public virtual IEnumerator show() {
        theGuiText.enabled = true;

        theGuiText.text = "3";
        yield return StartCoroutine(ani(theTransform, mat, ANI_TIME, 0.25f, false));
        theGuiText.text = "2";
        yield return StartCoroutine(ani(theTransform, mat, ANI_TIME, 0.25f, false));
        theGuiText.text = "1";
        yield return StartCoroutine(ani(theTransform, mat, ANI_TIME, 0.25f, false));
        theGuiText.text = Strings.Get(StringID.GameGo);
        StartCoroutine(ani(theTransform, mat, ANI_TIME_GO, 1.0f, true));
    }

    /// <summary>
    /// Ani the specified trans, mat, aniTime, scaleFactor and deactivateWhenDone.
    /// The animation consists of normal ease-out scaling and alpha lerping.
    /// </summary>
    /// <param name='trans'>
    /// Trans.
    /// </param>
    /// <param name='mat'>
    /// Mat.
    /// </param>
    /// <param name='aniTime'>
    /// Ani time.
    /// </param>
    /// <param name='scaleFactor'>
    /// Scale factor.
    /// </param>
    /// <param name='deactivateWhenDone'>
    /// Deactivate when done.
    /// </param>
    private IEnumerator ani(Transform trans, Material mat, float aniTime, float scaleFactor, bool deactivateWhenDone) {
        // Real time is used so the countdown runs even while the game time scale is paused.
        float startTime = Time.realtimeSinceStartup;
        float endTime = startTime + aniTime;
        float aniFactor = 0;
        while(aniFactor < 1.0f) {
            aniFactor = Mathf.InverseLerp(startTime, endTime, Time.realtimeSinceStartup);
            // Scale grows from 0.75 to 0.75 + scaleFactor of the scale captured in Awake(), e.g.
            // 0.75 to 1.0 for the digits.
            trans.localScale = baseScale * (0.75f + aniFactor * scaleFactor);
			float a = 1.0f - aniFactor;
			Color c = mat.color;
            c.a = a;
			// mat.color returns a copy, so the alpha change only takes effect when the colour is
			// assigned back.
			mat.color = c; // must set it back!
            yield return null;
        }
        if(deactivateWhenDone) {
            theGuiText.enabled = false;
        } // end if
    }
}
