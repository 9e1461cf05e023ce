namespace myChristmas
{
	/// <summary>
	/// Determines which state is shared over the network session
	/// </summary>
	public enum networkState
	{
		None,
		AvatarDescription,
		DoorOpen,
	}
}
