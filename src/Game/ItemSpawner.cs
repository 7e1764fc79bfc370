/**
 * 
 * Spawns Guavas!
 * 
 **/

using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Xml;

namespace Game{
	
	/// <summary>
	/// Pools guavas and coins, loads falling patterns from XML, and runs a coroutine that starts a
	/// new pattern whenever the previous one has finished.
	/// </summary>
	public class ItemSpawner : MonoBehaviour {
	
		private  static ItemSpawner _instance;
		private int maxGuavaSpawn = 20;  //the number of guavas on the pool
		private int maxCoinsSpawn = 20;
		[SerializeField]GameObject Guavas;
		[SerializeField]GameObject Coins;

		/// <summary>
		/// Chances are compared with Random.Range(0,100), which yields 0–99. A value of 60
		/// therefore passes for 61 of the 100 results, about 61%, and 20 passes about 21% of the
		/// time.
		/// </summary>
		int guavaSpawnChance = 100;
		int specialGauavaSpawnChange = 20;
		int coinSpawnChance = 60;
		private GameObject[] GuavaPool;  //the actual guava pool
		private GameObject[] CoinPool;
		[SerializeField]Transform StartPos;  //the highest height of the spawn

		public static ItemSpawner Instance{
			get{
				return _instance;
			}
		}
		
		void Awake(){
			// Cached here and read by the Spawning loop on every tick.
			gc_instance = GameController.Instance;
			_instance = this;
			// Both pools are filled once and reused. Items are never created or destroyed
			// afterwards, only activated or found inactive.
			GuavaPool = new GameObject[maxGuavaSpawn];  //instantiate the pool with 20 empty
			CoinPool = new GameObject[maxCoinsSpawn];
			GameObject coinsRoot = new GameObject();
			coinsRoot.name = "Coin Pool";
			
			
			GameObject guavaRoot = new GameObject();
			guavaRoot.name = "Guava Pool";
			
			for (int i =0; i<maxGuavaSpawn; i++){  //populate empty spaces with guavas
				GuavaPool[i] = Instantiate(Guavas, new Vector3(0f,6f,0f),Quaternion.identity)as GameObject;
				GuavaPool[i].name = "Guava " + (i+1);
				GuavaPool[i].transform.SetParent(guavaRoot.transform);
			}

			for (int i =0; i<maxCoinsSpawn; i++){  //populate empty spaces with coins
				CoinPool[i] = Instantiate(Coins, new Vector3(0f,6f,0f),Quaternion.identity)as GameObject;
				CoinPool[i].name = "Coin " + (i+1);
				CoinPool[i].transform.SetParent(coinsRoot.transform);
			}
		}
		
		void xOnGUI(){
			if(GUI.Button(new Rect(20,500,175,175),"Gold Guavas Eaten\n"+totalGoldGuavaEaten.ToString()))
			{
				totalGoldGuavaEaten = 490;
			}
		}
		
		int currentProgression;
		int totalGoldGuavaEaten;
		bool TriLaneGameplay;
		Dictionary<string,PatternData> dataPattern;
		[SerializeField]TextAsset PatternData;
		Dictionary<string,string> patternSpawnRate;
		bool IsGuavaCheatOn;
		/// <summary>
		/// Gate for Spawning. It goes false when a pattern starts, and LoadPattern or DropGuava set
		/// it true again when they finish.
		/// </summary>
		bool isPatternDone = true;
		/// <summary>
		/// Set by a tree shake, it blocks new patterns until the DropGuava wave ends.
		/// </summary>
		bool specialWave;
		GameController gc_instance;
		
