using System;
using Microsoft.Xna.Framework;

namespace LGSE.ScreenManager
{
    /// <summary>
    /// One entry of a MenuScreen.
    /// </summary>
    public class MenuEntry
    {
        public MenuEntry(string text)
        {
            Text = text;
        }

        public string Text { get; set; }

        /// <summary>
        /// Shown below the menu while the entry is selected.
        /// </summary>
        public string Help { get; set; }

        public event EventHandler<PlayerIndexEventArgs> Selected;

        internal void OnSelectEntry(PlayerIndex playerIndex)
        {
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }
    }
}
