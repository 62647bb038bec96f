/*
 * Plays a scripted XP bar demo once on start. The three labels are hidden, then shown one by one
 * while the bar grows in stages to widths of 4, 6 and 8 units. Start runs as a coroutine, so its
 * waits and per-frame steps spread the sequence over time.
 */
using System.Collections;
using UnityEngine;

public class tempXPBarAniTest : MonoBehaviour {

    public GameObject bar;
    public GameObject xp;
    public GameObject xpx2;
    public GameObject xpx3;

    public tempXPBarAniTest() {
    }

    public virtual IEnumerator Start() {
        xp.active = false;
        xpx2.active = false;
        xpx3.active = false;
        yield return new WaitForSeconds(1f);
        xp.active = true;
        yield return new WaitForSeconds(0.25f);
        // Grows by 0.1 per frame, so the speed depends on frame rate; the loop stops once the
        // width reaches 4.
        while (bar.transform.localScale.x < 4) {
            Vector3 scale = bar.transform.localScale;
            scale.x = bar.transform.localScale.x + 0.1f;
            bar.transform.localScale = scale;
            Vector3 position = bar.transform.position;
            // Keeps the bar's left edge fixed at x = -5 by placing its center at half its width;
            // for example, width 4 puts the center at -3.
            position.x = -5 + bar.transform.localScale.x * 0.5f;
            bar.transform.position = position;
            yield return null;
        }
        yield return new WaitForSeconds(1f);
        xpx2.active = true;
        yield return new WaitForSeconds(0.25f);
        while (bar.transform.localScale.x < 6) {
            Vector3 scale = bar.transform.localScale;
            scale.x = bar.transform.localScale.x + 0.05f;
            bar.transform.localScale = scale;
            Vector3 position = bar.transform.position;
            position.x = -5 + bar.transform.localScale.x * 0.5f;
            bar.transform.position = position;
            yield return null;
        }
        xpx3.active = true;
        while (bar.transform.localScale.x < 8) {
            Vector3 scale = bar.transform.localScale;
            scale.x = bar.transform.localScale.x + 0.05f;
            bar.transform.localScale = scale;
            Vector3 position = bar.transform.position;
            position.x = -5 + bar.transform.localScale.x * 0.5f;
            bar.transform.position = position;
            yield return null;
        }
    }

    public virtual void Update() {
    }

    public virtual void Main() {
    }
}
