/*
 * Draws the full-screen loading image with a pulsing caption and, between loads, renders the
 * signed-in players' avatars into two greyscale photos handed to Main.bigBenAvatar and
 * Main.eiffelTowerAvatar. Update keeps one AvatarSingers per signed-in gamer with an avatar and
 * updates them with the main camera's matrices. Draw first calls CreatePhoto, then draws the
 * loading image; the hasCreatedPhoto flag links the two, so a photo is only rendered on a Draw
 * call that follows one made with isGameLoading false. Each photo takes two passes: the picture
 * plus avatars into one render target, then that target through the greyscale effect into a
 * second.
 */
namespace myChristmas
{
    using System;
    using LGSE;
    using LGSE.Helpers;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.GamerServices;

    /// <summary>
    /// Loading class, draws the loading image onto the screen (fullscreen)
    /// </summary>
    class Loading
    {
        #region Fields

        private Texture2D loadingTexture;
        private Texture2D loadingText;

        private Effect blackAndWhite;

        private Texture2D picture;
        private Texture2D picture2;
        /// <summary>
        /// Render targets come in pairs: the first holds the coloured picture with avatars, the
        /// second the greyscale copy whose texture is published to Main.
        /// </summary>
        private RenderTarget2D rtbigBen;
        private RenderTarget2D rtbigBen2;
        private RenderTarget2D rtEiffel;
        private RenderTarget2D rtEiffel2;

        /// <summary>
        /// Seconds into the caption pulse, moving between 0 and 2.5; pulseIn tells which way.
        /// </summary>
        private float pulseTime = 0;
        private bool pulseIn = true;

        /// <summary>
        /// Starts true so no photo is rendered until Draw has run once with isGameLoading false.
        /// </summary>
        private bool hasCreatedPhoto = true;
        /// <summary>
        /// One slot per signed-in gamer index; a slot is filled once and kept, and null slots are
        /// skipped everywhere.
        /// </summary>
        private AvatarSingers[] gamers = new AvatarSingers[4];

        #endregion

        #region Constructor

        /// <summary>
        /// Main constructor
        /// </summary>
        /// <param name="game">Game to use the content manager from</param>
        public Loading(Game game)
        {
            loadingTexture = game.Content.Load<Texture2D>(@"Menu/Loading");
            loadingText = game.Content.Load<Texture2D>(@"Menu/LoadingText");

            blackAndWhite = game.Content.Load<Effect>(@"Effects/BlackWhite");

            // Four 512x512 colour targets with one mip level; CreatePhoto makes them again if they
            // are null or have lost their contents.
            rtbigBen = new RenderTarget2D(game.GraphicsDevice, 512, 512, 1, SurfaceFormat.Color);
            rtbigBen2 = new RenderTarget2D(game.GraphicsDevice, 512, 512, 1, SurfaceFormat.Color);
            rtEiffel = new RenderTarget2D(game.GraphicsDevice, 512, 512, 1, SurfaceFormat.Color);
            rtEiffel2 = new RenderTarget2D(game.GraphicsDevice, 512, 512, 1, SurfaceFormat.Color);

            picture = game.Content.Load<Texture2D>(@"Picture1");
            picture2 = game.Content.Load<Texture2D>(@"Picture2");
        }

        #endregion