		void Start(){
			totalGoldGuavaEaten = PlayerPrefs.GetInt("goldguavaEater_prefname",0);
			StartCoroutine(Spawning());
			GameSignals.ON_MARK_REACH.AddListener(UpdateProgression);
			GameSignals.SHAKE_TREE.AddListener(OnShakeTree);
			
			SimpleXmlReader reader = new SimpleXmlReader();
			
			// Each child of the "Patterns" node becomes "Pattern1", "Pattern2" and so on, in
			// document order. UpdateUsablePatterns rebuilds the same keys from an index, so the
			// numbering must stay contiguous.
			SimpleXmlNode patternsRootNode = reader.Read(this.PatternData.text).FindFirstNodeInChildren("Patterns");
			int nodeCount = patternsRootNode.Children.Count;
			dataPattern = new Dictionary<string,PatternData>();
			patternSpawnRate = new Dictionary<string,string>();
			for (int i =0;i<nodeCount;i++){
				SimpleXmlNode curNode = patternsRootNode.Children[i];
				
				PatternData data = new PatternData(curNode);
				dataPattern["Pattern"+(i+1)] = data;
				
			}
			
			
			// Delays the coin-pool dispatch to the end of the frame, after every Start of that
			// frame has run.
			StartCoroutine(LoadAfterOneFrame());
			
			// Fills the rates for progression 0 before Spawning's first two-second wait ends.
			UpdateUsablePatterns();
		}
		
		void OnToggleGuavaCheat(Common.Signal.ISignalParameters parameters){
			if(IsGuavaCheatOn){
				IsGuavaCheatOn = false;
			}else{
				IsGuavaCheatOn = true;
			}
		}
		
		void OnDestroy(){
			PlayerPrefs.SetInt("goldguavaEater_prefname",totalGoldGuavaEaten);
			GameSignals.ON_MARK_REACH.RemoveListener(UpdateProgression);
			GameSignals.SHAKE_TREE.RemoveListener(OnShakeTree);
		}
		
		IEnumerator LoadAfterOneFrame(){
			
			yield return new WaitForEndOfFrame();
			GameSignals.SEND_COIN_DATA.ClearParameters();
			GameSignals.SEND_COIN_DATA.AddParameter("coindata",CoinPool);
			GameSignals.SEND_COIN_DATA.Dispatch();
		}

		/// <summary>
		/// Gives each pattern the rate string ("high", "mid" or "low") its data returns for the
		/// current progression. SelectPattern picks only from these three values.
		/// </summary>
		void UpdateUsablePatterns(){
			for (int i =0;i<dataPattern.Count;i++){
				patternSpawnRate["Pattern"+(i+1)] = dataPattern["Pattern"+(i+1)].GetSpawningRate(currentProgression);
			}
		}
		
		void OnShakeTree(Common.Signal.ISignalParameters parameters){
			
			// Only a shake carrying a "guava" parameter starts a special wave. The parameter's
			// string is the guava type.
			if(parameters!= null && parameters.HasParameter("guava")){
				iTween.ShakeRotation(this.gameObject,iTween.Hash("z",.75f,"time",1.75f,"delay",.1f,"easetype","linear", "looptype","linear")); 
				specialWave = true;
				StartCoroutine(DropGuava(parameters.GetParameter("guava").ToString()));
			}
		}
		
		public void OnStartGamex(){
			
			currentProgression = 0;
			
			iTween.ShakeRotation(this.gameObject,iTween.Hash("z",.75f,"time",1.75f,"delay",.1f,"easetype","linear", "looptype","linear"));
			
			// Drops stale SHAKE_TREE parameters left over from a previous round.
			GameSignals.SHAKE_TREE.ClearParameters();
			specialWave = false;
			UpdateUsablePatterns();
		}
		
		void UpdateProgression(Common.Signal.ISignalParameters parameters){
			if(parameters.HasParameter("data")){
				// int.Parse throws if "data" is not an integer string.
				currentProgression = int.Parse(parameters.GetParameter("data").ToString());
				UpdateUsablePatterns();
			}
		}
		
		void ChangeGamePlay(Common.Signal.ISignalParameters parameters){
			if(parameters.HasParameter("enabletrilane")){
				TriLaneGameplay = bool.Parse(parameters.GetParameter("enabletrilane").ToString());
			}
		}
		
		//Spawns a guava randomly
		IEnumerator Spawning(){
			yield return new WaitForSeconds (2f);
			// A tick runs about every half second. While PLAYING with no pattern in progress, it
			// may release a coin and then starts a pattern unless a special wave is running.
			while(true){
				if(gc_instance.GetCurrentState() == GameController.GameState.PLAYING && isPatternDone){
					if(UnityEngine.Random.Range(0,100) <=coinSpawnChance){
						ReleaseTheCoin();
					}
					
					if(!specialWave && isPatternDone){
						isPatternDone = false;
						SelectPattern();
					}
					yield return new WaitForEndOfFrame();
				}	
				
				yield return new WaitForSeconds (.5f);
			}
		}
		
