using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using LGSE.ScreenManager;
using LGSE.Screens;
using LGSE.Helpers;
using LGSE;

namespace myChristmas.Screens
{
	/// <summary>
	/// Lobby for a LIVE session: lists every gamer with ready and voice icons, lets local gamers
	/// toggle ready or leave, and lets the host start once a house player is present.
	/// </summary>
	class LobbyScreen : GameScreen
	{
		Texture2D isReadyTexture;
		Texture2D hasVoiceTexture;
		Texture2D isTalkingTexture;
		Texture2D voiceMutedTexture;

		Texture2D controllerYButton;

		/// <summary>
		/// Constructor.
		/// </summary>
		public LobbyScreen()
		{
			TransitionOnTime = TimeSpan.FromSeconds(0.5);
			TransitionOffTime = TimeSpan.FromSeconds(0.5);

            // Switch to the detailed presence mode, so that other gamers
            // will be told that we are about to start a game.
            foreach (SignedInGamer gamer in SignedInGamer.SignedInGamers)
            {
                // Set for every signed-in profile, not just the controlling one, so all local
                // gamers show as starting a game.
                gamer.Presence.PresenceMode = GamerPresenceMode.StartingGame;
            }
		}

		/// <summary>
		/// Loads graphics content for this screen.
		/// </summary>
		public override void LoadContent()
		{
			ContentManager content = ScreenManager.Game.Content;
			isReadyTexture = content.Load<Texture2D>(@"LIVE\chat_ready");
			hasVoiceTexture = content.Load<Texture2D>(@"LIVE\chat_able");
			isTalkingTexture = content.Load<Texture2D>(@"LIVE\chat_talking");
			voiceMutedTexture = content.Load<Texture2D>(@"LIVE\chat_mute");

            // Drawn only for player match sessions, as the hint for the invite button.
            controllerYButton = content.Load<Texture2D>(@"Menu\xboxControllerButtonY");
		}

		/// <summary>
		/// Moves to the game scene, once everyone in the session is ready to play.
		/// </summary>
		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

			// The branches are exclusive, so an exiting screen never starts or loads a game even
			// if the session reaches Playing.
			if (IsExiting)
			{
				// If the user is trying to exit the screen, do nothing
			}
            else if (Main.Live.NetworkSession == null)
            {
                // If no network session exists, do nothing.
            }
            else if (Main.Live.NetworkSession.SessionState == NetworkSessionState.Playing)
            {
                // Only a non-house machine loads the gameplay screen here; a house machine runs
                // this branch every frame without loading anything.
                if (!Main.House)
                {
                    // Runs each frame while Playing; the screen stops updating only once the
                    // loading screen takes over.
                    LoadingScreen.Load(ScreenManager, true, null, new GameplayScreen());
                }
            }
            else if (Main.Live.NetworkSession.IsHost && Main.Live.NetworkSession.IsEveryoneReady)
            {
                // The host checks whether everyone is ready to play.
                foreach (NetworkGamer gamer in Main.Live.NetworkSession.AllGamers)
                {
                    // Every gamer's Tag is expected to hold a LivePlayer; a gamer without one
                    // would throw a NullReferenceException on the next line.
                    LivePlayer player = gamer.Tag as LivePlayer;
                    if (player.isHouse == true)
                    {
                        // Auto-start needs both everyone ready and at least one house player; the
                        // break keeps StartGame to one call even with several house players.
                        Main.Live.NetworkSession.StartGame();
                        break;
                    }
                }
            }
		}

		/// <summary>
		/// Handles user input.
		/// </summary>
		public override void HandleInput(GameTime gameTime, InputState input)
		{
            // If no network session exists, do nothing.
            if (Main.Live.NetworkSession == null)
                return;


			// Reassigned by the out arguments below, so the Y check uses whatever index the select
			// or cancel check returned.
			PlayerIndex index;

			// Tell each of our local gamers to read themselves from the keyboard or gamepad.
            foreach (LocalNetworkGamer gamer in Main.Live.NetworkSession.LocalGamers)
			{
				// Look up what player is sitting at this position in the lobby.
				index = gamer.SignedInGamer.PlayerIndex;

                // Check for menu up/down and select/cancel inputs.
                if (input.IsMenuSelect(index, out index))
                {
                    // Select and cancel are exclusive within a frame, so one press never both
                    // readies and unreadies a gamer.
                    HandleMenuSelect(gamer);
                }
                else if (input.IsMenuCancel(index, out index))
                {
                    HandleMenuCancel(gamer);
                }

				// Show the invite UI if the Y button is pressed and we are
				// in a LIVE player match session.
				if ((Main.Live.NetworkSession.SessionType == NetworkSessionType.PlayerMatch) &&
					 input.IsNewButtonPress(Buttons.Y, index) &&
					 !Guide.IsVisible)
				{
					// A constant local such as PlayerIndex.One would always point 
					// to the same person, but parameter variables follow whoever 
					// is currently in that array slot. The first time the user
					// hits Y, index will have the value Player One, but then if
					// the server migrates to a different player, that player
					// will now be in slot 0, so any future pressed of Y must 
					// show the invite UI for whoever is now in that same slot.
					Guide.ShowGameInvite(index, null);
				}
			}
		}

