using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The items the player holds in this level.
/// </summary>
public class InventoryManager : MonoBehaviour
{
	private static InventoryManager instance;

	private List<Item> items = new List<Item>();

	public static InventoryManager Instance
	{
		get
		{
			if(instance == null)
				instance = (InventoryManager)FindObjectOfType(typeof(InventoryManager));

			return instance;
		}
	}

	public void AddToInventory(Item item)
	{
		if(!items.Contains(item))
			items.Add(item);
	}

	public bool HasItem(ItemType type, string id)
	{
		return FindItem(type, id) != null;
	}

	/// <summary>
	/// The item is used and leaves the inventory.
	/// </summary>
	public void UseItem(ItemType type, string id)
	{
		Item item = FindItem(type, id);

		if(item != null)
		{
			items.Remove(item);
			item.ToggleUse();
		}
	}

	private Item FindItem(ItemType type, string id)
	{
		return items.Find(item => item.itemType == type && item.itemID == id);
	}
}
