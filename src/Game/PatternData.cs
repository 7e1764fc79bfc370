/*
 * Holds one spawn pattern read from an XML node: its name, the score marks tied to the low, mid
 * and high spawn rates, and the list of guavas it drops. The constructor fills everything once.
 * Callers then ask GetSpawningRate for a score and read guava entries through GetGuavaData or
 * GetPattern.
 */
using UnityEngine;
using Common.Xml;

namespace Game
{
	public class PatternData : MonoBehaviour {
		private const string spawnLow = "low";
		private const string spawnMid  = "mid";
		private const string spawnHigh = "high";
		private int spawnRateMark_Low = 0;
		private int spawnRateMark_Mid = 0;
		private int spawnRateMark_High = 0;
		private int guavaInPattern = 0;
		private int spawnRateMark_Limit = 0;
		
	
		/// <summary>
		/// One entry per guava child node, in document order.
		/// </summary>
		private GuavaData[] p_Guava;
		private string name = "";
		public GuavaData[] GetGuavaData()
		{
			return p_Guava;
		}

		/// <summary>
		/// Expects the first child to carry the pattern's attributes and each later child to
		/// describe one guava, so a node with n children yields n - 1 guavas.
		/// </summary>
		public PatternData(SimpleXmlNode node){
			p_Guava = new  GuavaData[node.Children.Count-1];
			SimpleXmlNode patternCharac = node.Children[0];
			name = patternCharac.GetAttribute("name").ToString();
			spawnRateMark_Low = int.Parse(patternCharac.GetAttribute("lowSpawnRate").ToString());
			spawnRateMark_Mid = int.Parse(patternCharac.GetAttribute("midSpawnRate").ToString());
			spawnRateMark_High = int.Parse(patternCharac.GetAttribute("highSpawnRate").ToString());
			spawnRateMark_Limit = int.Parse(patternCharac.GetAttribute("limit").ToString());
			guavaInPattern = node.Children.Count-1;
			spawnRateMark_Low = int.Parse(patternCharac.GetAttribute("lowSpawnRate").ToString());
			for(int x = 1; x < node.Children.Count;x++){
			SimpleXmlNode guavaNode = node.Children[x];
				p_Guava[x-1] = new GuavaData();
				
				// A type other than fresh, rotten or golden leaves guavaType at whatever value
				// GuavaData starts with.
				switch(guavaNode.GetAttribute("type")){
				case "fresh":
					p_Guava[x-1].guavaType = GuavaData.GuavaType.NORMAL;
					break;
				case "rotten":
					p_Guava[x-1].guavaType = GuavaData.GuavaType.ROTTEN;
					break;
				case "golden":
					p_Guava[x-1].guavaType =  GuavaData.GuavaType.GOLDEN;
					break;
				}

				p_Guava[x-1].fallSpeed = float.Parse(guavaNode.GetAttribute("speed").ToString());
				
				// Only a value of exactly 1 turns swerve or fade on; any other number leaves the
				// flag as created.
				if(int.Parse(guavaNode.GetAttribute("swerve").ToString())==1)
					p_Guava[x-1].isSwerving = true;
				
				if(int.Parse(guavaNode.GetAttribute("fade").ToString())==1)
					p_Guava[x-1].isFading = true;
				
				// A positive feint value both turns feinting on and is stored as the feint speed;
				// zero or below leaves both untouched.
				if(int.Parse(guavaNode.GetAttribute("feint").ToString())>0){
					p_Guava[x-1].isFeinting = true;
					p_Guava[x-1].feintSpeed = int.Parse(guavaNode.GetAttribute("feint").ToString());
				}


				p_Guava[x-1].delay = float.Parse(guavaNode.GetAttribute("spawnDelay").ToString());
			}

		}
	
		public string GetName(){
			return name;
		}

		public int NumberOfGuavaInPattern(){ 
			return guavaInPattern;
		}

		/// <summary>
		/// Returns "low", "mid" or "high" for the highest score mark that score has reached, or
		/// "false" when score is below every mark.
		/// </summary>
		public string GetSpawningRate(int score)
		{
			string currentRate = "false";
			
			// Despite their names, these three locals end up sorted ascending: max holds the
			// smallest mark and low the largest.
			int max = spawnRateMark_Low;
			int medium = spawnRateMark_Mid;
			int low = spawnRateMark_High;
			
			if(max < medium)
			{
				
				if(max < low)
				{
					
					if(medium < low)
					{
						max = spawnRateMark_Low;
						medium = spawnRateMark_Mid;
						low = spawnRateMark_High;
						
					}else
					{
						max = spawnRateMark_Low;
						medium = spawnRateMark_High;
						low = spawnRateMark_Mid;
					}
					
				}else
				{
					max = spawnRateMark_High;
					medium = spawnRateMark_Low;
					low = spawnRateMark_Mid;
				}
				
				
			}else
			{
				
				if(medium < low)
				{
					
					if(max < low)
					{
						max = spawnRateMark_Mid;
						medium = spawnRateMark_Low;
						low = spawnRateMark_High;
						
					}else
					{
						max = spawnRateMark_Mid;
						medium = spawnRateMark_High;
						low = spawnRateMark_Low;
					}
					
				}else
				{
					max = spawnRateMark_High;
					medium = spawnRateMark_Mid;
					low = spawnRateMark_Low;
				}
				
			}
			
			// The three checks run from the smallest mark to the largest, each overwriting the
			// result, so the last mark reached wins. Example: marks low 0, mid 100 and high 300
			// with score 150 give "low", then "mid", and 300 is not reached, so the result is
			// "mid". A mark of -1 is never counted as reached. When two marks are equal, the value
			// matches the first of low, mid and high in that order.
			if( score >= max && max == spawnRateMark_Low && max != -1)
			{
				currentRate = spawnLow;
				
			}else if(score >= max && max == spawnRateMark_Mid&& max != -1)
			{
				currentRate = spawnMid;
				
			}else if(score >= max && max ==spawnRateMark_High&& max != -1)
			{
				currentRate = spawnHigh;
				
			}

			if( score >= medium && medium == spawnRateMark_Low&& medium != -1)
			{
				currentRate = spawnLow;
				
			}else if(score >= medium && medium == spawnRateMark_Mid&& medium != -1)
			{
				currentRate = spawnMid;
				
			}else if(score >= medium && medium ==spawnRateMark_High&& medium != -1)
			{
				currentRate = spawnHigh;
				
			}
			if( score >= low && low == spawnRateMark_Low&& low != -1)
			{
				currentRate = spawnLow;
				
			}else if(score >= low && low == spawnRateMark_Mid&& low != -1)
			{
				currentRate = spawnMid;
				
			}else if(score >= low && low ==spawnRateMark_High&& low != -1)
			{
				currentRate = spawnHigh;
				
			}
			return currentRate;
		}

		/// <summary>
		/// Indexes p_Guava directly, so index must lie between 0 and NumberOfGuavaInPattern() - 1.
		/// </summary>
		public GuavaData GetPattern(int index = 1)
		{
			return p_Guava[index];	
		}
	}
}