		/// <summary>
		/// This event handler is called when a local gamer has 
		/// indicated that they are ready to start the game.
		/// </summary>
		void HandleMenuSelect(LocalNetworkGamer gamer)
		{
			// The first select marks a gamer ready; a further select does nothing unless that
			// gamer is the host.
			if (!gamer.IsReady)
            {
                // If we are not ready, toggle between Not Ready/Ready
                gamer.IsReady = !gamer.IsReady;
            }
            else if (gamer.IsHost)
            {
                // If we are ready and the host, check if somebody is playing the house...
                bool found = false;
                // The first house player found is enough: the host gets one confirmation box.
                foreach (NetworkGamer g in Main.Live.NetworkSession.AllGamers)
                {
                    LivePlayer player = g.Tag as LivePlayer;
                    if (player.isHouse == true)
                    {
                        // Ask if the other players if we can force to start...
                        MessageBoxScreen confirmStartMessageBox = new MessageBoxScreen(Resources.ConfirmForceStartGame);
                        // The game starts only if the box is accepted; declining leaves the
                        // session in the lobby.
                        confirmStartMessageBox.Accepted += ConfirmStartGameMessageBoxAccepted;
                        ScreenManager.AddScreen(confirmStartMessageBox, gamer.SignedInGamer.PlayerIndex);
                        found = true;
                        break;
                    }
                }

                // Without a house player the host only sees a message and the game is never forced
                // to start.
                if (!found)
                {
                    // The host is ready, has permission to start, but no one is playing the house...
                    MessageBoxScreen confirmStartMessageBox = new MessageBoxScreen(Resources.MissingHouse);
                    ScreenManager.AddScreen(confirmStartMessageBox, gamer.SignedInGamer.PlayerIndex);
                }
            }
		}

		/// <summary>
		/// Event handler for when the force-start message box is accepted.
		/// </summary>
		void ConfirmStartGameMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
		{
			// Guards against a second StartGame when the session has already left the lobby, such
			// as after an auto-start.
			if (Main.Live.NetworkSession.SessionState == NetworkSessionState.Lobby)
            {
			    Main.Live.NetworkSession.StartGame();
            }
		}

        void HandleMenuCancel(LocalNetworkGamer gamer)
		{
			// Cancel first unreadies; only a gamer already not ready can go on to leave, and only
			// if at the controlling player index.
			if (gamer.IsReady) 
            {
                // If we are marked as ready, pressing cancel toggles back to not ready.
                gamer.IsReady = false;
            }
            else if (gamer.SignedInGamer.PlayerIndex == GameHelper.ControllingPlayer.Value)
            {
                // Leaving is offered only to the controlling player so another local gamer cannot
                // end the session for everyone.
                Main.Live.ConfirmLeaveSession();
            }
		}

        /// <summary>
        /// Draws the lobby screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (Main.Live.NetworkSession == null)
                return;

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            Vector2 position = new Vector2(100, 150);

            // How far should the lobby text be offset horizontally?
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            // TransitionPosition runs toward 1 when hidden; squared, it eases the list in from the
            // left by up to 256 pixels and out to the right by up to 512.
            if (ScreenState == ScreenState.TransitionOn)
                position.X -= transitionOffset * 256;
            else
                position.X += transitionOffset * 512;

            spriteBatch.Begin();

            // Draw the list of players already in the lobby.
            int count = 0;

            // Eight names fill a column starting at y 150; the ninth starts a column 433 pixels to
            // the right.
            foreach (NetworkGamer gamer in Main.Live.NetworkSession.AllGamers)
            {
                DrawGamer(gamer, position);

                // Should we move to a new column? (After eight names.)
                if (++count == 8)
                {
                    // Only the eighth name wraps, since count keeps rising; names after sixteen
                    // keep going down the second column.
                    position.X += 433;
                    position.Y = 150;
                }
                else
                {
                    position.Y += ScreenManager.Font.LineSpacing;
                }
            }

            // Draw the screen title.
            string title = Resources.Lobby;

            position = new Vector2(640, 80);

