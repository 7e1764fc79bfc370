using UnityEngine;

public class APIRestoreButton : MonoBehaviour
{
	private static APIRestoreButton _instance;
	public static APIRestoreButton Instance{get{return _instance;}}

	void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// Saves the player's data to the server when signed in, as the other purchase paths do
	/// after a purchase.
	/// </summary>
	public void StartEncode()
	{
		if (Social.Active.localUser.authenticated)
		{
			GooglePlaySaveManager.Instance.SaveDataToServer(Social.localUser.id);
		}
	}
}
