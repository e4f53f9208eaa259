using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The level's HUD singleton: the GUI camera, the MainHUD below this object and the row of
/// picked-up items.
/// </summary>
public class GUIManager : MonoBehaviour
{
	private static GUIManager instance;

	public Camera GUICamera;

	/// <summary>
	/// The first item slot as a fraction of the screen; later slots follow to its right.
	/// </summary>
	public Vector2 itemListPosition = new Vector2(0.1f, 0.9f);
	public float itemSpacing = 1.5f;

	private MainHUD mainHUD;
	private List<GameObject> itemList = new List<GameObject>();

	public static GUIManager Instance
	{
		get
		{
			if(instance == null)
				instance = (GUIManager)FindObjectOfType(typeof(GUIManager));

			return instance;
		}
	}

	public MainHUD MainHUD
	{
		get
		{
			if(mainHUD == null)
				mainHUD = GetComponentInChildren<MainHUD>();

			return mainHUD;
		}
	}

	/// <summary>
	/// Puts the item in the next slot of the row and returns that slot's position before the GUI
	/// camera, at the depth PickupEffect grows items at.
	/// </summary>
	public Vector3 AddItemList(GameObject item)
	{
		itemList.Add(item);

		Vector3 slot = GUICamera.ScreenToWorldPoint(new Vector3(Screen.width * itemListPosition.x, Screen.height * itemListPosition.y, 0.0f));
		slot += GUICamera.transform.right * itemSpacing * (itemList.Count - 1);
		slot.z = 10.0f;

		return slot;
	}
}
