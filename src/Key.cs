/*
 * Key item that posts effect events to the EventSystem when it lands, is shown on pickup, is
 * picked up and is used. Pickup also adds it to the InventoryManager, where Door looks for a key
 * matching its keyID.
 */
using UnityEngine;

public class Key : Item 
{
	public override void Start () 
	{
		base.Start();
		
		SendMessageHelper messageHelper = SendMessageHelper.GetSendMessageHelper(gameObject);
		// These handlers are reached through the SendMessageHelper registrations rather than
		// direct calls.
		messageHelper.RegisterFunction(OnObjectLand);
        messageHelper.RegisterSimpleFunction(PickupEffect_ShowItem);
	}

    public void PickupEffect_ShowItem()
    {
        EventSystem.Instance.PostEvent(new EventRequestData("KEY_PICKUP_SHOW", "EvaluateEffectEvent", this.gameObject, 0.0f));
    }
	
	public override void PickupItem()
	{
		base.PickupItem();
        // The flag is set before the inventory receives the key.
        addedToInventory = true;
        InventoryManager.Instance.AddToInventory(this);
        EventSystem.Instance.PostEvent(new EventRequestData("KEY_PICKUP", "EvaluateEffectEvent", this.gameObject, 0.0f));
	}
	
	public override void ToggleUse()
	{
		base.ToggleUse();
		EventSystem.Instance.PostEvent(new EventRequestData("KEY_OPEN", "EvaluateEffectEvent", this.gameObject, 0.0f));
	}

    public void OnObjectLand(object ground)
    {
        EventSystem.Instance.PostEvent(new EventRequestData("KEY_LAND", "EvaluateEffectEvent", this.gameObject, 0.0f));
    }
}