		//Spawns a guava randomly
		IEnumerator DropGuava (string type) { //change this to change the behavior of the guava.
			
			int count = 0;
			yield return new WaitForSeconds(.5f);
			
			GuavaData waveGuava = new GuavaData();
			
			//Clear screen of guavas
			if(type == "NORMAL"){
				for (int i =0;i<maxGuavaSpawn; i++){
					if(GuavaPool[i].activeInHierarchy){
						GuavaPool[i].GetComponent<Guava>().OnRemoveRotten();
					}
				}
			}
			
			
			// Each "NORMAL" wave adds one to the persisted tally, which is saved immediately.
			// Because the tally grows by one, the equality check fires once, when it reaches 500.
			if(type.Equals("NORMAL")){
				totalGoldGuavaEaten +=1;
				PlayerPrefs.SetInt("goldguavaEater_prefname",totalGoldGuavaEaten);
				if (totalGoldGuavaEaten == 500) {
					Debug.LogError(456456);
					Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER", 100.0f, (bool success) => {
					});

				}
			}
			
			// Releases up to seven guavas, 0.1 s apart, from the first inactive slots. Count
			// reaches 7 on the seventh, which breaks the loop; fewer are released if fewer slots
			// are free.
			for (int i =0; i<maxGuavaSpawn; i++){ //search each guava
                if(!GuavaPool[i].activeInHierarchy){ //get the first inactive guava
                	
					GuavaPool[i].transform.localPosition = StartPos.localPosition;  //move to starting position
                	GuavaPool[i].SetActive(true); //reactivate it
					
					waveGuava.SetType(type);
					waveGuava.fallSpeed = 10;
					GuavaPool[i].GetComponent<Guava>().Set(waveGuava);	
					count +=1;
					yield return new WaitForSeconds (.1f);
					if(count > 6){
						break;
					}
                }
            }

