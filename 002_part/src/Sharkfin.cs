/*
 * Each frame moves the object along local y and rolls it, both at 50 per second.
 */
using UnityEngine;

[System.Serializable]
public class Sharkfin : MonoBehaviour
{
	public float sharkSpeed;
	
	public virtual void Update()
	{
		sharkSpeed = 50 * Time.deltaTime;
		transform.Translate(0, sharkSpeed, 0);
		transform.Rotate(0, 0,  sharkSpeed);
	}
	
}
