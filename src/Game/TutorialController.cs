/*
 * Shows an eight-page help panel. TOGGLE_TUTORIAL shows or hides it, switching coin colliders, the
 * ad banner and the soft-key panel to match. CHANGE_TUTORIAL_PAGE moves the page by a signed step,
 * wrapping at both ends, and updates the counter, header, description and page sprite.
 */
using UnityEngine;

namespace Game
{
	public class TutorialController : MonoBehaviour 
	{
		#pragma warning disable 649
		#pragma warning disable 169

		[SerializeField]
		private GameObject view;
		[SerializeField]
		private tk2dSprite page;
		[SerializeField]
		private tk2dTextMesh pageNumber;
        [SerializeField]
        private tk2dTextMesh header;
        [SerializeField]
        private tk2dTextMesh pageDescript;

        #pragma warning restore 169

        /// <summary>
        /// Zero-based, while the number shown is currentPage + 1.
        /// </summary>
        private int currentPage 	= 0;

        /// <summary>
        /// Has to match the length of HELP_HEADER and HELP_DESCRIPTIONS, which both hold eight
        /// entries.
        /// </summary>
        private int maxPage = 8;

        string[] HELP_HEADER = {"EATING GUAVAS", "AVOIDING GUAVAS","HUNGER BAR", "REFILL HUNGER BAR", "BLACK GUAVAS", "GOLDEN GUAVAS", "GETTING COINS", "USING UPGRADES"};
        string[] HELP_DESCRIPTIONS = { "Eating guavas is the main goal of the game. In order to eat guavas, let them fall on Juan while his mouth is open!"
            , "Eating rotten guavas will decrease the hunger bar instantly. Tap and hold Juan to close his mouth and avoid them!",
             "The hunger bar gradually depletes throughout the game. When the hunger bar is gone, the game is over.",
             "Eating green guavas will increase the hunger bar by a small amount.",
             "Eating a Black Guava will create a stream of rotten guavas! Avoid them!",
             "Eating a Golden Guava will create a stream of green guavas and remove rotten guavas from the screen. Eat them!",
             "Tap on falling coins to get them! Coins can be used to unlock powerups!",
             "Juan can purchase various upgrades. Tap Guapple and Bird to activate." };
    
		// Use this for initialization
		void Start () 
		{
			// Only the counter is set here, showing "1/8"; the header, description and sprite are
			// first updated by OnChangePage.
			pageNumber.text = (1 + currentPage) + "/" + maxPage;

			GameSignals.TOGGLE_TUTORIAL.AddListener(OnToggleTutorial);
			GameSignals.CHANGE_TUTORIAL_PAGE.AddListener(OnChangePage);
		}

		void OnDestroy()
		{
			GameSignals.TOGGLE_TUTORIAL.RemoveListener(OnToggleTutorial);
			GameSignals.CHANGE_TUTORIAL_PAGE.RemoveListener(OnChangePage);
		}
		
		void OnToggleTutorial(Common.Signal.ISignalParameters parameters)
		{
			if(parameters.HasParameter("toggle"))
			{
				view.SetActive(bool.Parse(parameters.GetParameter("toggle").ToString()));
				
				// Checked after SetActive, so the branch follows the new visibility.
				if(view.activeInHierarchy)
				{
					CoinInformer.Instance.ToggleBoxCollider(false);

					AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.HELP);
					AdManager.Instance.ShowAdBanner();
				}
				else
				{
					CoinInformer.Instance.ToggleBoxCollider(true);

					AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.TITLE);
					AdManager.Instance.HideAdBanner();
				}
			}
		}

		void OnChangePage(Common.Signal.ISignalParameters parameters)
		{
			if(parameters.HasParameter("changepage"))
			{
				// The step is added with int.Parse. For example, page index 7 (shown as 8/8) plus
				// 1 reaches 8 and wraps to 0, and index 0 minus 1 reaches -1 and wraps to 7.
				currentPage += int.Parse(parameters.GetParameter("changepage").ToString());
				
				if(currentPage >= maxPage)
				{
					currentPage = 0;
				}
				else if(currentPage < 0)
				{
					currentPage = maxPage - 1;
				}
				
				pageNumber.text = (1 + currentPage) + "/" + maxPage;

				pageDescript.text = HELP_DESCRIPTIONS[currentPage];
                header.text = HELP_HEADER[currentPage];

				// Page sprites are named by their one-based number, "1" through "8".
				page.SetSprite((1 + currentPage).ToString());
			}
		}
	}
}
