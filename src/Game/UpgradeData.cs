/*
 * Reads one upgrade's name, level count and per-level values, prices and descriptions from an XML
 * node, and answers queries about them for the level held in UpgradeCurrentLevel.
 */
using Common.Xml;

namespace Game
{
	public class UpgradeData
	{
		public int UpgradeCurrentLevel = 0;
		private readonly string name;
		private readonly string[] descp;
		private readonly string[] prices;
		private readonly float[] values;
		private readonly int maxlevel;
		
		public UpgradeData(SimpleXmlNode node)
		{
			this.name = node.GetAttribute("name");
			this.maxlevel = node.GetAttributeAsInt("maxlevel");
			this.values = new float[maxlevel];
			this.prices = new string[maxlevel];
			this.descp = new string[maxlevel];
			
			// With maxlevel 3, this reads level1value to level3value, level1price to level3price
			// and description1 to description3 into indexes 0 to 2.
			for (int i = 0; i < maxlevel; i++) {
				this.values [i] = node.GetAttributeAsFloat ("level"+(i+1)+"value");
				this.prices [i] = node.GetAttribute ("level"+(i+1)+"price");
				this.descp [i] = node.GetAttribute ("description"+(i+1));
			}
		}
		
		public string GetName
		{
			get { return this.name; }
		}
		
		public string GetDescription()
		{
			if(UpgradeCurrentLevel >= maxlevel)
			{
				return this.descp[maxlevel-1];
			}
			return this.descp[UpgradeCurrentLevel];
		}
		public string GetPriceForLevel()
		{
			// Returns the next level's price, so level 0 gives level1price; once the maximum is
			// reached it returns "MAX".
			if(UpgradeCurrentLevel >= maxlevel)
			{
				return "MAX";
			}
			return this.prices[UpgradeCurrentLevel];
		}
		public float GetValueForLevel()
		{
			// Levels 0 and 1 both return values[0]; level 2 returns values[1].
			if(UpgradeCurrentLevel == 0)
				return values[0];
			return this.values[UpgradeCurrentLevel-1];
		}
		public int GetMaxLevel()
		{
			return this.maxlevel;
		}
	}
}
