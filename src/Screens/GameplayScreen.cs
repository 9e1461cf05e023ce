/*
 * Network gameplay screen. On its first input it pushes the PauseLiveScreen menu; on each update
 * it checks whether any gamer in a Playing session is flagged isHouse, has the host end the game
 * when none is, and loads the lobby once the session is back in the Lobby state.
 */
using LGSE;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Media;

namespace myChristmas.Screens {
    class GameplayScreen : LGSE.ScreenManager.GameScreen {
        private bool isFirstTime = true;
        /// <summary>
        /// Constructor.
        /// </summary>
        public GameplayScreen() {
            isFirstTime = true;
        }

        /// <summary>
        /// On first time trigger PauseLiveScreen as menu.
        /// </summary>
        public override void HandleInput(GameTime gameTime, InputState input) {
            // Runs once, so the Live pause menu is added on the first input pass and not again.
            if (isFirstTime) {
                Main.ScreenManager.AddScreen(new PauseLiveScreen(), LGSE.Helpers.GameHelper.ControllingPlayer.Value);                
                isFirstTime = false;
            }
            base.HandleInput(gameTime, input);
        }

        /// <summary>
        /// Listen if there is at least one player in the house.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Stays false when there is no session, the screen is exiting or the session isn't
            // Playing.
            bool oneIsHouse = false;
            if ((Main.Live.NetworkSession != null) && (!IsExiting) && (Main.Live.NetworkSession.SessionState == NetworkSessionState.Playing)) {
                foreach (NetworkGamer thisNetworkGamer in Main.Live.NetworkSession.AllGamers) {
                    // Each gamer's Tag is read as a LivePlayer; the first one with isHouse set
                    // ends the search.
                    LivePlayer player = thisNetworkGamer.Tag as LivePlayer;
                    if (player.isHouse) {
                        oneIsHouse = true;
                        break;
                    }
                }
            }

            // No house player... so end the session.
            if (!oneIsHouse && (Main.Live.NetworkSession != null) && (Main.Live.NetworkSession.SessionState == NetworkSessionState.Playing)) {
                // Only the host can end the game; on other machines this check does nothing.
                if (Main.Live.NetworkSession.IsHost) {             
                    Main.Live.NetworkSession.EndGame();
                    Main.isDoorOpen = false;
                        MediaPlayer.Resume();
                }
            }

            // Once the session is back in the Lobby, this loads the lobby, closes the door and resumes media
            // playback.
            if ((Main.Live.NetworkSession != null) && (!IsExiting) && (Main.Live.NetworkSession.SessionState == NetworkSessionState.Lobby)) {
                System.Diagnostics.Trace.WriteLine("Load lobby");
                LoadingScreen.Load(ScreenManager, true, null,
                    new LobbyScreen());
                Main.isDoorOpen = false;
                MediaPlayer.Resume();
                
            }
        }
    }
}
