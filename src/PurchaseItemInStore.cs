/*
 * Sends a purchase request when the tk2d button on this same object is clicked. A click sound
 * signal goes first, then ON_PURCHASE_SELECTED keyed by the item type name with the item name as
 * value.
 */
using UnityEngine;

public class PurchaseItemInStore : MonoBehaviour 
{
	[SerializeField] Game.StoreItem item;
	[SerializeField] Game.ItemType itemType;
	[SerializeField] GameObject PurchaseButton;
	[SerializeField] GameObject SelectButton;
	
	tk2dUIItem me_buttonEvent;
	
	void Start()
    {
		// Needs a tk2dUIItem on this GameObject; without one, attaching the handler throws.
		me_buttonEvent = GetComponent<tk2dUIItem>();
		me_buttonEvent.OnClick += () => 
        { 
            Dispatch(); 
        };
        
	}
		
	void Dispatch()
	{	
        Game.GameSignals.REQUEST_SOUND_SFX.ClearParameters();
        Game.GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx","click");
        Game.GameSignals.REQUEST_SOUND_SFX.Dispatch();

	    Game.GameSignals.ON_PURCHASE_SELECTED.ClearParameters();
	    Game.GameSignals.ON_PURCHASE_SELECTED.AddParameter(itemType.ToString(),item.ToString());
        Game.GameSignals.ON_PURCHASE_SELECTED.Dispatch();
	}
}
