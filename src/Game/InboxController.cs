/*
 * A scene component holding an inbox prefab reference that is assigned in the editor.
 */
using UnityEngine;
using Common.Signal;


namespace Game
{
	public class InboxController: MonoBehaviour 
	{
		[SerializeField]
		private GameObject inboxPrefab;

		// Use this for initialization
		void Start () 
		{

			for (int i = 0; i < 10; i++) 
			{
			}
		}




	}

}
