using System;
using System.Globalization;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// The host: boots the objects that live for the whole run, loads the scene and runs the frame
	/// loop on typed commands.
	/// </summary>
	public static class Program
	{
		/// <summary>The game server's base URL (setting GUAVA_SERVER).</summary>
		public static string Server = Environment.GetEnvironmentVariable("GUAVA_SERVER") ?? "http://127.0.0.1:8642/api/v1/";

		public static int Main(string[] args)
		{
			PlayerPrefs.Path = Environment.GetEnvironmentVariable("GUAVA_PREFS") ?? "playerprefs.json";
			Start(args.Length > 0 ? args[0] : Scene.Main);
			string line;
			while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
			{
				Run(line);
			}
			if (!Engine.QuitRequested)
			{
				Application.Quit();
			}
			return 0;
		}

		/// <summary>Boots and loads the scene, as the Unity player does at launch.</summary>
		public static void Start(string scene)
		{
			Scene.Register();
			Engine.Build(Scene.Boot);
			Engine.LoadScene(scene);
			Engine.Step();
		}

		/// <summary>Runs one typed command.</summary>
		public static void Run(string line)
		{
			string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			string rest = words.Length > 1 ? words[1].Trim() : "";
			switch (words.Length == 0 ? "#" : words[0])
			{
				case "tap":
					Tap(rest);
					break;
				case "touch":
					string[] xy = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
					Vector2 point = new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
					Engine.Step(() => Input.TouchAt(point));
					break;
				case "release":
					Engine.Step(Input.Release);
					break;
				case "back":
					Engine.Step(() => Input.PressKey(KeyCode.Escape));
					break;
				case "focus":
					Engine.Step(() => Engine.Focus(rest == "on"));
					break;
				case "phone":
					AndroidJavaObject.CallState = rest == "ring" ? 1 : 0;
					break;
				case "net":
					Application.internetReachability = rest == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
					break;
				case "wait":
					int frames = (int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) * 60);
					for (int i = 0; i < frames && !Engine.QuitRequested; i++)
					{
						Engine.Step();
					}
					break;
				case "show":
					Show();
					break;
				case "quit":
					Application.Quit();
					break;
				case "#":
					break;
				default:
					Engine.Output("unknown command: " + line);
					break;
			}
		}

		/// <summary>
		/// Taps the active, enabled button on the object of that name, or the GUI button with that
		/// label that was drawn in the last frame.
		/// </summary>
		static void Tap(string name)
		{
			tk2dUIItem button = Engine.Objects.Where(o => o.name == name).Select(o => o.GetComponent<tk2dUIItem>()).FirstOrDefault(b => b && b.Tappable);
			if (button)
			{
				Engine.Step(null, () => button.Tap());
			}
			else if (GUI.Drawn.Contains(name))
			{
				Engine.Step(() => GUI.Tap(name));
			}
			else
			{
				Engine.Output("no button to tap: " + name);
			}
		}

		/// <summary>
		/// Prints what is on screen: texts, sprites that are not white, animated art and its clip,
		/// meters, buttons (with their screen point), the music and sounds, and the banner.
		/// </summary>
		static void Show()
		{
			Camera camera = Engine.Objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c);
			foreach (GameObject go in Engine.Objects.Where(o => o.activeInHierarchy))
			{
				tk2dTextMesh text = go.GetComponent<tk2dTextMesh>();
				if (text && text.enabled)
				{
					Engine.Output("text " + go.name + ": " + text.text.Replace("\n", " / "));
				}
				tk2dBaseSprite sprite = go.GetComponent<tk2dBaseSprite>();
				if (sprite && sprite.color.ToString() != Color.white.ToString())
				{
					Engine.Output("sprite " + go.name + ": " + sprite.color);
				}
				tk2dSpriteAnimator animator = go.GetComponent<tk2dSpriteAnimator>();
				if (animator)
				{
					Engine.Output("anim " + (go.transform.parent == null ? "" : go.transform.parent.name + "/") + go.name + ": " + (animator.Playing ? animator.CurrentClip.name : "-"));
				}
				if (sprite is tk2dClippedSprite meter)
				{
					Engine.Output("meter " + go.name + ": " + meter.ClipRect.height.ToString("F2", CultureInfo.InvariantCulture));
				}
				tk2dUIItem button = go.GetComponent<tk2dUIItem>();
				if (button && button.Tappable)
				{
					Vector2 at = camera ? camera.WorldToScreenPoint(go.transform.position) : Vector2.zero;
					Engine.Output("button " + go.name + " at " + Math.Round(at.x) + " " + Math.Round(at.y));
				}
			}
			foreach (string label in GUI.Drawn)
			{
				Engine.Output("button " + label);
			}
			AudioSource audio = Engine.Objects.Select(o => o.GetComponent<AudioSource>()).FirstOrDefault(a => a);
			if (audio)
			{
				Engine.Output("music: " + (audio.isPlaying ? audio.clip.name : "off") + "; sounds: " + string.Join(" ", audio.played));
				audio.played.Clear();
			}
			Engine.Output("banner: " + (BannerView.Visible ? "shown" : "hidden"));
		}
	}
}
