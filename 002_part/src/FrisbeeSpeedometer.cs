/*
 * Shows the frisbee's current speed, average speed and maximum speed in this object's GUIText,
 * rounded to whole numbers.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class FrisbeeSpeedometer : MonoBehaviour
{
	private GameSceneController sceneCont;

	private FrisbeeBehaviour frisbee;

	private float totalSpeed;

	private float totalTime;

	public virtual void Start()
	{
		if (!(bool)guiText)
		{
			print("Speedometer needs a GUIText component!");
			enabled = false;
		}
	}

	public virtual void Update()
	{
		if (enabled)
		{
			// The frisbee is fetched from the scene controller on the first update, and again
			// whenever the reference is null.
			if (frisbee == null)
			{
				sceneCont = GameSceneController.findController();
				frisbee = sceneCont.getFrisbee();
			}
			float magnitude = frisbee.rigidbody.velocity.magnitude;
			// Speed is integrated over time, so the average is weighted by duration rather than by
			// frame count.
			totalSpeed += magnitude * Time.deltaTime;
			totalTime += Time.deltaTime;
			guiText.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(string.Empty, Mathf.Round(magnitude)), " (avg: "), Mathf.Round(totalSpeed / totalTime)), " max: "), Mathf.Round(frisbee.getMaxVelocity().magnitude)), ")");
		}
	}
}
