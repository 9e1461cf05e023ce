#region Using Statements
using System;
using System.Threading;
using System.Diagnostics;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;

using LGSE.ScreenManager;
#endregion

namespace myChristmas.Screens
{
    /// <summary>
    /// The loading screen coordinates transitions between the menu system and the
    /// game itself. Normally one screen will transition off at the same time as
    /// the next is transitioning on, but for larger transitions that can take a
    /// longer time to load their data, we want the menu system to be entirely
    /// gone before we start loading the game. This is done as follows:
    /// 
    /// - Tell all the existing screens to transition off.
    /// - Activate a loading screen, which will transition on at the same time.
    /// - The loading screen watches the state of the previous screens.
    /// - When it sees they have finished transitioning off, it activates the real
    ///   next screen, which may take a long time to load its data. The loading
    ///   screen will be the only thing displayed while this load is taking place.
    /// </summary>
    class LoadingScreen : GameScreen
    {
        #region Fields

        private bool loadingIsSlow;
        private bool otherScreensAreGone;

        private GameScreen[] screensToLoad;

        private Thread backgroundThread;
        private EventWaitHandle backgroundThreadExit;

        private GraphicsDevice graphicsDevice;

        private NetworkSession networkSession;

        LGSE.IMessageDisplay messageDisplay;

        private GameTime loadStartTime;
        private TimeSpan loadAnimationTimer;

        #endregion

        #region Initialization


        /// <summary>
        /// Only a slow load creates the background thread and captures the device, network session
        /// and message display. A fast load leaves them null, so Update neither starts nor joins a
        /// thread.
        /// </summary>
        LoadingScreen(ScreenManager screenManager, bool loadingIsSlow,
                              GameScreen[] screensToLoad)
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);

