// Stand-in for the Papaya social SDK (`PPY`): its social UI, achievements, news feed and payment
// screens are on the device and are not here. Each call is logged with Debug.Log as one line,
// "PPY.Member(arg, arg, ...)" (arguments in order, ", " between them), and nothing is shown.
// A payment answers unpaid: ShowPayment sends methodName to the GameObject named gameObjectName
// on the next frame (as the device's answer arrives after the call has returned) with the result
// message in the documented format
//   0;receipt;{"product_id":"<payload>","transaction_id":"1000000000000.000000","order_id":"order:0"}
// Only a test's own call to SucceedNextPayment() makes the next payment answer "1" (paid); it holds
// for one payment, and Engine.Reset() clears it.
using System.Collections;
using UnityEngine;

public static class PPY
{
	public const string UI_HOME = "home";

	internal static bool succeedNextPayment;

	// Test hook, not in the SDK: the next ShowPayment answers paid.
	public static void SucceedNextPayment()
	{
		succeedNextPayment = true;
	}

	public static void Init()
	{
		Debug.Log("PPY.Init()");
	}

	public static void ShowSocial(string ui)
	{
		Debug.Log("PPY.ShowSocial(" + ui + ")");
	}

	public static void ShowRecommendMyApp(string text)
	{
		Debug.Log("PPY.ShowRecommendMyApp(" + text + ")");
	}

	public static void UnlockAchievement(int id, string title, string text)
	{
		Debug.Log("PPY.UnlockAchievement(" + id + ", " + title + ", " + text + ")");
	}

	public static void ShowPostNewsfeedDialog(string message, string uri)
	{
		Debug.Log("PPY.ShowPostNewsfeedDialog(" + message + ", " + uri + ")");
	}

	public static void ShowPayment(string name, string description, int price, string payload, string gameObjectName, string methodName)
	{
		Debug.Log("PPY.ShowPayment(" + name + ", " + description + ", " + price + ", " + payload + ", " + gameObjectName + ", " + methodName + ")");
		string paid = succeedNextPayment ? "1" : "0";
		succeedNextPayment = false;
		string message = paid + ";receipt;{\"product_id\":\"" + payload + "\",\"transaction_id\":\"1000000000000.000000\",\"order_id\":\"order:0\"}";
		GameObject target = GameObject.Find(gameObjectName);
		if (target == null)
			Debug.LogWarning("PPY.ShowPayment: no GameObject " + gameObjectName);
		else
			(target.GetComponent(typeof(MonoBehaviour)) as MonoBehaviour).StartCoroutine(Answer(target, methodName, message));
	}

	static IEnumerator Answer(GameObject target, string methodName, string message)
	{
		yield return null;
		target.SendMessage(methodName, message);
	}
}
