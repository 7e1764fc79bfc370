namespace Game
{
	/// <summary>
	/// Everything the store sells. The names are saved in PlayerPrefs and parsed back, so they
	/// must stay as they are.
	/// </summary>
	public enum StoreItem
	{
		EMPTY,

		DEFAULT_COSTUME,
		CITYHALL_COSTUME,
		GMA_COSTUME,
		LUNETA_COSTUME,
		BORACAY_COSTUME,
		NEWYEAR_COSTUME,
		CHINESENEWYEAR_COSTUME,
		VALENTINES_COSTUME,
		SANTA_COSTUME,
		BEAR_COSTUME,
		SENTAI_COSTUME,
		KATIPUNERO_COSTUME,

		DEFAULT_BG,
		CITYHALL_BG,
		GMA_BG,
		LUNETA_BG,
		BORACAY_BG,

		GUAVASTORM,
		SUPERGUAVA,
		IRONSTOMACH,

		SUNFLOWER,
		BANTAY,
		BIRD,
		GWAPPLE,
		HUNGERBAR
	}
}
