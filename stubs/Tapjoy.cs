// Stand-in for the Tapjoy offers SDK: a MonoBehaviour (HouseKeeperInit adds it to the HouseKeeper)
// whose offer wall and points account are on the device and are not here. Each call is logged with
// Debug.Log as one line, "Tapjoy.member(arg)"; no wall is shown, no points are spent, and no points
// update is ever reported back.
using UnityEngine;

public class Tapjoy : MonoBehaviour
{
	public static void showOffers()
	{
		Debug.Log("Tapjoy.showOffers()");
	}

	public static void spendPoints(int points)
	{
		Debug.Log("Tapjoy.spendPoints(" + points + ")");
	}
}
