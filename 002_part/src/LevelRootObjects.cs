/*
 * Inspector-set list of a level's root game objects, with no behaviour of its own.
 */
using UnityEngine;

public class LevelRootObjects : MonoBehaviour {

	public GameObject[] levelRootObjects;
}
