using System;
using LGSE.ScreenManager;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;

namespace myChristmas.Screens
{
    /// <summary>
    /// Waits until the local profiles are signed in before a network session is made or found.
    /// </summary>
    class ProfileSignInScreen : GameScreen
    {
        readonly NetworkSessionType sessionType;
        bool signInShown;

        public ProfileSignInScreen(NetworkSessionType sessionType)
        {
            this.sessionType = sessionType;
        }

        /// <summary>
        /// Raised once the profiles are signed in; the screen has exited by then.
        /// </summary>
        public event EventHandler ProfileSignedIn;

        /// <summary>
        /// Shows the Guide's sign-in when the profiles are not ready, and exits without raising
        /// ProfileSignedIn if it closes with them still not ready.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (IsExiting || Guide.IsVisible)
                return;

            if (ProfilesReady())
            {
                ExitScreen();
                if (ProfileSignedIn != null)
                    ProfileSignedIn(this, EventArgs.Empty);
            }
            else if (!signInShown)
            {
                signInShown = true;
                Guide.ShowSignIn(1, Main.Live.IsOnlineSessionType(sessionType));
            }
            else
            {
                ExitScreen();
            }
        }

        /// <summary>
        /// The controlling player is signed in, and for a LIVE session every signed-in profile
        /// is signed in to LIVE.
        /// </summary>
        bool ProfilesReady()
        {
            if (Gamer.SignedInGamers.Count == 0)
                return false;
            if (ControllingPlayer.HasValue && Gamer.SignedInGamers[ControllingPlayer.Value] == null)
                return false;

            if (Main.Live.IsOnlineSessionType(sessionType))
            {
                foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                {
                    if (!gamer.IsSignedInToLive)
                        return false;
                }
            }
            return true;
        }
    }
}
