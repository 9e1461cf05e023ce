// LGSE engine: event data naming the player who raised the event.
using System;
using Microsoft.Xna.Framework;

namespace LGSE
{
    public class PlayerIndexEventArgs : EventArgs
    {
        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            PlayerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex { get; private set; }
    }
}
