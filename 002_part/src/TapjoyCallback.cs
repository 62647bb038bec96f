/*
 * Receives Tapjoy point updates by message, logs the new total and passes it on to the
 * GameController instance.
 */
using UnityEngine;

public class TapjoyCallback : MonoBehaviour {

    public TapjoyCallback() {
    }
    
    public virtual void OnTapjoyPointsUpdated(int points) {
        Debug.Log("Points is now: " + points);
        GameController.getInstance().onTapjoyUpdateUnredeemedPoints(points);
    }
    
    public virtual void Main() {
    }
}
