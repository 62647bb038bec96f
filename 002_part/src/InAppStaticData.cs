using UnityEngine;

/// <summary>
/// Serializable so packs can be edited in the Inspector.
/// </summary>
[System.Serializable]
public class InAppStaticData
{
	public InAppPurchaseType type;
	public string name;
	public Texture texture;
	/// <summary>
	/// Coin counts are set per pack in the Inspector.
	/// </summary>
	public int coinCount; // How many coins the purchase is worth
	public string purchaseId; // ProductIds - used for in app purchase
	public int papayaCost; // How much it costs with Papaya Coins
}
