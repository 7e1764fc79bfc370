/*
 * Checks that GameSignals.GetSignal finds a signal by its name string rather than its field name,
 * and that a listener gets the dispatched parameters. The assembly attribute turns off parallel
 * runs, since all tests share signals, prefs and the engine.
 */
using System;
using Common.Signal;
using Game;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public class SignalTests
	{
		[Fact]
		public void SignalByNameReachesItsListenerWithParameters()
		{
			object got = null;
			Action<ISignalParameters> listener = p => got = p.GetParameter("toggle");
			GameSignals.TOGGLE_SETTING.AddListener(listener);
			try
			{
				Signal signal = GameSignals.GetSignal("ToggleSetting");
				signal.ClearParameters();
				signal.AddParameter("toggle", "True");
				signal.Dispatch();
			}
			finally
			{
				// Removing the listener in finally keeps it off the shared signal even when
				// dispatch throws.
				GameSignals.TOGGLE_SETTING.RemoveListener(listener);
			}
			Assert.Equal("True", got);
			Assert.ThrowsAny<Exception>(() => GameSignals.GetSignal("TOGGLE_SETTING"));
		}
	}
}
