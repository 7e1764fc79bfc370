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
		DontDestroyOnLoad(gameObject);
		// The most recently woken copy becomes Instance; Instance is null until some copy's Awake
		// has run.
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