            if (loadingIsSlow)
            {
                backgroundThread = new Thread(BackgroundWorkerThread);
                backgroundThreadExit = new ManualResetEvent(false);

                graphicsDevice = screenManager.GraphicsDevice;

                IServiceProvider services = screenManager.Game.Services;

                networkSession = (NetworkSession)services.GetService(
                                              typeof(NetworkSession));

                messageDisplay = (LGSE.IMessageDisplay)services.GetService(typeof(LGSE.IMessageDisplay));
            }
        }


        /// <summary>
        /// Activates the loading screen.
        /// </summary>
        public static void Load(ScreenManager screenManager, bool loadingIsSlow,
                                PlayerIndex? controllingPlayer,
                                params GameScreen[] screensToLoad)
        {
            // Tell all the current screens to transition off.
            foreach (GameScreen screen in screenManager.GetScreens())
            {
                // Every screen is told to exit before the loading screen is added, so the count
                // check in Draw can reach 1 once they have gone.
                screen.ExitScreen();
            }

            // Create and activate the loading screen.
            LoadingScreen loadingScreen = new LoadingScreen(screenManager,
                                                                 loadingIsSlow,
                                                                 screensToLoad);

            screenManager.AddScreen(loadingScreen, controllingPlayer);
        }


        #endregion

        #region Update and Draw


        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // If all the previous screens have finished transitioning
            // off, it is time to actually perform the load.
            if (otherScreensAreGone)
            {
                if (backgroundThread != null)
                {
                    // This is set before Start because GetGameTime on the background thread reads
                    // it.
                    loadStartTime = gameTime;
                    backgroundThread.Start();
                }

                // The loading screen is removed before the new screens are added, so it is no
                // longer in the list while they load.
                ScreenManager.RemoveScreen(this);

                foreach (GameScreen screen in screensToLoad)
                {
                    // Null entries in screensToLoad are skipped.
                    if (screen != null)
                    {
                        ScreenManager.AddScreen(screen, ControllingPlayer);
                    }
                }

                // Once the load has finished, we use ResetElapsedTime to tell
                // the  game timing mechanism that we have just finished a very
                // long frame, and that it should not try to catch up.
                if (backgroundThread != null)
                {
                    // Setting the event makes WaitOne return true and ends the worker loop. Join
                    // blocks until the thread finishes its last frame, so it no longer uses the
                    // device after this point.
                    backgroundThreadExit.Set();
                    backgroundThread.Join();
                }

                ScreenManager.Game.ResetElapsedTime();
            }
        }


        public override void Draw(GameTime gameTime)
        {
            // If we are the only active screen, that means all the previous screens
            // must have finished transitioning off. We check for this in the Draw
            // method, rather than in Update, because it isn't enough just for the
            // screens to be gone: in order for the transition to look good we must
            // have actually drawn a frame without them before we perform the load.
            if ((ScreenState == ScreenState.Active) &&
                (ScreenManager.GetScreens().Length == 1))
            {
                otherScreensAreGone = true;
            }

            // The gameplay screen takes a while to load, so we display a loading
            // message while that is going on, but the menus load very quickly, and
            // it would look silly if we flashed this up for just a fraction of a
            // second while returning from the game to the menus. This parameter
            // tells us how long the loading is going to take, so we know whether
            // to bother drawing the message.
            if (loadingIsSlow)
            {
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                SpriteFont font = ScreenManager.Font;

                string message = Resources.Loading;

                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
                Vector2 textSize = font.MeasureString(message);
                Vector2 textPosition = (viewportSize - textSize) / 2;

                // TransitionAlpha fades the text along with the screen transition.
                Color color = new Color(255, 255, 255, TransitionAlpha);

                // This runs on the game thread and, through DrawLoadAnimation, on the background
                // thread, and both advance the same timer.
                loadAnimationTimer += gameTime.ElapsedGameTime;
                // One dot is added every 0.2 s, and the count wraps after nine. For example, at
                // 1.3 s, (int)6.5 = 6, so six dots are drawn.
                int animationFrame = (int)(loadAnimationTimer.TotalSeconds * 5) % 10;
                string textToDraw = message + new string('.', animationFrame);


                spriteBatch.Begin();
                spriteBatch.DrawString(font, textToDraw, textPosition, color);
                spriteBatch.End();
            }
        }

        #endregion

        #region Background Thread

        /// <summary>
        /// The background thread updates and draws the loading screen animation
        /// until the foreground thread completes its load operation.
        /// </summary>
        void BackgroundWorkerThread()
        {
            long lastTime = Stopwatch.GetTimestamp();
            
            // Waits up to 33 ms per frame, about 30 frames a second. A timeout returns false and
            // the loop continues; the exit signal returns true and stops it.
            while (!backgroundThreadExit.WaitOne(33, false))
            {
                // Calculate how much time has elapsed since the previous tick.
                GameTime gameTime = GetGameTime(ref lastTime);

                // Update and draw the loading animation.
                DrawLoadAnimation(gameTime);

                UpdateNetworkSession();
            }
        }

        /// <summary>
        /// Helper function calculates how much time has elapsed since the previous
        /// iteration of our background animation thread.
        /// </summary>
        GameTime GetGameTime(ref long lastTime)
        {
            long now = Stopwatch.GetTimestamp();
            long delta = now - lastTime;
            lastTime = now;

            // Converts Stopwatch ticks to TimeSpan ticks (10,000,000 per second). Multiplying
            // first keeps precision for small deltas.
            TimeSpan elapsed = TimeSpan.FromTicks(delta *
                                                  TimeSpan.TicksPerSecond /
                                                  Stopwatch.Frequency);

            // Each total is loadStartTime's total plus only this tick's elapsed time.
            return new GameTime(loadStartTime.TotalRealTime + elapsed, elapsed,
                                loadStartTime.TotalGameTime + elapsed, elapsed);
        }

        /// <summary>
        /// Draws a frame of our background thread loading animation.
        /// </summary>
        void DrawLoadAnimation(GameTime gameTime)
        {
            // Make sure we do not try to draw a received request while disposing
            if ((graphicsDevice == null) || (graphicsDevice.IsDisposed))
            {
                return;
            }

            // Tell the screen to draw itself.
            try
            {
                graphicsDevice.Clear(Color.Black);

                Draw(gameTime);

                if (messageDisplay != null)
                {
                    messageDisplay.Update(gameTime);
                    messageDisplay.Draw(gameTime);
                }

                // Present the frame to the default render target.
                graphicsDevice.Present();
            }
            catch
            {
                // Any failure turns off drawing for the rest of the load. The null check above
                // then returns at once instead of throwing every frame.
                graphicsDevice = null;
            }
        }


        /// <summary>
        /// Updates the current network session.
        /// </summary>
        void UpdateNetworkSession()
        {
            // Keeps the session updated during a long load; a session that has ended or failed
            // earlier is left alone.
            if ((networkSession == null) || (networkSession.SessionState == NetworkSessionState.Ended))
            {
                return;
            }

            try
            {
                networkSession.Update();
            }
            catch
            {
                // After any exception the session is dropped, so later ticks return early.
                networkSession = null;
            }
        }


        #endregion
    }
}
