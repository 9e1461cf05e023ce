    /*
     * Runs the title prompt. Update waits for Start on any controller, makes that controller the
     * controlling player, asks for sign-in if needed and otherwise prompts for a storage device.
     * The device-selected event starts a background thread that runs LoadSettings, which reads
     * Settings.xml into Settings, sets the fire, music and ticking sounds, and clears
     * Main.isShowingStartMenu. Draw pulses the prompt's size while the start menu is showing and
     * no load is running, and canLoadSettings is shared between the loading thread and the other
     * methods.
     */
    #region Using Directives

    using System;
    using System.IO;
    using System.Threading;
    using System.Xml.Serialization;

    using LGSE;
    using LGSE.Helpers;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Media;
    using Microsoft.Xna.Framework.Storage;
    using Microsoft.Xna.Framework.GamerServices;

    #endregion

namespace myChristmas { 

    internal class StartMenu
    {
        #region Fields

        SpriteBatch spriteBatch;
        Texture2D pressStart;
        /// <summary>
        /// Built once in the constructor; each device selection starts a new thread from it.
        /// </summary>
        ThreadStart ThreadStarter;

        float pulseTime = 0f;
        bool canLoadSettings = true;
        bool pulseIn = true;
        #endregion

        #region Initialization
        public StartMenu(Game game)
        {
            pressStart = game.Content.Load<Texture2D>("Menu/Press_Start");
            spriteBatch = new SpriteBatch(game.GraphicsDevice);
            // Loading is triggered only by this event, not by the Start press itself.
            GameHelper.StorageDeviceManager.DeviceSelected += new EventHandler(StorageDeviceManager_DeviceSelected);


            ThreadStarter = () =>
            {
                //Run loading on hardware thread 4
                Thread.CurrentThread.SetProcessorAffinity(4);
                LoadSettings();
            };
        }

        void StorageDeviceManager_DeviceSelected(object sender, EventArgs e)
        {
            // canLoadSettings is cleared while a load runs, so repeated device-selected events do
            // not start overlapping loads.
            if (!canLoadSettings)
                return;

            // The thread is named and started without waiting for it; LoadSettings clears
            // canLoadSettings as its first step.
            new Thread(ThreadStarter) { Name = "Loading_Thread" }.Start();
        }


