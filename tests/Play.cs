using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Common.Signal;
using Game;
using UnityEngine;

namespace Tests
{
	/// <summary>
	/// A run of the Player: boots its scene with a fresh engine and prefs, takes its commands and
	/// keeps what it prints; disposing tears the scene down. Runs one at a time.
	/// </summary>
	public sealed class Play : IDisposable
	{
		/// <summary>Nothing listens there, so a request fails at once.</summary>
		const string NoServer = "http://127.0.0.1:9/api/v1/";

		static string server;

		public readonly List<string> Log = new List<string>();

		public Play(string scene = Player.Scene.Main, bool online = false, params (string key, object value)[] prefs)
		{
			TearDown();
			Engine.Output = Log.Add;
			foreach (var (key, value) in prefs)
			{
				if (value is int number)
				{
					PlayerPrefs.SetInt(key, number);
				}
				else
				{
					PlayerPrefs.SetString(key, (string)value);
				}
			}
			Player.Program.Server = online ? Server : NoServer;
			Player.Program.Start(scene);
		}

		/// <summary>The server stand-in, started once on a free loopback port.</summary>
		public static string Server
		{
			get
			{
				if (server == null)
				{
					TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
					probe.Start();
					int port = ((IPEndPoint)probe.LocalEndpoint).Port;
					probe.Stop();
					global::Server.Program.Start(port);
					server = "http://127.0.0.1:" + port + "/api/v1/";
				}
				return server;
			}
		}

		public Play Run(params string[] commands)
		{
			foreach (string command in commands)
			{
				Player.Program.Run(command);
			}
			return this;
		}

		/// <summary>What show prints now.</summary>
		public List<string> Show()
		{
			int from = Log.Count;
			Run("show");
			return Log.Skip(from).ToList();
		}

		public static GameObject Find(string name)
		{
			return Engine.Objects.First(o => o.name == name);
		}

		public static T Get<T>(string name)
		{
			return Find(name).GetComponent<T>();
		}

		public static string Text(string name)
		{
			return Get<tk2dTextMesh>(name).text;
		}

		public static bool Tappable(string name)
		{
			return Engine.Objects.Any(o => o.name == name && o.GetComponent<tk2dUIItem>() && o.GetComponent<tk2dUIItem>().Tappable);
		}

		public static string[] Sounds
		{
			get { return Get<AudioSource>("SoundManager").played.ToArray(); }
		}

		public static float Hunger
		{
			get { return Get<tk2dClippedSprite>("Hunger Fill").ClipRect.height; }
		}

		public static GameController.GameState State
		{
			get { return GameController.Instance.GetCurrentState(); }
		}

		/// <summary>Sends a signal with its parameters, as the game's parts send it.</summary>
		public static void Send(Signal signal, params (string key, object value)[] parameters)
		{
			signal.ClearParameters();
			foreach (var (key, value) in parameters)
			{
				signal.AddParameter(key, value);
			}
			signal.Dispatch();
		}

		/// <summary>How many listeners all the game's signals hold.</summary>
		public static int Listeners
		{
			get { return typeof(GameSignals).GetFields(BindingFlags.Static | BindingFlags.Public).Sum(signalField => ListenersOf((Signal)signalField.GetValue(null)).Count); }
		}

		static System.Collections.IList ListenersOf(Signal signal)
		{
			return (System.Collections.IList)typeof(Signal).GetField("listeners", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(signal);
		}

		/// <summary>Waits up to the limit, a frame at a time, until the condition holds.</summary>
		public bool WaitFor(Func<bool> condition, float seconds)
		{
			for (int i = 0; i < seconds * 60 && !condition(); i++)
			{
				Engine.Step();
			}
			return condition();
		}

		public void Dispose()
		{
			TearDown();
		}

		static void TearDown()
		{
			Engine.Reset();
			foreach (FieldInfo field in typeof(GameSignals).GetFields(BindingFlags.Static | BindingFlags.Public))
			{
				Signal signal = (Signal)field.GetValue(null);
				ListenersOf(signal).Clear();
				signal.ClearParameters();
			}
			PlayerPrefs.Path = null;
			Environment.SetEnvironmentVariable("GUAVA_PLAY_ID", null);
			Environment.SetEnvironmentVariable("GUAVA_FB_ID", null);
			Environment.SetEnvironmentVariable("GUAVA_FB_NAME", null);
		}
	}
}
