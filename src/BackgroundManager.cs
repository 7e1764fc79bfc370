/*
 * On start, replaces any background assigned in the Inspector with a prefab loaded from Resources,
 * chosen by the saved background key, and parents it under this object.
 */
using UnityEngine;

public class BackgroundManager : MonoBehaviour 
{
	[SerializeField] GameObject CurrentBG;

	void Start()
	{
		string bgPath = "Background/Default";
		if (CurrentBG)
		{
			Destroy(CurrentBG);
		}

		// A saved key that matches no case keeps the Default path set above.
		switch (PlayerPrefs.GetString("selectedBackground", "DEFAULT_BG"))
		{
		case "DEFAULT_BG":
			bgPath = "Background/Default";
			break;
			
		case "CITYHALL_BG":
			bgPath = "Background/City Hall";
			break;
			
		case "GMA_BG":
			bgPath = "Background/GMA";
			break;
			
		case "LUNETA_BG":
			bgPath = "Background/Luneta";
			break;
		
		case "BORACAY_BG":
			bgPath = "Background/Boracay";
			break;
			
		}

		CurrentBG = Instantiate(Resources.Load(bgPath, typeof(GameObject))) as GameObject;
		CurrentBG.transform.parent = transform;

	}
}