        #region Update / Draw
        public void Update(GameTime gameTime, Game game)
        {
            int count = 0;
            // count is the gamer's position in SignedInGamers, raised for gamers without an avatar
            // too, so slot numbers and x offsets follow sign-in order.
            foreach (SignedInGamer signedInGamer in Gamer.SignedInGamers)
            {
                if (signedInGamer.Avatar != null)
                {
                    if (gamers[count] == null)
                    {
                        gamers[count] = new AvatarSingers(game);
                        gamers[count].isEnabled = true;
                        gamers[count].Description = new AvatarDescription(signedInGamer.Avatar.Description);
                        // x = -0.5 + 0.7 × count, so slots 0 to 3 stand at -0.5, 0.2, 0.9 and 1.6.
                        gamers[count].Position = new Vector3(-0.5f + (count * 0.7f), 0.0f, 2.0f);
                        gamers[count].Rotation = 190f;
                    }
                }
                count++;
            }

            foreach (AvatarSingers avatarSingers in gamers)
            {
                if (avatarSingers != null)
                {
                   avatarSingers.Update(gameTime, Main.Camera.ViewMatrix, Main.Camera.ProjectionMatrix);

                }
            }
        }
        /// <summary>
        /// Draw on the screen
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="spriteBatch">SpriteBatch to draw onto</param>
        /// <param name="isGameLoading">Flag used to see if we are game loading or 3D content loading</param>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, bool isGameLoading, Game game)
        {
            // Runs before this call's own drawing, so a photo flagged by the previous call is made
            // before the loading image is drawn.
            CreatePhoto(gameTime, spriteBatch, game);

            // Pulse the loading text
            if (pulseIn)
            {
                // pulseTime is clamped at 2.5 and 0, where the direction flips, so it rises and
                // falls over 2.5 seconds each way.
                pulseTime+=(float)gameTime.ElapsedGameTime.TotalSeconds;
            }
            else
            {
                pulseTime-=(float)gameTime.ElapsedGameTime.TotalSeconds;
            }
            if (pulseTime > 2.5f)
            {
                pulseIn = false;
                pulseTime = 2.50f;
            }
            if (pulseTime < 0f)
            {
                pulseTime = 0f;
                pulseIn = true;
            }

            spriteBatch.Begin();
            spriteBatch.Draw(loadingTexture, new Vector2(0, 0), Color.White);

               if (isGameLoading)
                {
                    // Scale eases from 0.9 at pulseTime 0 to 1.0 at 2.5; at 1.25 the SmoothStep of
                    // 0.5 gives 0.95. The origin's x is half the texture width, so the caption is
                    // centred on x 640.
                    spriteBatch.Draw(loadingText, new Vector2(640, 605), new Rectangle(0, 0, loadingText.Width, loadingText.Height), Color.White, 0, new Vector2(loadingText.Width / 2, 50), MathHelper.SmoothStep(0.9f, 1.0f, pulseTime / 2.5f), SpriteEffects.None, 0);
                    spriteBatch.End();
                }
                else
                {
                    spriteBatch.End();
                    // With this reset the next Draw renders the photos; while calls keep coming
                    // with isGameLoading false, they are rebuilt on every call from the second on.
                    hasCreatedPhoto = false;
                }

            

            GameHelper.Enable3DDrawing(Main.Graphics.GraphicsDevice);
        }
        #endregion

