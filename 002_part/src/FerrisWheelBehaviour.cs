/*
 * Spins the wheel object about its local X axis at rotationSpeed degrees per second.
 */
using UnityEngine;

[System.Serializable]
public class FerrisWheelBehaviour : MonoBehaviour {
	public float rotationSpeed = 10f;
	public GameObject wheel;
	
	public virtual void Update () {
		wheel.transform.Rotate(rotationSpeed * Time.deltaTime, 0, 0);
	}
}
