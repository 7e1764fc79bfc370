/*
 * Sends a selection request when the tk2d button on this same object is clicked. A click sound
 * signal goes first, then SELECT_UPGRADE keyed by the item type name with the item name as value.
 */
using UnityEngine;

public class SelectItemInStore : MonoBehaviour 
{
	[SerializeField] Game.StoreItem item;
	[SerializeField] Game.ItemType itemType;
	[SerializeField] GameObject SelectButton;
	[SerializeField] GameObject ActiveButton;
	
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


	    Game.GameSignals.SELECT_UPGRADE.ClearParameters();
	    Game.GameSignals.SELECT_UPGRADE.AddParameter(itemType.ToString(),item.ToString());
        Game.GameSignals.SELECT_UPGRADE.Dispatch();
	}
}
