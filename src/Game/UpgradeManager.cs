using System.Collections.Generic;
using UnityEngine;
using Common.Xml;

namespace Game
{
	/// <summary>
	/// Answers the value of an upgrade at the level saved in PlayerPrefs when it is asked, so a
	/// level bought between rounds counts. Reads the same upgrade XML as StoreController.
	/// </summary>
	public class UpgradeManager : MonoBehaviour
	{
		public static UpgradeManager instance;

		[SerializeField]
		private TextAsset UpgradeData;
		private Dictionary<string, UpgradeData> dataMap;

		/// <summary>
		/// The PlayerPrefs key of each upgrade's level, as StoreController saves them.
		/// </summary>
		private readonly Dictionary<string, string> levelKeys = new Dictionary<string, string>
		{
			{ "Bantay", "Bantay_Level" },
			{ "Guapple", "Gwapple_Level" },
			{ "Hunger Bar", "Hunger_Bar_Level" },
			{ "Bird", "Palayok_Level" },
			{ "Sunflower", "Flower_Level" }
		};

		void Awake()
		{
			instance = this;
			dataMap = new Dictionary<string, UpgradeData>();
			foreach (SimpleXmlNode node in new SimpleXmlReader().Read(UpgradeData.text).FindFirstNodeInChildren("Upgrades").Children)
			{
				dataMap[node.GetAttribute("name")] = new UpgradeData(node);
			}
		}

		public float GetCurrentValueForUpgrade(string upgradeName)
		{
			UpgradeData data = dataMap[upgradeName];
			data.UpgradeCurrentLevel = PlayerPrefs.GetInt(levelKeys[upgradeName]);
			return data.GetValueForLevel();
		}
	}
}
