using UnityEngine;

public class PersistentData : MonoBehaviour
{
	
	private static PersistentData 
	_instance;

	/// <summary>
	/// Store tab used when no other tab has been requested.
	/// </summary>
	string StoredTabOpen = "Costume";
	
	int prevScore = 0;

	public bool instaStartGame;
	public bool openFromResult;

	public int retryCount = 0;

	public static PersistentData Instance
	{
		get
		{
			return _instance;
		}
	}

	void Awake()
	{
		// The first copy to wake stays Instance; a copy that wakes when its scene loads again
		// removes itself. Instance is null until some copy's Awake has run.
		if(_instance != null && _instance != this)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
		_instance = this;
	}

	public void SetStoreTabPriority(string tabName)
	{
		StoredTabOpen = tabName;
	}
	
	public string GetStoreTabPriority()
	{
		return StoredTabOpen;
	}

	public void SetPreScore(int score)
	{
		prevScore = score;
	}
	
	public int GetPrevScore()
	{
		return prevScore;
	}
}
