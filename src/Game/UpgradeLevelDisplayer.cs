/*
 * Shows an upgrade's level as coloured bars, one tk2dSprite per child of this object. When
 * UPDATE_LEVEL_DISPLAY fires, the component reads the parameter matching its configured upgrade
 * type, parses it as an integer and lights that many bars.
 */
using UnityEngine;
using Common.Signal;
using Common.Sound;
using Common.Xml;

namespace Game
{
	public class UpgradeLevelDisplayer : MonoBehaviour 
	{

		private enum upgradeType
		{
			FLOWER,
			BANTAY,
			BIRD,
			GWAPPLE,
			HUNGERBAR
		}

		[SerializeField]
		private upgradeType type;
		private tk2dSprite[] levelbars;

		// Use this for initialization
		void Awake () 
		{
			// Child order sets bar order. Children are collected once, so bars added later are
			// ignored.
			levelbars = new tk2dSprite[this.transform.childCount];
			for (int i = 0; i < levelbars.Length; i++)
				levelbars[i] = transform.GetChild(i).GetComponent<tk2dSprite>();
			GameSignals.UPDATE_LEVEL_DISPLAY.AddListener (UpdateLevelDisplay);
		}
				
		void OnDestroy() {
			GameSignals.UPDATE_LEVEL_DISPLAY.RemoveListener (UpdateLevelDisplay);
		}
		
		void UpdateLevelDisplay(ISignalParameters parameters)
		{
			// A dispatch without this component's key leaves its bars unchanged.
			switch (type) 
			{
			case upgradeType.FLOWER:
				if(parameters.HasParameter("dataflower"))
				refreshLevelBars(int.Parse(parameters.GetParameter("dataflower").ToString()));
				break;
			case upgradeType.BANTAY:
				if(parameters.HasParameter("databantay"))
				refreshLevelBars(int.Parse(parameters.GetParameter("databantay").ToString()));
				break;
			case upgradeType.BIRD:
				if(parameters.HasParameter("databird"))
				refreshLevelBars(int.Parse(parameters.GetParameter("databird").ToString()));
				break;
			case upgradeType.GWAPPLE:
				if(parameters.HasParameter("datagwapple"))
				refreshLevelBars(int.Parse(parameters.GetParameter("datagwapple").ToString()));
				break;
			case upgradeType.HUNGERBAR:
				if(parameters.HasParameter("datahungerbar"))
				refreshLevelBars(int.Parse(parameters.GetParameter("datahungerbar").ToString()));
				break;
			}
		}
		private void refreshLevelBars(int totalLevel = 0)
		{
			// Resets the first five bars to black, then whitens up to five of them. A level of 3
			// gives three white bars and two black; levels above 5 still light only five.
			for(int i = 0; i < 5; i++)
			{
				levelbars[i].color = Color.black;
			}
			for(int i = 0; i < totalLevel; i++)
			{
				if(i > 4) continue;
				levelbars[i].color = Color.white;
			}
		}
	}

}
