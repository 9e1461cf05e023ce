/*
 * Plays ten carols loaded from content and lets the controlling player pick one from an on-screen
 * list. In trial mode only indices 0, 6 and 9 play, and choosing any other title calls
 * GameHelper.Purchase. Update and Draw act only while Main.MusicState is ChristmasCarols. Update
 * moves the highlighted index and starts songs, and whenever Main.hasSongChanged is set it
 * re-derives playingSongNum from MediaPlayer's active song. Draw renders the album cover and
 * titles into an off-screen target and publishes the result through
 * Main.ChristmasCarolsAlbumTexture, which the constructor first seeds with the plain cover.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using System.Xml.Serialization;

using LGSE.Helpers;
#endregion

namespace myChristmas
{
    /// <summary>
    /// Handles music playing
    /// </summary>
    class ChristmasCarols
    {
        /// <summary>
        /// Index i holds the song loaded from content name "Music/" + (i + 1), and songName[i]
        /// holds its title.
        /// </summary>
        Song[] song = new Song[10];

        string[] songName = new string[10];

        RenderTarget2D renderTarget;

        Texture2D albumBack;

        SpriteFont fontNames;

        /// <summary>
        /// Highlighted list row, starting at 0 and clamped to 0..9 in Update.
        /// </summary>
        int iSongNum;

        /// <summary>
        /// -1 until a played song is matched; Draw colours the matching row green.
        /// </summary>
        public int playingSongNum { get; set; }

        public ChristmasCarols(Game game)
        {

			albumBack = game.Content.Load<Texture2D>("Menu/Music/christmascover");

			fontNames = game.Content.Load<SpriteFont>("Menu/Fonts/PlaylistLarge");
			
			// Recreated in Draw if it is null or its content was lost.
			renderTarget = new RenderTarget2D(game.GraphicsDevice, 800, 597, 1, SurfaceFormat.Color);


			Main.ChristmasCarolsAlbumTexture = albumBack;


			playingSongNum = -1;

            // load all the songs into the song list
			for (int i = 0; i < song.Length; i++)
            {
				// For example, i = 0 loads "Music/1" and i = 9 loads "Music/10".
				song[i] = game.Content.Load<Song>("Music/" + (i + 1));
			}

			for (int i = 0; i < songName.Length; i++)
			{
				// Both branches below assign all ten entries, so these empty strings are only a
				// starting value.
				songName[i] = string.Empty;				
			}

			if (!Guide.IsTrialMode)
			{
				songName[0] = "Away in a manger";
				songName[1] = "Hark the herald angels sing";
				songName[2] = "Joy to the world";
				songName[3] = "Little town of Bethlehem";
				songName[4] = "O come all ye faithful";
				songName[5] = "Oh holy night";
				songName[6] = "Silent night";
				songName[7] = "The first Noel";
				songName[8] = "We wish you a merry Christmas";
				songName[9] = "What child is this";
			}
			else
			{
				songName[0] = "Away in a manger ";
				songName[1] = "Hark the herald angels sing (locked)";
				songName[2] = "Joy to the world (locked)";
				songName[3] = "Little town of Bethlehem (locked)";
				songName[4] = "O come all ye faithful (locked)";
				songName[5] = "Oh holy night (locked)";
				songName[6] = "Silent night";
				songName[7] = "The first Noel (locked)";
				songName[8] = "We wish you a merry Christmas (locked)";
				songName[9] = "What child is this";
			}


        }

        #region update
		
		/// <summary>
		/// Picks a random index other than playingSongNum. In trial mode that pick is replaced by
		/// Next(3) mapped 0→0, 1→6, 2→9, which is the same playable set that Update allows. For
		/// example, Next(3) = 1 plays song[6]. Only the full-mode branch records the pick in
		/// playingSongNum.
		/// </summary>
		public void LoadRandomSong()
		{
			int random = GameHelper.Random.Next(song.Length);

			// Repeats until the pick differs from the current song.
			while (playingSongNum == random)
			{
				random = GameHelper.Random.Next(song.Length);
			}

			if (Guide.IsTrialMode)
			{
				random = GameHelper.Random.Next(3);
				if (random == 1)
				{
					random = 6;
				}
				if (random == 2)
				{
					random = 9;
				}

				while (playingSongNum == random)
				{
					random = GameHelper.Random.Next(3);
					if (random == 1)
					{
						random = 6;
					}
					if (random == 2)
					{
						random = 9;
					}
				}
				MediaPlayer.Play(song[random]);
			}
			else
			{
				MediaPlayer.Play(song[random]);
				playingSongNum = random;
			}
		}

        /// <summary>
        /// timeSinceChange is reset to 0 through the ref whenever a song is started here.
        /// </summary>
        public void Update(GameTime gameTime, ref float timeSinceChange)
        {
            if (Main.MusicState == MusicState.ChristmasCarols)
            {
				// Titles are rewritten every frame, so a change in Guide.IsTrialMode shows in the
				// list without rebuilding this object.
				if (!Guide.IsTrialMode)
				{
					songName[0] = "Away in a manger";
					songName[1] = "Hark the herald angels sing";
					songName[2] = "Joy to the world";
					songName[3] = "Little town of Bethlehem";
					songName[4] = "O come all ye faithful";
					songName[5] = "Oh holy night";
					songName[6] = "Silent night";
					songName[7] = "The first Noel";
					songName[8] = "We wish you a merry Christmas";
					songName[9] = "What child is this";
				}
				else
				{
					songName[0] = "Away in a manger ";
					songName[1] = "Hark the herald angels sing (locked)";
					songName[2] = "Joy to the world (locked)";
					songName[3] = "Little town of Bethlehem (locked)";
					songName[4] = "O come all ye faithful (locked)";
					songName[5] = "Oh holy night (locked)";
					songName[6] = "Silent night";
					songName[7] = "The first Noel (locked)";
					songName[8] = "We wish you a merry Christmas (locked)";
					songName[9] = "What child is this";
				}

				if (Main.InputState.IsNewButtonPress(Buttons.DPadDown, GameHelper.ControllingPlayer) || Main.InputState.CurrentGamePadStates[(int)GameHelper.ControllingPlayer.Value].ThumbSticks.Left.Y < -0.3f)
				{
					// A step counts only if last frame's stick was above -0.3, so holding the
					// stick down moves one row instead of one per frame. A D-pad press with the
					// stick at rest (last Y ≈ 0) still steps.
					if (Main.InputState.LastGamePadStates[(int)GameHelper.ControllingPlayer.Value].ThumbSticks.Left.Y > -0.3f)
					{
						iSongNum++;
					}
				}

				if (Main.InputState.IsNewButtonPress(Buttons.DPadUp, GameHelper.ControllingPlayer) || Main.InputState.CurrentGamePadStates[(int)GameHelper.ControllingPlayer.Value].ThumbSticks.Left.Y > 0.3f)
				{
					// Mirrors the down case: the row moves up only when the stick has just crossed
					// 0.3 or the D-pad is pressed with the stick not held up.
					if (Main.InputState.LastGamePadStates[(int)GameHelper.ControllingPlayer.Value].ThumbSticks.Left.Y < 0.3f)
					{
						iSongNum--;
					}
				}

				// The list clamps rather than wraps: pressing down on row 9 leaves it at 9.
				if (iSongNum >= song.Length)
				{
					iSongNum = song.Length - 1;
				}

				if (iSongNum < 0)
				{
					iSongNum = 0;
				}



				if (Main.InputState.IsNewButtonPress(Buttons.A, GameHelper.ControllingPlayer))
					{
						if (Guide.IsTrialMode)
						{
							// Only these rows play in trial mode; any other row goes to the
							// purchase flow instead.
							if (iSongNum == 0 || iSongNum == 6 || iSongNum == 9)
							{
								timeSinceChange = 0.0f;
								MediaPlayer.Play(song[iSongNum]);
							}

							else
							{
								GameHelper.Purchase();
							}
						}
						else
						{
							// Only the full-mode branch clears Main.playingMyMusic.
							Main.playingMyMusic = false;
							timeSinceChange = 0.0f;
							MediaPlayer.Play(song[iSongNum]);
						}
					}
			}


			// This runs whatever the MusicState. It compares by reference against the loaded
			// songs, and if none match, playingSongNum keeps its old value.
			if (Main.hasSongChanged)
			{
				for (int i = 0; i < song.Length; i++)
				{
					if (MediaPlayer.Queue.ActiveSong == song[i])
					{
						playingSongNum = i;
						break;
					}
				}
			}
        }


        #endregion

        #region draw

        /// <summary>
        /// Draws the album cover with the song names
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (Main.MusicState == MusicState.ChristmasCarols)
            {           
            
                // Each title is centred on this x: x = 425 − width / 2.
                int centerX = 425;

                
                if (renderTarget == null ||
                renderTarget.IsContentLost)
                {
                    renderTarget = new RenderTarget2D(Main.Graphics.GraphicsDevice, 800, 597, 1, SurfaceFormat.Color);
                }

                // The list is drawn off-screen. The target must be unset again before GetTexture
                // is called below.
                Main.Graphics.GraphicsDevice.SetRenderTarget(0, renderTarget);

                Main.Graphics.GraphicsDevice.Clear(Color.White);

                // Draw the scene
                spriteBatch.Begin();
                spriteBatch.Draw(albumBack, new Vector2(0, 0), Color.White);

                for (int i = 0; i < song.Length; i ++)
                {
                    Color c = Color.White;
                    if (iSongNum == i)
                    {
                        c = Color.Yellow;
                    }
                    // Checked after the highlight, so green overrides yellow when the highlighted
                    // row is also the one playing.
                    if (i == playingSongNum)
                    {
                        c = Color.Green;
                    }

                    {
						// Rows start at y = 140 and step by the font's line spacing, so with a
						// spacing of 30, row 2 sits at 200.
						spriteBatch.DrawString(fontNames, songName[i], new Vector2(centerX - fontNames.MeasureString(songName[i]).X / 2, 140 + fontNames.LineSpacing * i), c);
                    }
                }
                
                spriteBatch.End();

                // Release the render target
                Main.Graphics.GraphicsDevice.SetRenderTarget(0, null);
				// The menu then shows this rendered list instead of the plain cover.
				Main.ChristmasCarolsAlbumTexture = renderTarget.GetTexture();
            }
        }
#endregion


    }
}
