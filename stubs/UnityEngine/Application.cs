// Stand-ins for Unity's Application, PlayerPrefs (kept in a file), Resources (the placeholder art
// and sounds beside the build), assets, AudioSource, Debug and the Android call-state query.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		/// <summary>Set by the host.</summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static bool runInBackground { get; set; }

		/// <summary>The scene is swapped at the end of the frame.</summary>
		public static void LoadLevel(string name)
		{
			Engine.LoadLevel(name);
		}

		public static void Quit()
		{
			Engine.Quit();
		}
	}

	/// <summary>Kept in the file at Path (none: in memory only), written at each change.</summary>
	public static class PlayerPrefs
	{
		public static string Path;
		static Dictionary<string, JsonElement> values;

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (values == null)
				{
					values = Path != null && File.Exists(Path)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(Path))
						: new Dictionary<string, JsonElement>();
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, JsonSerializer.SerializeToElement(value));
		}

		public static void SetString(string key, string value)
		{
			Set(key, JsonSerializer.SerializeToElement(value));
		}

		static void Set(string key, JsonElement value)
		{
			Values[key] = value;
			if (Path != null)
			{
				File.WriteAllText(Path, JsonSerializer.Serialize(values));
			}
		}

		/// <summary>Forgets what was read, so the next read takes the file again.</summary>
		internal static void Reset()
		{
			values = null;
		}
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }

		public TextAsset(string text)
		{
			this.text = text;
		}
	}

	public class Material : Object
	{
	}

	public static class RenderSettings
	{
		public static Material skybox { get; set; }
	}

	public class AudioClip : Object
	{
	}

	/// <summary>Records what it plays.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public readonly List<string> played = new List<string>();

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
			if (clip != null)
			{
				played.Add(clip.name);
			}
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip oneShot)
		{
			played.Add(oneShot.name);
		}
	}

	/// <summary>
	/// Loads from the Resources folder beside the build: a .prefab file is blank art, a GameObject
	/// with a sprite and an animator whose "once:" line names the clips that don't loop; another
	/// file is a blank sound. An unknown path gives null.
	/// </summary>
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static string Root = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path, Type type)
		{
			if (cache.TryGetValue(path, out Object asset))
			{
				return type.IsInstanceOfType(asset) ? asset : null;
			}
			string dir = System.IO.Path.Combine(Root, System.IO.Path.GetDirectoryName(path) ?? "");
			string file = path.Length == 0 || !Directory.Exists(dir) ? null
				: Directory.GetFiles(dir, System.IO.Path.GetFileName(path) + ".*").FirstOrDefault();
			if (file == null)
			{
				return null;
			}
			if (file.EndsWith(".prefab"))
			{
				GameObject go = Engine.ToAsset(new GameObject(System.IO.Path.GetFileName(path)));
				go.AddComponent<tk2dSprite>();
				tk2dSpriteAnimator animator = go.AddComponent<tk2dSpriteAnimator>();
				string once = File.ReadAllLines(file).FirstOrDefault(l => l.StartsWith("once:"));
				if (once != null)
				{
					animator.playOnce.AddRange(once.Substring(5).Split(',').Select(s => s.Trim()));
				}
				asset = go;
			}
			else
			{
				asset = new AudioClip { name = System.IO.Path.GetFileName(path) };
			}
			cache[path] = asset;
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		public static void UnloadUnusedAssets()
		{
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Engine.Output(message == null ? "Null" : message.ToString());
		}

		public static void LogError(object message)
		{
			Engine.Output("[error] " + message);
		}
	}

	/// <summary>Answers the telephony call state that the host sets; other calls give default.</summary>
	public class AndroidJavaObject
	{
		public static int CallState;
		readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
		}

		public T Call<T>(string methodName, params object[] args)
		{
			if (className == "android.telephony.TelephonyManager" && methodName == "getCallState")
			{
				return (T)(object)CallState;
			}
			return default(T);
		}
	}
}
