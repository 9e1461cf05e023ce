namespace myChristmas
{
	/// <summary>
	/// Determines which state is shared over the network session
	/// </summary>
	public enum networkState
	{
		/// <summary>
		/// None is listed first, so it is the default value of this enum.
		/// </summary>
		None,
		AvatarDescription,
		DoorOpen,
	}
}