        #region Photo
        void CreatePhoto(GameTime gameTime, SpriteBatch spriteBatch, Game game)
        {
            // The flag is set at entry and again at the end, so the photos are not redrawn until
            // Draw clears it.
            if (hasCreatedPhoto)
            {
                return;
            }
            hasCreatedPhoto = true;
            try
            {

                // Render target contents can be lost with the device; a lost or missing target is
                // replaced by a fresh 512x512 one before drawing into it.
                if (rtbigBen == null || rtbigBen.IsContentLost)
                {
                    rtbigBen = new RenderTarget2D(game.GraphicsDevice, 512, 512, 1, SurfaceFormat.Color);
                }
                if (rtbigBen2 == null || rtbigBen2.IsContentLost)
                {
                    rtbigBen2 = new RenderTarget2D(game.GraphicsDevice, 512, 512, 1, SurfaceFormat.Color);
                }

                if (rtEiffel == null || rtEiffel.IsContentLost)
                {
                    rtEiffel = new RenderTarget2D(game.GraphicsDevice, 512, 512, 1, SurfaceFormat.Color);
                }
                if (rtEiffel2 == null || rtEiffel2.IsContentLost)
                {
                    rtEiffel2 = new RenderTarget2D(game.GraphicsDevice, 512, 512, 1, SurfaceFormat.Color);
                }

                //BigBen 1
                Main.Graphics.GraphicsDevice.SetRenderTarget(0, rtbigBen);
                // Cleared to white and filled with the background picture at the origin before the
                // avatars are drawn over it.
                Main.Graphics.GraphicsDevice.Clear(Color.White);

                spriteBatch.Begin();

                spriteBatch.Draw(picture, new Vector2(0, 0), Color.White);

                spriteBatch.End();

                GameHelper.Enable3DDrawing(game.GraphicsDevice);
                int count = 0;
                foreach (SignedInGamer signedInGamer in Gamer.SignedInGamers)
                {
                    if (signedInGamer.Avatar != null)
                    {
                        if (gamers[count] != null)
                        {

                            // Same positions and 190 rotation as in Update, set again here because
                            // the Eiffel pass below moves the avatars.
                            gamers[count].Position = new Vector3(-0.5f + (count * 0.7f), 0.0f, 2.0f);
                            gamers[count].Rotation = 190f;

                        }
                    }
                    count++;
                }

                foreach (AvatarSingers avatarSingers in gamers)
                {
                    if (avatarSingers != null)
                    {
                        // Each singer is updated with the camera matrices after being placed and
                        // before being drawn into the target.
                        avatarSingers.Update(gameTime, Main.Camera.ViewMatrix, Main.Camera.ProjectionMatrix);

                    }
                }
                foreach (AvatarSingers avatarSingers in gamers)
                {
                    if (avatarSingers != null)
                    {
                        avatarSingers.Draw(gameTime);
                    }
                }

                // Switching back to the back buffer resolves rtbigBen before its texture is read
                // in the greyscale pass.
                Main.Graphics.GraphicsDevice.SetRenderTarget(0, null);

                // BigBen 2
                Main.Graphics.GraphicsDevice.SetRenderTarget(0, rtbigBen2);
                Main.Graphics.GraphicsDevice.Clear(Color.White);

                // Blending off, immediate sorting and the effect begun inside the batch, so the
                // sprite is drawn while the greyscale shader replaces the sprite pixel shader.
                spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.None);
                blackAndWhite.Begin();
                blackAndWhite.CurrentTechnique.Passes[0].Begin();

                // The coloured photo is read from rtbigBen and written through the greyscale pass
                // into rtbigBen2.
                spriteBatch.Draw(rtbigBen.GetTexture(), new Vector2(0, 0), Color.White);

                blackAndWhite.CurrentTechnique.Passes[0].End();
                blackAndWhite.End();
                spriteBatch.End();

                Main.Graphics.GraphicsDevice.SetRenderTarget(0, null);
                // Main.bigBenAvatar gets the greyscale texture; the target is unset first so its
                // contents are resolved.
                Main.bigBenAvatar = rtbigBen2.GetTexture();

                //-----------
                // Eiffel 1
                //-----------

                // Move avatars
                count = 0;
                foreach (SignedInGamer signedInGamer in Gamer.SignedInGamers)
                {
                    if (signedInGamer.Avatar != null)
                    {
                        if (gamers[count] != null)
                        {
                            // The second layout runs the other way: x = 1.5 - 0.7 × count, with an
                            // extra 0.3 for slots 2 and 3, giving 1.5, 0.8, -0.2 and -0.9, all
                            // turned to 170.
                            if (count > 1)
                            {
                                gamers[count].Position = new Vector3(1.5f - ((count * 0.7f) + 0.3f), 0.0f, 2.0f);
                            }
                            else
                            {
                                gamers[count].Position = new Vector3(1.5f - (count * 0.7f), 0.0f, 2.0f);
                            }
                            gamers[count].Rotation = 170f;                            
                        }
                    }
                    count++;
                }

                foreach (AvatarSingers avatarSingers in gamers)
                {
                    if (avatarSingers != null)
                    {
                        avatarSingers.Update(gameTime, Main.Camera.ViewMatrix, Main.Camera.ProjectionMatrix);

                    }
                }


                // Draw
                Main.Graphics.GraphicsDevice.SetRenderTarget(0, rtEiffel);
                Main.Graphics.GraphicsDevice.Clear(Color.White);

                spriteBatch.Begin();

                spriteBatch.Draw(picture2, new Vector2(0, 0), Color.White);

                spriteBatch.End();

                GameHelper.Enable3DDrawing(game.GraphicsDevice);
                
                foreach (AvatarSingers avatarSingers in gamers)
                {
                    if (avatarSingers != null)
                    {
                        avatarSingers.Draw(gameTime);
                    }
                }

                // Grey scale
                Main.Graphics.GraphicsDevice.SetRenderTarget(0, rtEiffel2);
                // Setting rtEiffel2 replaces rtEiffel as the render target before rtEiffel's
                // texture is read.
                Main.Graphics.GraphicsDevice.Clear(Color.White);

                spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.None);
                blackAndWhite.Begin();
                blackAndWhite.CurrentTechnique.Passes[0].Begin();

                spriteBatch.Draw(rtEiffel.GetTexture(), new Vector2(0, 0), Color.White);

                blackAndWhite.CurrentTechnique.Passes[0].End();
                blackAndWhite.End();
                spriteBatch.End();

                Main.Graphics.GraphicsDevice.SetRenderTarget(0, null);
                Main.eiffelTowerAvatar = rtEiffel2.GetTexture();

            }
            catch (Exception e)
            {
                // An exception may leave a batch begun; End is tried, and any error from it, such
                // as when no batch is open, is dropped.
                try
                {
                    spriteBatch.End();
                }
                catch
                {
                    
                }
                // The error is only written to the trace listeners; nothing is rethrown.
                System.Diagnostics.Trace.WriteLine("Error with Photo " + e);
            }
            hasCreatedPhoto = true;
        }

        #endregion
    }
}
