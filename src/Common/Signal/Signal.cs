using System;
using System.Collections.Generic;

namespace Common.Signal
{
	/// <summary>
	/// A named event. Its parameters stay on the signal until ClearParameters, so callers clear
	/// them before adding their own; every listener gets them on Dispatch.
	/// </summary>
	public class Signal
	{
		private class Parameters : ISignalParameters
		{
			public readonly Dictionary<string, object> values = new Dictionary<string, object>();

			public bool HasParameter(string key)
			{
				return values.ContainsKey(key);
			}

			public object GetParameter(string key)
			{
				return values[key];
			}
		}

		private readonly string name;
		private readonly List<Action<ISignalParameters>> listeners = new List<Action<ISignalParameters>>();
		private readonly Parameters parameters = new Parameters();

		public Signal(string name)
		{
			this.name = name;
		}

		public string Name
		{
			get { return name; }
		}

		public void AddListener(Action<ISignalParameters> listener)
		{
			listeners.Add(listener);
		}

		public void RemoveListener(Action<ISignalParameters> listener)
		{
			listeners.Remove(listener);
		}

		public void ClearParameters()
		{
			parameters.values.Clear();
		}

		public void AddParameter(string key, object value)
		{
			parameters.values[key] = value;
		}

		/// <summary>
		/// Goes over a copy of the listeners, so a listener may add or remove listeners.
		/// </summary>
		public void Dispatch()
		{
			foreach (Action<ISignalParameters> listener in listeners.ToArray())
			{
				listener(parameters);
			}
		}
	}
}
