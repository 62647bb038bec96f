/*
 * Orbits this object around the world point origin, about the vertical axis, at speed degrees per
 * second.
 */
using UnityEngine;

public class Smallboat : MonoBehaviour {

    public float speed;
    public Vector3 origin;

    public Smallboat() {
        speed = 2.5f;
    }
    
    public virtual void Update() {
        gameObject.transform.RotateAround(origin, Vector3.up, speed * Time.deltaTime);
    }

    public virtual void Main() {
    }
}
