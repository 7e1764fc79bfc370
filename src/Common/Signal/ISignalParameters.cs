namespace Common.Signal
{
	/// <summary>
	/// The values a signal carries to its listeners, by key.
	/// </summary>
	public interface ISignalParameters
	{
		bool HasParameter(string key);

		/// <summary>
		/// Throws for a key that was never added.
		/// </summary>
		object GetParameter(string key);
	}
}
