using UnityEngine;
using Common.Signal;
using Game;

namespace Common.Sound
{
	/// <summary>
	/// Plays the sound effects and the music the game requests while they are switched on:
	/// "isSFXOn" and "isBGMOn" hold 1 for on and -1 for off. Clips come from Resources/Sounds.
	/// </summary>
	public class SoundManager : MonoBehaviour
	{
		private AudioSource audioSource;

		void Awake()
		{
			audioSource = GetComponent<AudioSource>();
			GameSignals.REQUEST_SOUND_SFX.AddListener(OnRequestSFX);
			GameSignals.REQUEST_SOUND_BGM.AddListener(OnRequestBGM);
			GameSignals.UPDATE_BGM_STATE.AddListener(OnUpdateBGMState);
			GameSignals.UPDATE_SFX_STATE.AddListener(OnUpdateSFXState);
		}

		void OnDestroy()
		{
			GameSignals.REQUEST_SOUND_SFX.RemoveListener(OnRequestSFX);
			GameSignals.REQUEST_SOUND_BGM.RemoveListener(OnRequestBGM);
			GameSignals.UPDATE_BGM_STATE.RemoveListener(OnUpdateBGMState);
			GameSignals.UPDATE_SFX_STATE.RemoveListener(OnUpdateSFXState);
		}

		void OnRequestSFX(ISignalParameters parameters)
		{
			if (parameters.HasParameter("requestsfx") && PlayerPrefs.GetInt("isSFXOn", 1) == 1)
			{
				audioSource.PlayOneShot(LoadClip(parameters.GetParameter("requestsfx").ToString()));
			}
		}

		/// <summary>
		/// The requested music becomes the current one even while music is off, so switching it on
		/// again plays it.
		/// </summary>
		void OnRequestBGM(ISignalParameters parameters)
		{
			if (parameters.HasParameter("requestbgm"))
			{
				audioSource.clip = LoadClip(parameters.GetParameter("requestbgm").ToString());
				if (PlayerPrefs.GetInt("isBGMOn", 1) == 1)
				{
					audioSource.Play();
				}
			}
		}

		/// <summary>
		/// The stored 1 or -1 is multiplied by "state", so -1 switches it over.
		/// </summary>
		void OnUpdateBGMState(ISignalParameters parameters)
		{
			if (parameters.HasParameter("state"))
			{
				PlayerPrefs.SetInt("isBGMOn", PlayerPrefs.GetInt("isBGMOn", 1) * int.Parse(parameters.GetParameter("state").ToString()));
				if (PlayerPrefs.GetInt("isBGMOn", 1) == 1)
				{
					audioSource.Play();
				}
				else
				{
					audioSource.Stop();
				}
			}
		}

		void OnUpdateSFXState(ISignalParameters parameters)
		{
			if (parameters.HasParameter("state"))
			{
				PlayerPrefs.SetInt("isSFXOn", PlayerPrefs.GetInt("isSFXOn", 1) * int.Parse(parameters.GetParameter("state").ToString()));
			}
		}

		private AudioClip LoadClip(string clipName)
		{
			return Resources.Load("Sounds/" + clipName, typeof(AudioClip)) as AudioClip;
		}
	}
}
