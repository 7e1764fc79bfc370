using UnityEngine;
using Common.Signal;

namespace Game
{
	/// <summary>
	/// The coin box: it shows the stored coins, and a tap on its collider opens the gold store.
	/// Between StartGame and EndGame it is the round's coin display: GameController writes the
	/// round's total into the same text, and taps are off.
	/// </summary>
	public class CoinInformer : MonoBehaviour
	{
		private static CoinInformer _instance;
		public static CoinInformer Instance{get{return _instance;}}

		[SerializeField]
		private GameObject view;

		[SerializeField]
		private tk2dTextMesh coinText;

		[SerializeField]
		private BoxCollider boxCollider;

		void Awake()
		{
			_instance = this;
			GameSignals.REFRESH_COIN_VIEW.AddListener(OnRefreshCoinView);
		}

		void OnDestroy()
		{
			GameSignals.REFRESH_COIN_VIEW.RemoveListener(OnRefreshCoinView);
		}

		void OnRefreshCoinView(ISignalParameters parameters)
		{
			// A first run has 50 coins, as everywhere STORED_COINS is read.
			coinText.text = PlayerPrefs.GetInt("STORED_COINS", 50).ToString();
		}

		public void Toggle(bool show)
		{
			view.SetActive(show);
		}

		public void ToggleBoxCollider(bool enable)
		{
			boxCollider.enabled = enable;
		}

		public void StartGame()
		{
			ToggleBoxCollider(false);
		}

		public void EndGame()
		{
			ToggleBoxCollider(true);
			OnRefreshCoinView(null);
		}
	}
}
