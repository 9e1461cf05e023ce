namespace myChristmas
{
	/// <summary>
	/// Determines which music category is playing
	/// </summary>
    public enum MusicState
	{
		/// <summary>
		/// Credits about sample menu category is playing
		/// </summary>
		CreditsMenu,
		/// <summary>
		/// MusicMenu category is playing
		/// </summary>
        MusicMenu,
		/// <summary>
		/// ChristmasCarols category is playing
		/// </summary>
        ChristmasCarols,
		/// <summary>
		/// Custom Media Player is playing
		/// </summary>
		CustomMusic,
    }
}
