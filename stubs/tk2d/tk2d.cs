// Stand-ins for 2D Toolkit: sprites and text meshes that keep what they are set to, a sprite
// animator whose clips loop except those it plays once, buttons (tk2dUIItem) that the host taps,
// and a scrollable area.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public Vector3 scale = Vector3.one;
	public Color color = Color.white;
	public string spriteName;

	public int SortingOrder { get; set; }

	public void SetSprite(string name)
	{
		spriteName = name;
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dClippedSprite : tk2dBaseSprite
{
	public Rect ClipRect = new Rect(0, 0, 1, 1);
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
}

public class tk2dSpriteAnimationClip
{
	public string name;
}

/// <summary>
/// Clips loop, but those named in playOnce end after OnceLength seconds, and then
/// AnimationCompleted fires.
/// </summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
	public const float OnceLength = 0.5f;

	public List<string> playOnce = new List<string>();
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

	tk2dSpriteAnimationClip clip;
	bool playing;
	float clipTime;

	public bool Paused { get; set; }

	public bool Playing
	{
		get { return playing; }
	}

	public tk2dSpriteAnimationClip CurrentClip
	{
		get { return clip; }
	}

	public bool IsPlaying(string name)
	{
		return playing && clip != null && clip.name == name;
	}

	/// <summary>Plays the clip from its start, unless it is the one already playing.</summary>
	public void Play(string name)
	{
		if (!IsPlaying(name))
		{
			clip = new tk2dSpriteAnimationClip { name = name };
			clipTime = 0;
		}
		playing = true;
	}

	/// <summary>Resumes the current clip, or plays the default one.</summary>
	public void Play()
	{
		if (clip == null)
		{
			clip = new tk2dSpriteAnimationClip { name = "Default" };
		}
		if (!playing)
		{
			clipTime = 0;
		}
		playing = true;
	}

	public void Stop()
	{
		playing = false;
	}

	void Update()
	{
		if (playing && !Paused && playOnce.Contains(clip.name))
		{
			clipTime += Time.deltaTime;
			if (clipTime >= OnceLength)
			{
				playing = false;
				if (AnimationCompleted != null)
				{
					AnimationCompleted(this, clip);
				}
			}
		}
	}
}

public class tk2dUISpriteAnimator : MonoBehaviour
{
}

/// <summary>
/// A button. A tap raises OnDown, OnUp, OnClick and OnRelease, then calls the send-message method
/// on its target; it counts only while the object is active, the item enabled and its collider, if
/// any, enabled. Handlers of destroyed scripts are passed over.
/// </summary>
public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName = "";

	public event Action OnDown;
	public event Action OnUp;
	public event Action OnClick;
	public event Action OnRelease;

	public bool Tappable
	{
		get
		{
			Collider collider = GetComponent<Collider>();
			return this && gameObject.activeInHierarchy && enabled && (collider == null || collider.enabled);
		}
	}

	/// <summary>Host: taps the button; false when it can't be tapped.</summary>
	public bool Tap()
	{
		if (!Tappable)
		{
			return false;
		}
		Raise(OnDown);
		Raise(OnUp);
		Raise(OnClick);
		Raise(OnRelease);
		if (sendMessageTarget != null && SendMessageOnClickMethodName.Length > 0)
		{
			sendMessageTarget.SendMessage(SendMessageOnClickMethodName);
		}
		return true;
	}

	static void Raise(Action handlers)
	{
		if (handlers == null)
		{
			return;
		}
		foreach (Action handler in handlers.GetInvocationList())
		{
			if (handler.Target is not UnityEngine.Object owner || owner)
			{
				try
				{
					handler();
				}
				catch (Exception e)
				{
					Engine.LogException(e, "tk2dUIItem handler");
				}
			}
		}
	}
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	float value;

	public event Action<tk2dUIScrollableArea> OnScroll;

	/// <summary>From 0 to 1; a change raises OnScroll.</summary>
	public float Value
	{
		get { return value; }
		set
		{
			float clamped = Mathf.Clamp01(value);
			if (clamped != this.value)
			{
				this.value = clamped;
				if (OnScroll != null)
				{
					OnScroll(this);
				}
			}
		}
	}
}
