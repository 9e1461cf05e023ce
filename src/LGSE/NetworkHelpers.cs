namespace LGSE
{
    /// <summary>
    /// Network packet helpers.
    /// </summary>
    public static class NetworkHelpers
    {
        /// <summary>
        /// The Int32 that starts a packet. The game reads it back as its networkState, so each
        /// value must match that enum.
        /// </summary>
        public enum PacketType
        {
            /// <summary>networkState.DoorOpen.</summary>
            DoorMessage = 2,
        }
    }
}
