namespace Game
{
	/// <summary>
	/// The store tab an item belongs to; its name is the key of the store's purchase and select
	/// signals.
	/// </summary>
	public enum ItemType
	{
		NA,
		COSTUME,
		BACKGROUND,
		POWERUPS,
		UPGRADE
	}
}