            Vector2 titleOrigin = font.MeasureString(title) / 2;
            // Alpha follows the transition so the title fades with the screen.
            Color titleColor = new Color(192, 192, 192, TransitionAlpha);
            float titleScale = 1.25f;

            // The title slides up by up to 100 pixels as the screen transitions.
            position.Y -= transitionOffset * 100;

            spriteBatch.DrawString(font, title, position, titleColor, 0,
                                   titleOrigin, titleScale, SpriteEffects.None, 0);

            // Draw a Y button if the session is a LIVE player match
            if (Main.Live.NetworkSession.SessionType == NetworkSessionType.PlayerMatch)
            {
                spriteBatch.Draw(controllerYButton, new Vector2(100,650),
                             new Rectangle(0, 0, controllerYButton.Width, controllerYButton.Height),
                             Color.White, 0, new Vector2(0, 0),
                             0.4f, SpriteEffects.None, 1);

                // Send Invite.
                spriteBatch.DrawString(ScreenManager.Font, Resources.SendInvite, new Vector2(150, 646), Color.White, 0, new Vector2(0, 0),
                                       0.7f, SpriteEffects.None, 1);
            }

            string txt = "The (House) gamer cannot hear you until he opens the door";
            // Backing box centred on x 640: 50 pixels of margin each side of the tip text and 70
            // pixels of height above the text height, drawn at alpha 100 over the scene.
            spriteBatch.Draw(Main.ScreenManager.BlankTexture, new Rectangle((int)(640 - Main.ScreenManager.HelpFont.MeasureString(txt).X / 2) - 50, 520, (int)(Main.ScreenManager.HelpFont.MeasureString(txt).X) + 50 + 50, 70 + (int)Main.ScreenManager.HelpFont.MeasureString(txt).Y), new Color(0, 0, 0, 100));

            spriteBatch.DrawString(Main.ScreenManager.HelpFont , "Tip", new Vector2(640 - Main.ScreenManager.HelpFont.MeasureString("Tip").X / 2, 530), Color.White);
            spriteBatch.DrawString(Main.ScreenManager.HelpFont, txt, new Vector2(640 - Main.ScreenManager.HelpFont.MeasureString(txt).X / 2, 570), Color.White);

            spriteBatch.End();
        }

        
        /// <summary>
        /// Row layout: ready icon at the left, voice icon 34 pixels right of it, gamertag 68 pixels
        /// in; icons sit 12 pixels lower than the text.
        /// </summary>
        void DrawGamer(NetworkGamer gamer, Vector2 position)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // Draw the player's ready status.
            Vector2 offset = new Vector2(34, 0);
            Vector2 drawOffset = new Vector2(0, 12);

            Vector2 isReadyPosition = position + drawOffset;

            if (gamer.IsReady)
            {
                spriteBatch.Draw(isReadyTexture, isReadyPosition,
                                 FadeAlphaDuringTransition(Color.Lime));
            }

            Vector2 iconPosition = isReadyPosition + offset;

            // Draw the player's voice status.
            if (gamer.IsMutedByLocalUser)
            {
                spriteBatch.Draw(voiceMutedTexture, iconPosition,
                                 FadeAlphaDuringTransition(Color.Red));
            }
            else if (gamer.IsTalking)
            {
                spriteBatch.Draw(isTalkingTexture, iconPosition,
                                 FadeAlphaDuringTransition(Color.Yellow));
            }
            else if (gamer.HasVoice)
            {
                spriteBatch.Draw(hasVoiceTexture, iconPosition,
                                 FadeAlphaDuringTransition(Color.White));
            }

            // Expected to be a LivePlayer; a gamer with another Tag would throw when the house
            // flag is read.
            LivePlayer player = gamer.Tag as LivePlayer;

            // Draw the player's gamertag.
            string gamerString = gamer.Gamertag;

            if (gamer.IsHost)
                gamerString += Resources.HostSuffix;

            if (player.isHouse == true)
            {
                gamerString += " (house)";
            }

            // Local gamers show in yellow so players at this console can find themselves in the
            // list.
            Color color = gamer.IsLocal ? Color.Yellow : Color.White;

            spriteBatch.DrawString(font, gamerString, position + offset * 2,
                                   FadeAlphaDuringTransition(color));
        }

        
        /// <summary>
        /// Helper modulates the alpha of the specified color in proportion to
        /// how far this lobby screen is currently away from fully active.
        /// </summary>
        Color FadeAlphaDuringTransition(Color color)
        {
            // Keeps the tint's colour and replaces only its alpha with the screen's transition
            // alpha.
            return new Color(color.R, color.G, color.B, TransitionAlpha);
        }
	}

}
