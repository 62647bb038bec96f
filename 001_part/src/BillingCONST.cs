/*
 * Holds the store plugin's Java package name as a writable static string.
 */
using UnityEngine;

public class BillingCONST{
		
	public static string PLUGIN_PKG = "com.seltalio.androidstorekit";
}