			yield return new WaitForSeconds (.1f);
			// Reopens the pattern gate and ends the special wave, so Spawning resumes normal
			// patterns.
			isPatternDone = true;
			specialWave = false;
		}
		
		/// <summary>
		/// With high-rate patterns present, the first roll below 0.1 picks a low pattern if any
		/// exist. Otherwise a second roll below 0.35 picks a mid pattern, and anything else picks a
		/// high one. With lows and mids present that gives about 10%, 31.5% and 58.5%. Without
		/// highs, lows get 10% and mids the rest. Entries with any other rate string are never
		/// chosen.
		/// </summary>
		void SelectPattern(){
			
			IEnumerable<string> highChance = patternSpawnRate.Where(p => p.Value == "high").Select(p=>p.Key);
			IEnumerable<string> midChance = patternSpawnRate.Where(p => p.Value == "mid").Select(p=>p.Key);
			IEnumerable<string> lowChance = patternSpawnRate.Where(p => p.Value == "low").Select(p=>p.Key);
			
			float rand = UnityEngine.Random.value;
			if(highChance.Count()>0){
				if(rand < 0.1f && lowChance.Count() > 0){
					//Low Chance Pattern Spawning
					StartCoroutine(LoadPattern(dataPattern[lowChance.ElementAt(UnityEngine.Random.Range(0,lowChance.Count()))]));
				}else if(UnityEngine.Random.value < 0.35f && midChance.Count()>0){
					//Mid Chance Pattern Spawning
					StartCoroutine(LoadPattern(dataPattern[midChance.ElementAt(UnityEngine.Random.Range(0,midChance.Count()))]));
				}else{
					//High Chance Pattern Spawning
					StartCoroutine(LoadPattern(dataPattern[highChance.ElementAt(UnityEngine.Random.Range(0,highChance.Count()))]));
				}
				
			}else if(highChance.Count()==0 && midChance.Count() >0){
				if(rand < 0.1f && lowChance.Count() > 0){
					//Low Chance Pattern Spawning
					StartCoroutine(LoadPattern(dataPattern[lowChance.ElementAt(UnityEngine.Random.Range(0,lowChance.Count()))]));
				}else{
					//Mid Chance Pattern Spawning
					StartCoroutine(LoadPattern(dataPattern[midChance.ElementAt(UnityEngine.Random.Range(0,midChance.Count()))]));
				}
			}else if(highChance.Count()==0 && midChance.Count() == 0){
				//Low Chance Pattern Spawning
				StartCoroutine(LoadPattern(dataPattern[lowChance.ElementAt(UnityEngine.Random.Range(0,lowChance.Count()))]));
			}
		}
		
		/// <summary>
		/// Before placing pattern entries, one inactive slot may become a GOLDEN or BLACK guava
		/// (each half the time) at fall speed 5. That makes count 1, so the pattern then reads from
		/// index 1.
		/// </summary>
		IEnumerator LoadPattern(PatternData data){
			
			int count = 0;
			
			//PATCH Special Guava
			GuavaData goldGuava = new GuavaData();
			for (int i =0; i<maxGuavaSpawn; i++){ //search each guava
                if(!GuavaPool[i].activeInHierarchy && UnityEngine.Random.Range(0,100) <=specialGauavaSpawnChange && count == 0){
					GuavaPool[i].SetActive(true); //reactivate it
					if(UnityEngine.Random.value>0.5f){
						goldGuava.SetType("GOLDEN");
					}else{
						goldGuava.SetType("BLACK");
					}
					goldGuava.fallSpeed = 5;
					GuavaPool[i].GetComponent<Guava>().Set(goldGuava);
					GuavaPool[i].transform.localPosition = StartPos.localPosition;
					count+=1;
                }
			
                // After the special-guava check, a slot just activated there fails this test, so
                // one slot is never used twice.
                if(!GuavaPool[i].activeInHierarchy){ //get the first inactive guava
					GuavaPool[i].transform.localPosition = StartPos.localPosition;  //move to starting position
                	GuavaPool[i].SetActive(true); //reactivate it
					GuavaPool[i].GetComponent<Guava>().Set(data.GetPattern(count));
					count +=1;
					
					// Stops once count reaches the pattern's guava total, or earlier if the pool
					// runs out of inactive guavas.
					if(count>=data.NumberOfGuavaInPattern()){
						break;
					}
					// Each gap is the delay of the entry that falls next.
					yield return new WaitForSeconds(data.GetPattern(count).delay);
                }
            }
			
			yield return new WaitForSeconds (.15f);

               
			// Lets Spawning choose the next pattern.
			isPatternDone = true;
		}
		
		/// <summary>
		/// Activates the first inactive coin and announces it through SPAWN_COINS before placing
		/// it. It then places the coin 1.25–1.6 units left or right of StartPos, each side chosen
		/// with equal odds, and returns after one coin.
		/// </summary>
		private void ReleaseTheCoin(){
			for (int i =0; i<maxGuavaSpawn; i++){ //search each coin
                if(!CoinPool[i].activeInHierarchy){ //get the first inactive coin
                	
					CoinPool[i].SetActive(true); //reactivate it

					GameSignals.SPAWN_COINS.ClearParameters();
					GameSignals.SPAWN_COINS.AddParameter("coin",CoinPool[i]);
					GameSignals.SPAWN_COINS.Dispatch();

					if(UnityEngine.Random.value > 0.5f){ //random the horizontal lane
						CoinPool[i].transform.localPosition = StartPos.localPosition + Vector3.right * UnityEngine.Random.Range(1.25f,1.6f);
					}else{
						CoinPool[i].transform.localPosition = StartPos.localPosition - Vector3.right * UnityEngine.Random.Range(1.25f,1.6f);
					}

					return;
                }
            }
		}
		
		/// <summary>
		/// Replaces the guava chance with the "newval" parameter, parsed as an integer.
		/// </summary>
		void OnGuavaSpawnChange(Common.Signal.ISignalParameters parameters){
			if(parameters.HasParameter("newval")){
				guavaSpawnChance = int.Parse(parameters.GetParameter("newval").ToString());
			}
		}
		
		/// <summary>
		/// Replaces the coin chance that Spawning compares against, parsed from "newval".
		/// </summary>
		void OnCoinSpawnChange(Common.Signal.ISignalParameters parameters){
			if(parameters.HasParameter("newval")){
				coinSpawnChance = int.Parse(parameters.GetParameter("newval").ToString());
			}
		}
	}
}
