/*
 * Moves this object's local position back and forth along offset as a sine wave around its
 * starting point, with speed as the rate in radians per second.
 */
using UnityEngine;

public class TranslateBehaviour : MonoBehaviour {

    public Vector3 offset;
    public float speed;
    private float ani;
    private Transform thisTransform;
    private Vector3 initialPos;

    public TranslateBehaviour() {
    }
    
    public virtual void Awake() {
        // With zero speed or zero offset nothing would move, so the component disables itself and
        // Update never runs.
        if (speed == 0 || offset == Vector3.zero) {
            enabled = false;
            return;
        }

        thisTransform = transform;
        initialPos = thisTransform.localPosition;
    }
    
    public virtual void init() {
        ani = 0;
    }
    
    public virtual void Update() {
        ani += speed * Time.deltaTime;
        thisTransform.localPosition = initialPos + offset * Mathf.Sin(ani);
    }

    public virtual void Main() {
    }
}
