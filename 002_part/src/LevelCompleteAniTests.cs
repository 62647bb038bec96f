/*
 * Plays a looping reveal animation. While running, progress ani climbs from 0 to 1 at aniSpeed per
 * second, and during the first half of that range this object scales up from zero and turns
 * through 180 degrees while the glow grows. Once ani reaches 1, a coroutine waits two seconds and
 * restarts it. The glow keeps spinning the whole time, more slowly while idle.
 */
using System.Collections;
using UnityEngine;

public class LevelCompleteAniTests : MonoBehaviour {

    public float aniSpeed;
    public Transform glow;
    private bool running;
    private float ani;
    private Vector3 baseScale;
    private Vector3 glowBaseScale;

    public LevelCompleteAniTests() {
        aniSpeed = 1f;
        running = true;
    }

    public virtual void Start() {
        baseScale = transform.localScale;
        glowBaseScale = glow.localScale;
    }

    public virtual void Update() {
        if (running)
        {
            ani = Mathf.Clamp01(ani + Time.deltaTime * aniSpeed);
            transform.localScale = baseScale * Mathf.Clamp01(ani * 2);
            Vector3 angles = transform.localEulerAngles;
            angles.y = Mathf.Clamp01(ani * 2) * 180;
            transform.localEulerAngles = angles;
            angles = transform.localEulerAngles;
            angles.x = 90 + Mathf.Clamp01(ani * 2) * 180;
            transform.localEulerAngles = angles;
            glow.localScale = glowBaseScale * Mathf.Clamp01(ani * 2);
            var color = glow.renderer.material.GetColor("_TintColor");
            // Alpha is a sine hump that peaks near ani 0.5, plus 0.1 per unit of ani; at ani 1 the
            // sine term is zero, so alpha ends at 0.1.
            color.a = Mathf.Clamp01(Mathf.Sin(ani * Mathf.PI) * 0.5f + ani * 0.1f);
            glow.renderer.material.SetColor("_TintColor", color);
            if (ani == 1) {
                running = false;
                StartCoroutine(reset());
            }
        }
        glow.RotateAround(Vector3.back, (!running ? 0.3f : 1) * Time.deltaTime);
    }

    private IEnumerator reset() {
        yield return new WaitForSeconds(2f);
        ani = 0;
        running = true;
    }

    public virtual void Main() {
    }
}
