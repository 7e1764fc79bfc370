using System;

/// <summary>
/// Checks for values set in the scene; a failed check throws.
/// </summary>
public static class Assertion
{
	public static void Assert(bool condition)
	{
		if (!condition)
		{
			throw new Exception("Assertion failed");
		}
	}

	public static void AssertNotEmpty(string value)
	{
		Assert(!string.IsNullOrEmpty(value));
	}

	public static void AssertNotNull(object value)
	{
		Assert(value != null);
	}
}
