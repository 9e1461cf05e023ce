using System;
using Microsoft.Xna.Framework;

namespace LGSE
{
    /// <summary>
    /// Event data naming the player who raised the event.
    /// </summary>
    public class PlayerIndexEventArgs : EventArgs
    {
        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            PlayerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex { get; private set; }
    }
}
