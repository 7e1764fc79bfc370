/*
 * Each time the object is enabled, this cycles a dotted "Syncing Data" label while the save
 * manager reports unsynced. When sync is seen, or after a timeout with an error message, it hides
 * its own object.
 */
using UnityEngine;
using System.Collections;

public class BlockerBehavior : MonoBehaviour 
{
	[SerializeField] tk2dTextMesh blocker_text;

	void OnEnable()
	{
		StartCoroutine(disableBlockerAfterInterval ());
	}

	IEnumerator disableBlockerAfterInterval()
	{
		float timeOutTime = 0;
		while(!GooglePlaySaveManager.Instance.IsSynced())
		{	
			blocker_text.text = "Syncing Data";
			yield return new WaitForSeconds (1.0f);
			blocker_text.text = "Syncing Data.";
			yield return new WaitForSeconds (1.0f);
			blocker_text.text = "Syncing Data..";
			yield return new WaitForSeconds (1.0f);
			blocker_text.text = "Syncing Data...";
			yield return new WaitForSeconds (1.0f);
			// Sync is checked only between four-second cycles. The timeout hits after eight
			// cycles, because 28 is under 30 and 32 is not.
			timeOutTime += 4;
			Debug.LogError (timeOutTime);
			if(timeOutTime >= 30)
			{
				blocker_text.text = "Connection Error!\n\n Try Again later";
				yield return new WaitForSeconds(2.0f);
				break;
			}
		}
		gameObject.SetActive (false);
	}
}
