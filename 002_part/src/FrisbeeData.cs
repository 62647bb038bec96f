/*
 * Holds the frisbee catalogue set up in the inspector and answers questions about it by catalogue
 * index: names, localized texts, menu textures, prices, required levels and reference IDs. Prices
 * and required levels come from shared tier tables, chosen by each entry's priceCategory. It also
 * builds display objects for an entry: plain mesh objects that updateDummyFrisbee can later reload
 * with another entry, or copies of the in-game prefab. In debug editor runs, Awake checks that
 * each entry has a reference ID and that no two entries share one.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class FrisbeeData : MonoBehaviour
{
	public GameObject ingameFrisbeePrefab;
	
	public int[] frisbeePrices;
	
	public int[] frisbeeRequiredLevels;
	
	/// <summary>
	/// Every getter indexes this array directly, so the array order defines the index callers pass,
	/// and an index outside it throws.
	/// </summary>
	public FrisbeeDataEntry[] frisbees;

	public virtual void Awake()
	{
		if (Debug.isDebugBuild)
		{
			if (Application.isEditor)
			{
				int i = 0;
				if (0 < frisbees.Length)
				{
					for (int count = frisbees.Length; i < count; i = checked(i + 1))
					{
						// Entries without an ID are reported here and left out of the duplicate
						// check.
						if (frisbees[i].id == FrisbeeReferenceId.None)
						{
							Debug.LogError(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Frisbee at index ", i), "("), frisbees[i].name), ") has no reference ID set"));
						}
						else
						{
							// Only later entries are compared, so each duplicate pair is logged
							// once, from the lower index.
							int other = checked(i + 1);
							int length = frisbees.Length;
							if (other < length)
							{
								for (int otherCount = length; other < otherCount; other = checked(other + 1))
								{
									if (frisbees[i].id == frisbees[other].id)
									{
										Debug.LogError(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Frisbee at index ", i), "("), frisbees[i].name), ") has the same reference ID as frisbee at index "), other), "("), frisbees[other].name), ")"));
									}
								}
							}
						}
					}
				}
			}
		}
	}

	public virtual int getCount()
	{
		return frisbees.Length;
	}

	public virtual string getFrisbeeName(int idx)
	{
		return frisbees[idx].name;
	}

	public virtual string getFrisbeeSpecialText(int idx)
	{
		return Strings.Get(frisbees[idx].specialText);
	}

	public virtual string getFrisbeeDescription(int idx)
	{
		return Strings.Get(frisbees[idx].description);
	}

	public virtual Texture getFrisbeeMenuTexture(int idx)
	{
		return frisbees[idx].getMenuTexture();
	}

	public virtual int getFrisbeeUnlockCost(int idx)
	{
		// With ENABLE_CHEAP_ITEMS on, any tier price above 1 is cut to 1. For example, 500 becomes
		// 1 while 0 stays 0. The required level below follows the same rule.
		if (!Globals.ENABLE_CHEAP_ITEMS || frisbeePrices[frisbees[idx].priceCategory] <= 1)
		{
			return frisbeePrices[frisbees[idx].priceCategory];
		}
		else
		{
			return 1;
		}
	}

	public virtual int getFrisbeeRequiredLevel(int idx)
	{
		if (!Globals.ENABLE_CHEAP_ITEMS || frisbeeRequiredLevels[frisbees[idx].priceCategory] <= 1)
		{
			return frisbeeRequiredLevels[frisbees[idx].priceCategory];
		}
		else
		{
			return 1;
		}
	}

	public virtual FrisbeeReferenceId getFrisbeeReferenceId(int index)
	{
		return frisbees[index].id;
	}

	public virtual string getFrisbeeSaveKey(int index)
	{
		// The save key is the enum member's name, so renaming a FrisbeeReferenceId member changes
		// the key.
		return Enum.GetName(typeof(FrisbeeReferenceId), frisbees[index].id);
	}

	public virtual bool isFrisbeeNew(int idx)
	{
		return frisbees[idx].isNew;
	}

	/// <summary>
	/// A linear search returns the first matching index, or -1 for None or for an ID not in the
	/// catalogue.
	/// </summary>
	public virtual int getFrisbeeIndexForRefId(FrisbeeReferenceId refId)
	{
		if (refId != FrisbeeReferenceId.None)
		{
			int i = 0;
			if (0 < frisbees.Length)
			{
				for (int count = frisbees.Length; i < count; i = checked(i + 1))
				{
					if (frisbees[i].id == refId)
					{
						return i;
					}
				}
			}
		}
		return -1;
	}

	public virtual int[] getFrisbeePriceTiers()
	{
		// Returns the tier array itself, not a copy.
		return frisbeePrices;
	}

	public virtual GameObject instantiateDummyFrisbee(int idx)
	{
		return instantiateDummyFrisbee(idx, frisbees[idx].material, frisbees[idx].getTexture(), false);
	}

	public virtual GameObject instantiateDummyFrisbee(int idx, Material material, Texture overrideTexture, bool useShadowMesh)
	{
		GameObject gameObject = new GameObject();
		gameObject.name = frisbees[idx].name;
		gameObject.layer = 9;
		MeshFilter meshFilter = gameObject.AddComponent(typeof(MeshFilter)) as MeshFilter;
		// The shadow mesh is used only when it is requested and the entry has one; otherwise the
		// entry's main mesh is used.
		meshFilter.mesh = ((useShadowMesh && !(frisbees[idx].shadowMesh == null)) ? frisbees[idx].shadowMesh : frisbees[idx].mesh);
		MeshRenderer meshRenderer = gameObject.AddComponent(typeof(MeshRenderer)) as MeshRenderer;
		meshRenderer.material = material;
		if (overrideTexture != null)
		{
			// Without an override texture, the material keeps its own main texture.
			meshRenderer.material.mainTexture = overrideTexture;
		}
		return gameObject;
	}

	public virtual void updateDummyFrisbee(GameObject gameObj, int idx)
	{
		updateDummyFrisbee(gameObj, idx, frisbees[idx].material, frisbees[idx].getTexture(), false);
	}

	/// <summary>
	/// Reloads an object made by instantiateDummyFrisbee, so it must already carry a MeshFilter and
	/// a MeshRenderer.
	/// </summary>
	public virtual void updateDummyFrisbee(GameObject gameObj, int idx, Material material, Texture overrideTexture, bool useShadowMesh)
	{
		gameObj.name = frisbees[idx].name;
		MeshFilter meshFilter = gameObj.GetComponent(typeof(MeshFilter)) as MeshFilter;
		meshFilter.mesh = ((useShadowMesh && !(frisbees[idx].shadowMesh == null)) ? frisbees[idx].shadowMesh : frisbees[idx].mesh);
		MeshRenderer meshRenderer = gameObj.GetComponent(typeof(MeshRenderer)) as MeshRenderer;
		meshRenderer.material = material;
		if (overrideTexture != null)
		{
			meshRenderer.material.mainTexture = overrideTexture;
		}
	}

	public virtual GameObject instantiateIngamePrefab(int idx)
	{
		GameObject gameObject = Instantiate(ingameFrisbeePrefab) as GameObject;
		// Uses the first MeshFilter and MeshRenderer found in the prefab copy's hierarchy.
		MeshFilter meshFilter = gameObject.GetComponentInChildren(typeof(MeshFilter)) as MeshFilter;
		meshFilter.mesh = frisbees[idx].mesh;
		MeshRenderer meshRenderer = gameObject.GetComponentInChildren(typeof(MeshRenderer)) as MeshRenderer;
		meshRenderer.material = frisbees[idx].material;
		meshRenderer.material.mainTexture = frisbees[idx].getTexture();
		return gameObject;
	}
}
