// The engine stand-in's frame loop: it sends the messages Unity sends (Awake, OnEnable, Start,
// FixedUpdate, Update, LateUpdate, OnGUI, OnDisable, OnDestroy, ...), runs coroutines, destroys at
// the end of the frame and swaps scenes through the builders the host registers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 60f;

		/// <summary>Where Debug lines go; the host may replace it.</summary>
		public static Action<string> Output = Console.WriteLine;

		/// <summary>Scene builders by name, for Application.LoadLevel.</summary>
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

		public static bool QuitRequested { get; private set; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<(Task task, Action callback)> pending = new List<(Task, Action)>();
		internal static double now;
		internal static double fixedNow;
		internal static bool inFixedUpdate;
		internal static int frame;
		static bool loading;
		static string sceneToLoad;

		/// <summary>The live objects of the scene and those kept on load, in creation order.</summary>
		public static IEnumerable<GameObject> Objects
		{
			get { return objects.Where(o => o); }
		}

		/// <summary>
		/// Builds objects as a scene does: their fields are set first, then every active one wakes
		/// (Awake and OnEnable), in the order it was made.
		/// </summary>
		public static void Build(Action build)
		{
			int first = objects.Count;
			loading = true;
			try
			{
				build();
			}
			finally
			{
				loading = false;
			}
			foreach (GameObject go in objects.Skip(first).ToArray())
			{
				RefreshOne(go);
			}
		}

		/// <summary>Destroys the scene (but what is kept on load) and builds the named one.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject go in objects.Where(o => o && o.transform.parent == null && !o.keepOnLoad).ToArray())
			{
				DestroyNow(go);
			}
			Build(Scenes[name]);
		}

		internal static void LoadLevel(string name)
		{
			sceneToLoad = name;
		}

		/// <summary>Turns an object that is not in the scene into an asset, like a prefab.</summary>
		public static GameObject ToAsset(GameObject go)
		{
			foreach (Transform t in Subtree(go.transform))
			{
				t.gameObject.isAsset = true;
				objects.Remove(t.gameObject);
				behaviours.RemoveAll(b => b.go == t.gameObject);
			}
			return go;
		}

		/// <summary>
		/// Runs one frame of 1/60 s. The host's input (touches, keys) comes before the scripts'
		/// Update, its taps after it, where the UI manager's own Update would raise them. A script
		/// enabled before Update starts before it; one enabled in Update, a tap or a coroutine starts
		/// before LateUpdate, as in Unity.
		/// </summary>
		public static void Step(Action input = null, Action taps = null)
		{
			frame++;
			now += FrameTime;
			GUI.drawn.Clear();
			RunStarts();
			input?.Invoke();
			while (fixedNow + Time.fixedDeltaTime <= now + 1e-9)
			{
				fixedNow += Time.fixedDeltaTime;
				inFixedUpdate = true;
				CallAll("FixedUpdate");
				Physics.Step();
				inFixedUpdate = false;
			}
			FinishRequests();
			RunStarts();
			CallAll("Update");
			taps?.Invoke();
			ResumeCoroutines(false);
			RunStarts();
			CallAll("LateUpdate");
			CallAll("OnGUI");
			ResumeCoroutines(true);
			Input.EndFrame();
			GUI.pressed = null;
			foreach (Object obj in destroyQueue.ToArray())
			{
				destroyQueue.Remove(obj);
				DestroyNow(obj);
			}
			if (sceneToLoad != null)
			{
				string name = sceneToLoad;
				sceneToLoad = null;
				LoadScene(name);
			}
		}

		/// <summary>Sends OnApplicationQuit to every script, as quitting does.</summary>
		public static void Quit()
		{
			QuitRequested = true;
			SendToActive("OnApplicationQuit");
		}

		/// <summary>Sends OnApplicationFocus to every active script.</summary>
		public static void Focus(bool focus)
		{
			SendToActive("OnApplicationFocus", focus);
		}

		static void SendToActive(string message, params object[] args)
		{
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
			{
				if (behaviour.isOn)
				{
					Send(behaviour, message, args);
				}
			}
		}

		/// <summary>Destroys everything and starts over: for tests.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.Where(o => o && o.transform.parent == null).ToArray())
			{
				DestroyNow(go);
			}
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			pending.Clear();
			Scenes.Clear();
			sceneToLoad = null;
			lastException = null;
			QuitRequested = false;
			now = fixedNow = 0;
			frame = 0;
			Random.InitState(0);
			Input.Clear();
			PlayerPrefs.Reset();
			Resources.cache.Clear();
			RenderSettings.skybox = null;
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			AndroidJavaObject.CallState = 0;
			Social.Active = new SocialPlatforms.Local();
			GooglePlayGames.PlayGamesPlatform.Reset();
			Facebook.Unity.FB.Reset();
			GoogleMobileAds.Api.BannerView.Reset();
		}

		internal static IEnumerable<Transform> Subtree(Transform root)
		{
			yield return root;
			foreach (Transform child in root.children.ToArray())
			{
				foreach (Transform t in Subtree(child))
				{
					yield return t;
				}
			}
		}

		/// <summary>
		/// Brings the scripts of an object and its children in line with whether they are active:
		/// Awake the first time, OnEnable and OnDisable as they turn on and off.
		/// </summary>
		internal static void Refresh(GameObject root)
		{
			if (!loading && !root.isAsset)
			{
				foreach (Transform t in Subtree(root.transform))
				{
					RefreshOne(t.gameObject);
				}
			}
		}

		static void RefreshOne(GameObject go)
		{
			foreach (Component component in go.components.ToArray())
			{
				if (component is not MonoBehaviour behaviour || !behaviour || go.isAsset)
				{
					continue;
				}
				if (go.activeInHierarchy && !behaviour.awoken)
				{
					behaviour.awoken = true;
					Send(behaviour, "Awake");
				}
				bool on = go.activeInHierarchy && behaviour.enabled && behaviour;
				if (on && !behaviour.isOn)
				{
					behaviour.isOn = true;
					Send(behaviour, "OnEnable");
				}
				else if (!on && behaviour.isOn)
				{
					behaviour.isOn = false;
					Send(behaviour, "OnDisable");
				}
				if (!go.activeInHierarchy)
				{
					coroutines.ForEach(c => c.done |= c.owner == (object)behaviour);
				}
			}
		}

		static void DestroyNow(Object obj)
		{
			if (!obj)
			{
				return;
			}
			GameObject go = obj as GameObject;
			List<Transform> tree = go != null ? Subtree(go.transform).ToList() : new List<Transform>();
			List<MonoBehaviour> scripts = go != null
				? tree.SelectMany(t => t.gameObject.components.OfType<MonoBehaviour>()).ToList()
				: new List<MonoBehaviour> { obj as MonoBehaviour };
			foreach (MonoBehaviour behaviour in scripts.Where(b => b != null && b.isOn))
			{
				behaviour.isOn = false;
				Send(behaviour, "OnDisable");
			}
			foreach (MonoBehaviour behaviour in scripts.Where(b => b != null && b.awoken))
			{
				Send(behaviour, "OnDestroy");
			}
			coroutines.ForEach(c => c.done |= scripts.Contains(c.owner));
			if (go != null)
			{
				go.transform.SetParentKeepLocal(null);
				foreach (Transform t in tree)
				{
					t.gameObject.destroyed = true;
					t.gameObject.components.ForEach(c => c.destroyed = true);
					objects.Remove(t.gameObject);
				}
			}
			else
			{
				Component component = (Component)obj;
				component.destroyed = true;
				component.go.components.Remove(component);
			}
			behaviours.RemoveAll(b => b.destroyed);
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
			{
				if (behaviour.isOn && !behaviour.started)
				{
					behaviour.started = true;
					Send(behaviour, "Start");
				}
			}
		}

		static void CallAll(string message)
		{
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
			{
				if (behaviour.isOn && behaviour.started)
				{
					Send(behaviour, message);
				}
			}
		}

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>
		/// Calls a message method as Unity finds it (any access, declared on the class or a base
		/// class); an exception is logged and the loop goes on. False when there is no such method.
		/// </summary>
		internal static bool Send(MonoBehaviour target, string message, params object[] args)
		{
			Type type = target.GetType();
			if (!methods.TryGetValue((type, message), out MethodInfo method))
			{
				for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= args.Length);
				}
				methods[(type, message)] = method;
			}
			if (method == null)
			{
				return false;
			}
			try
			{
				method.Invoke(target, args.Take(method.GetParameters().Length).ToArray());
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException, type.Name + "." + message);
			}
			return true;
		}

		static string lastException;

		/// <summary>Logs an exception; the same one again is collapsed, as Unity's console can.</summary>
		internal static void LogException(Exception e, string where)
		{
			string line = "[exception] " + e.GetType().Name + ": " + e.Message + " (in " + where + ")";
			if (line != lastException)
			{
				lastException = line;
				Output(line);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { owner = owner, root = routine };
			coroutine.stack.Push(routine);
			if (!owner)
			{
				coroutine.done = true;
				return coroutine;
			}
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				coroutine.done = true;
				return coroutine;
			}
			coroutines.Add(coroutine);
			Advance(coroutine);
			return coroutine;
		}

		static void Advance(Coroutine coroutine)
		{
			while (!coroutine.done)
			{
				IEnumerator top = coroutine.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					LogException(e, coroutine.owner.GetType().Name + " coroutine");
					coroutine.done = true;
					break;
				}
				if (!more)
				{
					coroutine.stack.Pop();
					coroutine.done = coroutine.stack.Count == 0;
					continue;
				}
				if (top.Current is IEnumerator nested)
				{
					coroutine.stack.Push(nested);
					continue;
				}
				coroutine.waitingFor = top.Current;
				coroutine.yieldFrame = frame;
				if (top.Current is WaitForSeconds wait)
				{
					coroutine.resumeAt = now + wait.seconds;
				}
				break;
			}
			if (coroutine.done)
			{
				coroutines.Remove(coroutine);
			}
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				object wait = coroutine.waitingFor;
				bool ready = endOfFrame
					? wait is WaitForEndOfFrame
					: wait is WaitForSeconds ? now >= coroutine.resumeAt - 1e-9
					: wait is Coroutine other ? other.done
					: !(wait is WaitForEndOfFrame) && coroutine.yieldFrame < frame;
				if (coroutine.done)
				{
					coroutines.Remove(coroutine);
				}
				else if (ready)
				{
					Advance(coroutine);
				}
			}
		}

		/// <summary>
		/// Lets a request started off the frame loop finish on it: the next frame waits for the
		/// task, then calls back on this thread, as the HTTP plugin's update does.
		/// </summary>
		public static void Post(Task task, Action callback)
		{
			pending.Add((task, callback));
		}

		static void FinishRequests()
		{
			foreach (var (task, callback) in pending.ToArray())
			{
				pending.Remove((task, callback));
				try
				{
					task.Wait();
				}
				catch (Exception)
				{
				}
				try
				{
					callback();
				}
				catch (Exception e)
				{
					LogException(e, "request callback");
				}
			}
		}
	}
}