        /// <summary>
        /// Whatever happens, the start menu is hidden and canLoadSettings is set back to true, and
        /// the fire and ticking sounds are started unless a read succeeds with ticking turned off.
        /// </summary>
        public void LoadSettings()
        {
            //Load in our external files
            canLoadSettings = false;
            System.Diagnostics.Trace.WriteLine("FIRED");
            StorageContainer data = null;
            string FilePath = null;
            try
            {
                // Opening the container needs a selected device; a failure here goes to the outer
                // catch, which starts the sounds with the current Settings values.
                data = GameHelper.StorageDeviceManager.Device.OpenContainer("myChristmas");
                FilePath = Path.Combine(data.Path, "Settings.xml");
                if (File.Exists(FilePath))
                {
                    try
                    {
                        using (FileStream settings = File.Open(FilePath, FileMode.OpenOrCreate, FileAccess.Read))
                        {
                            XmlSerializer xs = new XmlSerializer(typeof(GameSettings));
                            GameSettings LoadedSet = (GameSettings)xs.Deserialize(settings);

                            // Settings is replaced field by field, with the file's ClockSfx stored
                            // as ClockTickTock.
                            Settings.ClockChimes = LoadedSet.ClockChimes;
                            Settings.FireVolume = LoadedSet.FireVolume;
                            Settings.MusicVolume = LoadedSet.MusicVolume;
                            Settings.SantasArrival = LoadedSet.SantasArrival;
                            Settings.Tree = LoadedSet.Tree;
                            Settings.DoNotDisturb = LoadedSet.DoNotDisturb;
                            Settings.ClockTickTock = LoadedSet.ClockSfx;

                            // The fire volume is applied straight from the loaded data before the
                            // sound plays.
                            Main.sfxFireInstance.Volume = LoadedSet.FireVolume;
                            Main.sfxFireInstance.Play();
                            MediaPlayer.Volume = Settings.MusicVolume;

                            if (!Settings.ClockTickTock)
                                Main.sfxTickingInstance.Stop();
                            else
                                Main.sfxTickingInstance.Play();

                            settings.Close();

                        }
                    }
                    catch (Exception e)
                    {
                        // If the file is bad, the loaded values are skipped, both sounds start as
                        // with no saved file, and the code continues below to close the start menu.
                        Main.sfxFireInstance.Volume = Settings.FireVolume;
                        Main.sfxFireInstance.Play();
                        Main.sfxTickingInstance.Play();
                        canLoadSettings = true;
                        System.Diagnostics.Trace.WriteLine("Error loading file: " + FilePath + ". Error: " + e);
                    }
                }
                else
                {
                    // With no saved file, the sounds start with the values Settings already holds.
                    Main.sfxFireInstance.Volume = Settings.FireVolume;
                    Main.sfxFireInstance.Play();
                    Main.sfxTickingInstance.Play();
                }

                Main.isShowingStartMenu = false;
                canLoadSettings = true;
            }
            catch (Exception e)
            {
                Main.sfxFireInstance.Volume = Settings.FireVolume;
                Main.sfxFireInstance.Play();
                Main.sfxTickingInstance.Play();
                Main.isShowingStartMenu = false;
                canLoadSettings = true;
                System.Diagnostics.Trace.WriteLine("Error Loading GameSettings: " + e);
            }
            finally
            {
                // Disposed in every path, including after a load error.
                if (data != null)
                    data.Dispose();
            }
        }

        #endregion

        public void Update(GameTime gameTime)
        {
            PlayerIndex playerIndex;

            // The null player accepts Start from any controller; playerIndex reports which one
            // pressed it.
            if (Main.InputState.IsNewButtonPress(Buttons.Start, null, out playerIndex))
            {
                GameHelper.ControllingPlayer = playerIndex;

                // Without a signed-in profile the controlling player is cleared and sign-in is
                // shown for one profile, so no device prompt follows; if the guide is already
                // open, the player stays set and the prompt goes ahead.
                if (Gamer.SignedInGamers[playerIndex] == null)
                {
                    if (!Guide.IsVisible)
                    {
                        GameHelper.ControllingPlayer = null;
                        Guide.ShowSignIn(1, false);
                        Main.isShowingStartMenu = true;
                    }
                }
                if (GameHelper.ControllingPlayer != null)
                {
                    GameHelper.StorageDeviceManager.PromptForDevice();
                }
            }

            
        }

        public void Draw(GameTime gameTime)
        {
            //Pulsing text
            if (pulseIn)
                pulseTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
            else
                pulseTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;

            // pulseTime bounces between 0 and 2.5 s, reversing direction at each end.
            if (pulseTime > 2.5f)
            {
                pulseIn = false;
                pulseTime = 2.5f;
            }
            if (pulseTime < 0f)
            {
                pulseTime = 0f;
                pulseIn = true;
            }

            // The prompt is hidden while settings load, because canLoadSettings is false then.
            if (canLoadSettings && Main.isShowingStartMenu)
            {
                spriteBatch.Begin();
                // The origin at half the texture's width centres it at x 640; the scale runs from
                // .9 to 1.0, for example .95 at pulseTime 1.25.
                spriteBatch.Draw(pressStart,
                    new Vector2(640f, 590f),
                    new Rectangle(0, 0, pressStart.Width, pressStart.Height),
                    Color.White,
                    0,
                    new Vector2(pressStart.Width / 2, 50f),
                    MathHelper.SmoothStep(.9f, 1.0f, pulseTime / 2.5f),
                    SpriteEffects.None,
                    0);
                spriteBatch.End();
            }
        }
    }
}
