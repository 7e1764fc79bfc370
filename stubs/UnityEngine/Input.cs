// Stand-in for Unity's input: touches, the mouse position and key presses that the host sets for
// a frame, the screen size, and GUI.Button, which is true when the host taps its label.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended
	}

	public enum KeyCode
	{
		Escape
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly List<Touch> touches = new List<Touch>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static bool multiTouchEnabled = true;

		public static Vector3 mousePosition { get; private set; }

		public static int touchCount
		{
			get { return touches.Count; }
		}

		/// <summary>Past touchCount it throws, as in Unity.</summary>
		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= touches.Count)
			{
				throw new ArgumentException("Index out of bounds.");
			}
			return touches[index];
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		/// <summary>Host: a finger goes down at a screen point, or moves there if it is down.</summary>
		public static void TouchAt(Vector2 position)
		{
			TouchPhase phase = touches.Count == 0 ? TouchPhase.Began : TouchPhase.Moved;
			touches.Clear();
			touches.Add(new Touch { position = position, phase = phase });
			mousePosition = position;
		}

		/// <summary>Host: the finger lifts; the touch ends this frame.</summary>
		public static void Release()
		{
			if (touches.Count > 0)
			{
				touches[0] = new Touch { position = touches[0].position, phase = TouchPhase.Ended };
			}
		}

		/// <summary>Host: the key is down for the next frame.</summary>
		public static void PressKey(KeyCode key)
		{
			keysDown.Add(key);
		}

		internal static void EndFrame()
		{
			keysDown.Clear();
			if (touches.Count > 0)
			{
				if (touches[0].phase == TouchPhase.Ended)
				{
					touches.Clear();
				}
				else
				{
					touches[0] = new Touch { position = touches[0].position, phase = TouchPhase.Stationary };
				}
			}
		}

		internal static void Clear()
		{
			touches.Clear();
			keysDown.Clear();
			mousePosition = Vector3.zero;
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 960;
	}

	public static class GUI
	{
		internal static string pressed;
		internal static readonly List<string> drawn = new List<string>();

		/// <summary>Host: the button with this label is tapped in the next frame's OnGUI.</summary>
		public static void Tap(string label)
		{
			pressed = label;
		}

		/// <summary>The labels of the buttons drawn in the last frame.</summary>
		public static IEnumerable<string> Drawn
		{
			get { return drawn; }
		}

		public static bool Button(Rect position, string text)
		{
			drawn.Add(text);
			if (pressed != null && pressed == text)
			{
				pressed = null;
				return true;
			}
			return false;
		}

		public static string TextArea(Rect position, string text)
		{
			return text;
		}
	}
}
