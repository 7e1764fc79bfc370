using System;

namespace Game
{
	/// <summary>
	/// How one guava looks and falls. A struct, so each guava keeps its own copy of what it was
	/// given, and so does the pattern it came from.
	/// </summary>
	public struct GuavaData
	{
		public enum GuavaType
		{
			NORMAL,
			ROTTEN,
			GOLDEN,
			BLACK
		}

		public GuavaType guavaType;
		public float fallSpeed;
		public bool isSwerving;
		public bool isFading;
		public bool isFeinting;
		public float feintSpeed;
		public float delay;

		/// <summary>
		/// Takes the type's name: "NORMAL", "ROTTEN", "GOLDEN" or "BLACK".
		/// </summary>
		public void SetType(string type)
		{
			guavaType = (GuavaType)Enum.Parse(typeof(GuavaType), type);
		}
	}
}
