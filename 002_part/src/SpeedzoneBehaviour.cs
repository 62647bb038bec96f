using UnityEngine;

public class SpeedzoneBehaviour : MonoBehaviour {

    public float force; // Force amount, in Newtons
    public float forceRotationY; // Angle in which the force is applied, on the Y axis of the editor, starting with the up vector
    private FrisbeeBehaviour frisbee;
    private Rigidbody frisbeeRigidbody;
    private bool speedzoneIsActive;
    private Vector3 forceVector; // Direction and power of the force being applied

    public SpeedzoneBehaviour() {
        force = 100F;
    }
    
    public virtual void init() {
        speedzoneIsActive = false;
        frisbee = GameSceneController.findController().getFrisbee();
        frisbeeRigidbody = frisbee.GetComponent(typeof(Rigidbody)) as Rigidbody;
        // The force is computed once here, so later edits to force or forceRotationY take effect
        // only after init is called again.
        forceVector = Quaternion.Euler(0, forceRotationY, 0) * transform.up * force;
    }
    
    public virtual void OnDrawGizmos() {
        Gizmos.color = Color.blue;
        // Drawn with the same formula as forceVector, so the line length equals the force value in
        // units (100 by default).
        Vector3 lineEnd = Quaternion.Euler(0, forceRotationY, 0) * transform.up * force;
        Gizmos.DrawLine(transform.position, transform.position + lineEnd);
    }

    public virtual void FixedUpdate() {
        if (speedzoneIsActive) {
            // Applied every physics step while the frisbee is inside, so the push grows with the
            // time spent in the zone.
            frisbeeRigidbody.AddForce(forceVector);
        }
    }
    
    public virtual void OnTriggerEnter(Collider other) {
        // Only colliders on layer 9 count; anything else entering the trigger is ignored.
        if (other.gameObject.layer == 9) {
            speedzoneIsActive = true;
            frisbee.didEnterSpeedZone();
        }
    }
    
    public virtual void OnTriggerExit(Collider other) {
        if (other.gameObject.layer == 9) {
            speedzoneIsActive = false;
            frisbee.didExitSpeedZone();
        }
    }

    public virtual void Main() {
    }
}
