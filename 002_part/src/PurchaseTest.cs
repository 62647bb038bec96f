/*
 * Declares an empty component with no fields or behaviour.
 */
using UnityEngine;

[System.Serializable]
public class PurchaseTest : MonoBehaviour {
}
