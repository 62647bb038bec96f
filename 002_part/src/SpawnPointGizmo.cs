/*
 * Marks a spawn point in the editor Scene view with a translucent red sphere and red world-axis
 * lines reaching 20 units each way, plus a blue 40-unit line along the direction the object faces.
 */
using UnityEngine;

public class SpawnPointGizmo : MonoBehaviour {

    public SpawnPointGizmo() {
    }

    public virtual void OnDrawGizmos() {
        Gizmos.color = new Color(1, 0, 0, 0.2f);
        Gizmos.DrawSphere(gameObject.transform.position, 1f);
        Gizmos.color = new Color(1, 0, 0, 0.2f);
        Gizmos.DrawLine(gameObject.transform.position - Vector3.up * 20, gameObject.transform.position + Vector3.up * 20);
        Gizmos.DrawLine(gameObject.transform.position - Vector3.right * 20, gameObject.transform.position + Vector3.right * 20);
        Gizmos.DrawLine(gameObject.transform.position - Vector3.forward * 20, gameObject.transform.position + Vector3.forward * 20);
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(gameObject.transform.position, gameObject.transform.position + gameObject.transform.forward * 40);

    }

    public virtual void Main() {
    }
}
