/*
 * Edit-time tool. Ticking swap makes the next Update check every renderer against each SeasonData
 * entry by shared material name. A matching object is replaced with that entry's prefab for
 * swapTo, copying layer, tag, parent and transform, and the flag is then cleared.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PrefabSwap : MonoBehaviour {

	[System.Serializable]
	public class SeasonData
	{
		public GameObject spring;
		public GameObject summer;
		public GameObject fall;
		public GameObject winter;
	}

	public enum SeasonState
	{
		Spring, Summer, Fall, Winter,
	}

	public bool			swap;
	public SeasonState	swapTo;
	public SeasonData[] swapDictionary = new SeasonData[0];

	public void Update()
	{
		if (swap)
		{
			// The renderer list is gathered once before any swap, so new instances aren't visited,
			// while destroyed originals can still appear in it.
			Object[] all = GameObject.FindObjectsOfType(typeof(Renderer));
			
			foreach(Object o in all)
			{
				Renderer r = o as Renderer;

				foreach(SeasonData data in swapDictionary)
				{
					if (IsUsingMappedMaterialReference(data, r))
					{
						SwapObject(r.gameObject, data);
					}
				}
			}

			swap = false;
		}
	}

	public void SwapObject(GameObject objectToSwap, SeasonData swapData)
	{
		GameObject prefab = null;

		switch (swapTo)
		{
			case SeasonState.Spring :
			prefab = swapData.spring;
			break;

			case SeasonState.Summer :
			prefab = swapData.summer;
			break;

			case SeasonState.Fall :
			prefab = swapData.fall;
			break;

			case SeasonState.Winter :
			prefab = swapData.winter;
			break;
		}

		// An unassigned slot for the chosen season leaves prefab null, and the object stays as it
		// is.
		if (prefab != null)
		{
			GameObject newObject = Instantiate(prefab) as GameObject;
			newObject.layer = objectToSwap.layer;
			newObject.tag   = objectToSwap.tag;
			// The parent is set before the world position and rotation, so those values hold under
			// the new parent; localScale is copied as is.
			newObject.transform.parent = objectToSwap.transform.parent;
			newObject.transform.position = objectToSwap.transform.position;
			newObject.transform.eulerAngles = objectToSwap.transform.eulerAngles;
			newObject.transform.localScale = objectToSwap.transform.localScale;

			// DestroyImmediate works in edit mode, where Destroy cannot be used.
			DestroyImmediate(objectToSwap);
		}
	}

	/// <summary>
	/// Reads each assigned season prefab's material from its root renderer. A match is the exact
	/// name or the name plus " (Instance)"; for example, a prefab material "Grass" matches "Grass"
	/// or "Grass (Instance)".
	/// </summary>
	public bool IsUsingMappedMaterialReference(SeasonData swapData, Renderer renderTarget)
	{
		string	renderTargetName = null;
		string	renderSpringName = string.Empty;
		string	renderSummerName = string.Empty;
		string	renderFallName = string.Empty;
		string	renderWinterName = string.Empty;


        // A renderer with no material, or one destroyed by an earlier swap, keeps a null name and
        // matches nothing, not even an unassigned season's empty name.
        if (renderTarget && renderTarget.sharedMaterial)
        {
			renderTargetName = renderTarget.sharedMaterial.name;
        }

		if (swapData.spring)
        {
			renderSpringName = swapData.spring.renderer.sharedMaterial.name;
        }

		if (swapData.summer)
        {
			renderSummerName = swapData.summer.renderer.sharedMaterial.name;
        }

		if (swapData.fall)
        {
			renderFallName = swapData.fall.renderer.sharedMaterial.name;
        }

		if (swapData.winter)
        {  
			renderWinterName = swapData.winter.renderer.sharedMaterial.name;
		}

		return
		(
			renderTargetName == renderSpringName ||
			renderTargetName == renderSpringName + " (Instance)" ||

			renderTargetName == renderSummerName ||
			renderTargetName == renderSummerName + " (Instance)" ||

			renderTargetName == renderFallName ||
			renderTargetName == renderFallName + " (Instance)" ||

			renderTargetName == renderWinterName ||
			renderTargetName == renderWinterName + " (Instance)"
		);
	}
}
