/*
 * Exposes read-only lookups over the inspector-filled inAppData array; every getter takes an index
 * from 0 to Length-1, and names pass through Strings.Get.
 */
using UnityEngine;

public class InAppPurchaseData : MonoBehaviour
{
	public InAppStaticData[] inAppData;
	
	public virtual int getInAppPurchaseCount ()
	{
		return inAppData.Length;
	}
	
	public virtual InAppPurchaseType getInAppPurchaseType (int index)
	{
		return inAppData[index].type;
	}
	
	public virtual string getInAppPurchaseName (int index)
	{
		return Strings.Get(inAppData[index].name);
	}
	
	public virtual Texture getInAppPurchaseTexture (int index)
	{
		return inAppData[index].texture;
	}
	
	public virtual int getInAppPurchaseCoinCount (int index)
	{
		return inAppData[index].coinCount;
	}
	
	public virtual int getPapayaCost (int index)
	{
		return inAppData[index].papayaCost;
	}
	
	public virtual string getInAppPurchaseId (int index)
	{
		return inAppData[index].purchaseId;
	}
	
	public virtual string getCommaSeparatedProductIds ()
	{
		// This builds text such as "a,b,c", with a comma before every id but the first; an empty
		// array gives an empty string.
		string ids = string.Empty;
		for (int i = 0; i < inAppData.Length; i++)
		{
			if (i > 0)
				ids += ",";
			ids += getInAppPurchaseId(i);
		}
		return ids;
	}
	
	/// <summary>
	/// The first match wins when ids repeat; when nothing matches it logs a warning and returns -1.
	/// </summary>
	public virtual int getIndexForPurchaseId ( string id )
	{
		for (int i = 0; i < inAppData.Length; i++)
			if (inAppData[i].purchaseId.Equals(id))
				return i;
		
		Debug.LogWarning ("Unable to find index for InAppPurchase id " + id);
		return -1;
	}
	
}
