/*
 * Rotates and moves the object in its own space by fixed amounts; the direction fields flip the
 * sign on all three axes.
 */
using UnityEngine;

public class RotateTranslate : MonoBehaviour {

	public float x_rotationSpeed = 1.0f;
	public float y_rotationSpeed = 1.0f;
	public float z_rotationSpeed = 1.0f;
	public float x_translateSpeed = 1.0f;
	public float y_translateSpeed = 1.0f;
	public float z_translateSpeed = 1.0f;
	public int rotationdirection = -1; //-1 = rotate left
	public int translatedirection = -1;

	/// <summary>
	/// The amounts are per frame, not scaled by Time.deltaTime, so the rate follows the frame rate;
	/// with the defaults, each frame turns −1 degree and moves −1 unit on each axis.
	/// </summary>
	public virtual void Update() {
		this.transform.Rotate(rotationdirection * x_rotationSpeed, rotationdirection * y_rotationSpeed, rotationdirection * z_rotationSpeed); 
		this.transform.Translate(translatedirection * x_translateSpeed, translatedirection * y_translateSpeed, translatedirection * z_translateSpeed);
	}
}
