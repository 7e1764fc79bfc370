/*
 * Tracks which panel is on screen, plus one panel of history, and turns each press of the Android
 * back key (Escape) into the close or toggle action for that panel. Other code calls
 * SetCurrentPanel as panels open. Update acts once per key press because GetKeyDown is true only
 * on the frame the key goes down.
 */
using UnityEngine;
using Common.Signal;
using Game;

/// <summary>
/// Keeps the panel on screen and the one before it; the Android back key (Escape) acts on the
/// current panel through the handlers the game already has.
/// </summary>
public class AndroidSoftKey : MonoBehaviour
{
	public enum Panel
	{
		TITLE,
		SETUP,
		SETUP_PURCHASE,
		INGAME_PLAYING,
		INGAME_PAUSE,
		INGAME_RESULT,
		INGAME_RESULT_INFO,
		INGAME_RESULT_CLAIM,
		STORE,
		STORE_PURCHASE,
		INAPP,
		OPTION,
		CREDITS,
		HELP,
		LEADERBOARD,
		POPUP
	}

	private static AndroidSoftKey _instance;
	public static AndroidSoftKey Instance{get{return _instance;}}

	/// <summary>
	/// Starting at TITLE means a back press before any panel is set asks to exit the app.
	/// </summary>
	private Panel curPanel = Panel.TITLE;
	private Panel prevPanel = Panel.TITLE;

	void Awake()
	{
		_instance = this;
	}

	public void SetCurrentPanel(Panel panel)
	{
		// Only one step is kept, and setting the same panel twice makes the history equal to the
		// current panel.
		prevPanel = curPanel;
		curPanel = panel;
	}

	public void GoToPrevPanel()
	{
		// prevPanel is left as is, so afterwards both fields hold the same panel.
		curPanel = prevPanel;
	}

	public Panel GetCurPanel()
	{
		return curPanel;
	}

	void Update()
	{
		if (!Input.GetKeyDown(KeyCode.Escape))
		{
			return;
		}

		switch (curPanel)
		{
		// Only POPUP changes curPanel here; in every other case the tracked panel changes only
		// when something calls SetCurrentPanel.
		case Panel.POPUP:
			InfoBoxController.Instance.closePanel();
			GoToPrevPanel();
			break;
		case Panel.TITLE:
			TitleController.Instance.ConfirmAppExit();
			break;
		case Panel.SETUP:
			TitleController.Instance.CloseSetup();
			break;
		case Panel.SETUP_PURCHASE:
			TitleController.Instance.Close();
			break;
		case Panel.INGAME_PLAYING:
			// From play the pause signal gets toggle true, and from the pause panel it gets false.
			Dispatch(GameSignals.PAUSE_GAME, "toggle", true);
			break;
		case Panel.INGAME_PAUSE:
			Dispatch(GameSignals.PAUSE_GAME, "toggle", false);
			break;
		case Panel.INGAME_RESULT:
			// Sent without clearing, so it carries whatever parameters are left from its last
			// dispatch.
			GameSignals.LEAVE_GAME.Dispatch();
			break;
		case Panel.INGAME_RESULT_INFO:
			ResultController.Instance.CloseResultInfo();
			break;
		case Panel.INGAME_RESULT_CLAIM:
			ResultController.Instance.Claim();
			break;
		case Panel.STORE:
			GameSignals.CLOSE_STORE.Dispatch();
			break;
		case Panel.STORE_PURCHASE:
			Dispatch(GameSignals.ON_CONFIRM_PURCHASE, "confirm", false);
			break;
		case Panel.INAPP:
			Dispatch(GameSignals.TOGGLE_IAP_STORE, "toggle", false);
			break;
		case Panel.OPTION:
			Dispatch(GameSignals.TOGGLE_SETTING, "toggle", false);
			break;
		case Panel.CREDITS:
			Dispatch(GameSignals.TOGGLE_CREDITS, "toggle", false);
			break;
		case Panel.HELP:
			Dispatch(GameSignals.TOGGLE_TUTORIAL, "toggle", false);
			break;
		case Panel.LEADERBOARD:
			Dispatch(GameSignals.TOGGLE_LEADERBOARDS, "toggle", false);
			break;
		}
	}

	/// <summary>
	/// Clearing first drops parameters left by earlier senders, so listeners see only this one key.
	/// </summary>
	private void Dispatch(Signal signal, string key, bool value)
	{
		signal.ClearParameters();
		signal.AddParameter(key, value);
		signal.Dispatch();
	}
}
