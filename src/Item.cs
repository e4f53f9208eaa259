using UnityEngine;

/// <summary>
/// An object the player picks up by touching it; its PickupEffect carries it into the HUD's item
/// row and lets it fall out again when it is used.
/// </summary>
public class Item : MonoBehaviour
{
	public ItemType itemType = ItemType.General;
	public string itemID = "";
	public bool addedToInventory = false;

	public virtual void Start()
	{
	}

	public void OnCollisionEnter(Collision other)
	{
		if(!addedToInventory && other.gameObject.CompareTag("Player"))
			PickupItem();
	}

	public void OnTriggerEnter(Collider other)
	{
		if(!addedToInventory && other.gameObject.CompareTag("Player"))
			PickupItem();
	}

	/// <summary>
	/// Physics lets go of the item, so only the effect moves it from here on.
	/// </summary>
	public virtual void PickupItem()
	{
		if(rigidbody != null)
			rigidbody.isKinematic = true;

		collider.enabled = false;

		GetComponent<PickupEffect>().PlayEffect();
	}

	public virtual void ToggleUse()
	{
		GetComponent<PickupEffect>().SetFallState();
	}
}
