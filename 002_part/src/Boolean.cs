/*
 * Holds one serializable bool in a class instance, so holders of the same instance share it.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class Boolean
{
	public bool value;
}
