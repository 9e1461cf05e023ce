/*
 * Runs the whole game loop for a single-screen room scene. The constructor wires up graphics,
 * bloom, the screen manager, the network session wrapper and media-player events. LoadContent
 * starts a background thread that loads assets, builds the scene objects and then clears
 * isGameLoading. Until that happens, Update and Draw run only the loading screen. After it, Update
 * drives input, music fading, carols, the main scene, the timed Santa sequence and periodic
 * session searches, and Draw renders the room, picture frames, decorations, dust, bloom and sprite
 * overlays. Much of the mode state sits in public static fields that any other code can read and
 * write.
 */
using System;
using System.IO;
using System.Threading;
using LGSE.Component;
using LGSE.Helpers;
using LGSE.ScreenManager;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Diagnostics;
using Microsoft.Xna.Framework.Net;
using myChristmas.Screens;
namespace myChristmas
{
    public class Main : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Static, so code outside this instance can reach the device manager.
        /// </summary>
        public static GraphicsDeviceManager Graphics;

        SpriteBatch spriteBatch;

        //global vars
        static public bool isShowingStartMenu = false;
        /// <summary>
        /// Starts on the fireplace, and InitializeSanta sets it back to the fireplace.
        /// </summary>
        static public Feature SelectedFeature = Feature.Fireplace;

        static public bool isMenuActive = false;

        /// <summary>
        /// A one-shot request. Update clears it on the frame it is seen and then asks for
        /// confirmation before exiting.
        /// </summary>
        static public bool readyToExit = false;

        /// <summary>
        /// Written by the loading thread and read by Update, Draw and Input on the game thread. It
        /// gates every access to objects that the loader creates.
        /// </summary>
        bool isGameLoading = true;

        ThreadStart ThreadStarter;
        Loading loadingScreen;
        StartMenu startMenu;
        Singing singing;

        //world setup
        public static LGSE.ScreenManager.ScreenManager ScreenManager;
        public static SceneCamera Camera;
        public static LGSE.InputState InputState;
        public static Music Music;
        public static MenuControlRoom menuControlRoom;
        public static LIVE Live;

        /// <summary>
        /// Draw shows the two credit avatars only while this is MusicMenu. InitializeSanta resets
        /// it to that value.
        /// </summary>
        public static myChristmas.MusicState MusicState = MusicState.MusicMenu;
        public static Vector3 RoomAmbientColor;
        public static Texture2D AlbumTexture;
        public static Texture2D ChristmasCarolsAlbumTexture;
        /// <summary>
        /// Seconds since the last automatic session search. It resets after passing 240, and a
        /// shoulder-plus-Y combo adds 20 to it.
        /// </summary>
        float timeToSearchForSingers = 0;

        ChristmasCarols carols;
        /// <summary>
        /// Set by the media-player event and cleared at the end of each complete Update, after
        /// singing.Update has run. Updates that return early leave it set until the next complete
        /// one.
        /// </summary>
        public static bool hasSongChanged = false;

        public static MainScene mainScene;
        public static AlbumCover albumCover;
        SpriteFont debugFont;

        BloomComponent bloomComponent;
        public static bool House = true;
        public static bool isSinging = false;
        public static bool isDoorOpen = false;
        public static bool ShowGamerTags = false;

        Song song;

        SoundEffect sfxSanta;
        SoundEffect sfxTickTock;

        /// <summary>
        /// Created looped at volume 0.2 by the loader; nothing in this class starts it playing.
        /// </summary>
        public static SoundEffectInstance sfxTickingInstance;
        /// <summary>
        /// Its volume is recomputed on every complete Update as FireVolume times GlobalLight, so
        /// the fire sound dims along with the lights.
        /// </summary>
        public static SoundEffectInstance sfxFireInstance;

        CreditsAvatar talsatra;
        CreditsAvatar pridaVo;

        Texture2D santa;

        Texture2D buttonY;
        Texture2D buttonA;
        Texture2D purchaseScreen;
        Model pictureFrames;
        Model[] balls;

        public static Texture2D bigBenAvatar;
        public static Texture2D eiffelTowerAvatar;

        /// <summary>
        /// Clamped to 10 in Update. The song-change handler loads a random carol only when this
        /// exceeds 1 second, which debounces bursts of track changes.
        /// </summary>
        float timeSinceSongChanged = 0;

        /// <summary>
        /// While true, MusicVolume runs musicTime down toward 0; while false, it runs it back up
        /// toward 3 seconds.
        /// </summary>
        public static bool turnMusicDown = false;
        /// <summary>
        /// The fade position, kept between 0 and 3 seconds, where 3 means full volume.
        /// </summary>
        float musicTime = 3.0f;
        float santaTime = 0;
        /// <summary>
        /// When true, the song-change handler leaves the current song alone instead of loading a
        /// random carol.
        /// </summary>
        public static bool playingMyMusic = false;

        /// <summary>
        /// Holds the volume captured when a fade-down begins; it is the ceiling of the SmoothStep
        /// ramp.
        /// </summary>
        float savedMusicVolume;
        /// <summary>
        /// Holds the previous turnMusicDown value, so the volume is saved only on the frame the
        /// flag turns on.
        /// </summary>
        bool lastMusicSetting;

        /// <summary>
        /// True while the Santa sequence runs. It suppresses Input, the arrival check and the
        /// session search.
        /// </summary>
        bool startScene = false;
        /// <summary>
        /// Each pulseN is a light ramp inside the Santa sequence. Its enabled flag marks the ramp
        /// as finished, and its float holds the seconds elapsed in that ramp.
        /// </summary>
        bool pulse1enabled = false;
        bool pulse2enabled = false;
        bool pulse3enabled = false;
        /// <summary>
        /// Pulse 2 first rises to its target, then this flag flips and the pulse falls back to
        /// zero.
        /// </summary>
        bool pulse2fadeIn = true;
        float pulse1 = 0.0f;
        float pulse2 = 0.0f;
        float pulse3 = 0.0f;

        Dust dust;

        /// <summary>
        /// These fields drive the Santa sprite sweep: it moves right for 20 seconds, then back
        /// left, and drawing stops when the timer returns to 0.
        /// </summary>
        bool santaMoveRight = true;
        bool isSantaDrawing = false;
        float santaMoveTime = 0;

        public Main()
        {
            Graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            // Asks for no multisampling, vsync-locked presentation and a fixed time step, so each
            // Update normally sees the same ElapsedGameTime.
            Graphics.PreferMultiSampling = false;
            Graphics.SynchronizeWithVerticalRetrace = true;
            IsFixedTimeStep = true;

            Graphics.PreferredBackBufferWidth = 1280;
            Graphics.PreferredBackBufferHeight = 720;

            // Guide, Gamer.SignedInGamers and the network session calls all depend on this
            // gamer-services component being registered.
            Components.Add(new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(this));

            InputState = new LGSE.InputState();

            bloomComponent = new BloomComponent(this);
            // Initialize replaces these values with a preset, so they apply only until then.
            bloomComponent.Settings = new BloomSettings("Standard",
                0.97f, 2, 0.40f, 1.2f, 1, 1.1f);
            
            // Hidden so the component collection does not draw it automatically. Draw calls
            // bloomComponent.Draw itself, after the decorations and dust and before the sprite
            // overlays.
            bloomComponent.Visible = false;
            Components.Add(bloomComponent);

            //create and add screen manager
            ScreenManager = new LGSE.ScreenManager.ScreenManager(this);
            Components.Add(ScreenManager);

            // A session wrapper for player-match games; Update checks its NetworkSession to choose
            // between online and solo behaviour.
            Live = new LIVE(this, NetworkSessionType.PlayerMatch);
            NetworkSession.InviteAccepted += NetworkSession_InviteAccepted;
            // Subscribed before any song plays, so the first MediaPlayer.Play in the loader
            // already raises this event.
            MediaPlayer.ActiveSongChanged += new EventHandler(MediaPlayer_ActiveSongChanged);
        }

        void NetworkSession_InviteAccepted(object sender, InviteAcceptedEventArgs e)
        {
            Live.InviteAccepted(this, e);
        }

        void MediaPlayer_ActiveSongChanged(object sender, EventArgs e)
        {
            // carols is null until the loader creates it, so early song changes only set the flag.
            // For example, a change 0.4 s after the last reset is ignored, while one 2 s after it
            // loads a random carol and restarts the timer.
            if (!playingMyMusic && carols != null)
            {
                if (timeSinceSongChanged > 1.0f)
                {
                    carols.LoadRandomSong();
                    timeSinceSongChanged = 0;
                }
            }
            // Set whether or not a carol was picked, so consumers see every change.
            hasSongChanged = true;
        }

        #region age filter antialaising code
        /// <summary>
        /// forces four-sample antialiasing on the presentation parameters
        /// </summary>
        private void graphics_PreparingDeviceSettings(

             object sender, PreparingDeviceSettingsEventArgs e)
        {
            // Requests four-sample multisampling at quality level 0 on the device's presentation
            // parameters.
            PresentationParameters pp =
                e.GraphicsDeviceInformation.PresentationParameters;

            pp.MultiSampleQuality = 0;

            pp.MultiSampleType = MultiSampleType.FourSamples;
        }
        #endregion

        protected override void Initialize()
        {

            // Overrides the constructor's custom bloom settings with entry 1 of the preset table.
            bloomComponent.Settings = BloomSettings.PresetSettings[1];
            bloomComponent.Initialize();

            base.Initialize();
        }



        #region Loading
        /// <summary>
        /// Creates the sprite batch, camera and loading screen synchronously, because the first
        /// Update and Draw use them before the loader finishes. Everything else is left to the
        /// background thread.
        /// </summary>
        protected override void LoadContent()
        {
            Trace.WriteLine("StartLoadContent: " + DateTime.Now);

            spriteBatch = new SpriteBatch(GraphicsDevice);
            Camera = new SceneCamera();
            loadingScreen = new Loading(this);

            // Components are added here, on the game thread: the component collection is not safe
            // to change from the loading thread while Update and Draw walk it.
            GameHelper.StorageDeviceManager = new LGSE.StorageDeviceManager(this);
            Components.Add(GameHelper.StorageDeviceManager);
            dust = new Dust(this, Content);
            dust.Initialize();
            Components.Add(dust);

            // The thread is named for debugging and pinned to a fixed hardware thread before
            // loading starts.
            ThreadStarter = delegate
            {
                Thread.CurrentThread.SetProcessorAffinity(4);
                LoadThreaded();
            }; new Thread(ThreadStarter) { Name = "Loading_Thread" }.Start();
        }

        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Runs on the background loading thread. It creates every scene object, loads and
        /// pre-caches assets, chooses the opening screen state, and clears isGameLoading as its
        /// last step.
        /// </summary>
        void LoadThreaded()
        {
            // Full brightness is the baseline for lighting and fire volume until the Santa
            // sequence changes it.
            MyGlobals.GlobalLight = 1.0f;

            startMenu = new StartMenu(this);
            // The full version picks one of ten tracks: Next(10) returns 0 to 9, so a roll of 0
            // loads "Music/1" and a roll of 9 loads "Music/10". Trial mode always plays track 7.
            if (!Guide.IsTrialMode)
                song = Content.Load<Song>("Music/" + (GameHelper.Random.Next(10) + 1));
            else
                song = Content.Load<Song>("Music/7");

            Music = new Music();

            // The volume is applied before Play so the first track starts at the saved level.
            MediaPlayer.Volume = Settings.MusicVolume;

            MediaPlayer.Play(song);

            // A new camera replaces the one made in LoadContent, which Update has been moving
            // while loading.
            Camera = new SceneCamera();
            mainScene = new MainScene(this);
            debugFont = Content.Load<SpriteFont>("Fonts/FPSCounter");
            menuControlRoom = new MenuControlRoom(this);
            albumCover = new AlbumCover(this);
            buttonA = Content.Load<Texture2D>("Menu/xboxControllerButtonA");
            buttonY = Content.Load<Texture2D>("Menu/xboxControllerButtonY");
            purchaseScreen = Content.Load<Texture2D>("FullVersion");
            sfxSanta = Content.Load<SoundEffect>("Menu/Santa_Arrives");
            sfxTickTock = Content.Load<SoundEffect>("Ticking_Clock");
            sfxTickingInstance = sfxTickTock.CreateInstance();
            sfxTickingInstance.IsLooped = true;
            sfxTickingInstance.Volume = 0.2f;

            SoundEffect sfxFire = Content.Load<SoundEffect>("Menu/Avatar_Fire");
            sfxFireInstance = sfxFire.CreateInstance();
            sfxFireInstance.IsLooped = true;
            // Starts silent; Update sets the real volume every frame from FireVolume and
            // GlobalLight.
            sfxFireInstance.Volume = 0.0f;

            santa = Content.Load<Texture2D>("Room/santa");
            pictureFrames = Content.Load<Model>("SidePictures");

            carols = new ChristmasCarols(this);
            singing = new Singing(this);

            // These results are discarded, but ContentManager caches each asset by name, so later
            // loads elsewhere return the cached object without another disk read.
            Content.Load<Model>(@"Room/Tree/Decorations/decoration_box");
            Content.Load<Model>(@"Room/Tree/Decorations/Box_Decorations");
            Content.Load<Model>(@"Room/Tree/Decorations/BallPlacement");


            Content.Load<Texture2D>(@"LIVE\chat_ready");
            Content.Load<Texture2D>(@"LIVE\chat_able");
            Content.Load<Texture2D>(@"LIVE\chat_talking");
            Content.Load<Texture2D>(@"LIVE\chat_mute");
            Content.Load<Texture2D>(@"Menu\xboxControllerButtonY");
            Content.Load<SoundEffect>("Decoration_Place1");
            Content.Load<SoundEffect>("Decoration_Place2");
            
            Content.Load<Model>("Menu/About/MyFishtank");
            Content.Load<Texture2D>("Menu/About/AboutPageRockets");
            Content.Load<Texture2D>("Menu/About/AboutPageFishtank");
            Content.Load<Texture2D>("Menu/About/AboutPageFacebook");
            Content.Load<Texture2D>("Menu/About/Credits_Overlay");

            // Both credit avatars are built from byte-per-line description files and given fixed
            // positions and yaw angles in the room.
            talsatra = new CreditsAvatar(LoadAvatar("Content/Menu/About/TalsatraWales.txt").Description, Microsoft.Xna.Framework.GamerServices.AvatarAnimationPreset.Wave);
            talsatra.Position = new Vector3(-2.449f, 1.130f, 1.65f);
            talsatra.Rotation = new Vector3(0.0f, -1.6f, 0.0f);
            talsatra.isVisible = true;

            pridaVo = new CreditsAvatar(LoadAvatar("Content/Menu/About/PridaVo007.txt").Description, Microsoft.Xna.Framework.GamerServices.AvatarAnimationPreset.Stand1);
            pridaVo.Position = new Vector3(-2.380f, 1.185f, 1.150f);
            pridaVo.Rotation = new Vector3(0.0f, -2.129f, 0.0f);
            pridaVo.isVisible = true;

            // Twelve ball models, Balls_1 to Balls_12, stored at indexes 0 to 11. Draw indexes
            // this array with each decoration's Model value.
            balls = new Model[12];
            for (int i = 0; i < balls.Length; i++)
            {
                balls[i] = Content.Load<Model>(@"Room/Tree/Decorations/Balls_" + (i+1));
            }
            // When a session already exists and a controlling player is known, the game skips the
            // start menu. It aims the camera at the door and stacks the door, live-selection and
            // lobby screens in that order. In every other case it shows the start menu with the
            // camera on the fireplace.
            if (Live.NetworkSession != null)
            {
                if (GameHelper.ControllingPlayer != null && GameHelper.ControllingPlayer.HasValue)
                {
                    isShowingStartMenu = false;
                    mainScene.ResetMenus();
                    mainScene.highlightedFeature = Feature.None;
                    mainScene.SetTargetForCameraMovement(Feature.Door);
                    mainScene.SetSelectedFeature();
                    
                    ScreenManager.AddScreen(new DoorScreen(), GameHelper.ControllingPlayer.Value);
                    ScreenManager.AddScreen(new LiveSelectionScreen(), GameHelper.ControllingPlayer.Value);
                    ScreenManager.AddScreen(new myChristmas.Screens.LobbyScreen(), GameHelper.ControllingPlayer.Value);
                    
                    if (GameHelper.ControllingPlayer.HasValue)
                        GameHelper.StorageDeviceManager.PromptForDevice();
                }
                else
                {
                    isShowingStartMenu = true;
                    mainScene.SetSelectedFeature();
                    mainScene.SetTargetForCameraMovement(Feature.Fireplace);
                }
            }
            else
            {
                isShowingStartMenu = true;
                mainScene.SetSelectedFeature();
                mainScene.SetTargetForCameraMovement(Feature.Fireplace);
            }
            // Cleared only after every asset and avatar is in place, and after the start menu
            // flag is set. Update and Draw dereference mainScene, carols, albumCover, dust and the
            // avatars as soon as this flag turns false, and Input reads the controlling player
            // once the start menu is not showing.
            isGameLoading = false;
        }
        #endregion
        #region input

        /// <summary>
        /// InputState is updated on every call, even while loading, so its previous and current
        /// states stay one frame apart. The player-specific reads come after the early returns
        /// because ControllingPlayer is only dereferenced once loading is over and the start menu
        /// is gone.
        /// </summary>
        void Input()
        {
            InputState.Update();
            if (isGameLoading)
                return;

            if(isShowingStartMenu)
                return;


            // Right and left shoulder step forward and back through the music tracks.
            if (InputState.IsNewButtonPress(Buttons.RightShoulder, GameHelper.ControllingPlayer.Value))
            {
                Music.PlayNextSong();
            }

            if (InputState.IsNewButtonPress(Buttons.LeftShoulder, GameHelper.ControllingPlayer.Value))
            {
                Music.PlayPreviousSong();
            }

            // In trial mode, Y starts the purchase flow.
            if (Guide.IsTrialMode)
            {
                if (InputState.IsNewButtonPress(Buttons.Y, GameHelper.ControllingPlayer.Value))
                    GameHelper.Purchase();
            }
            InputState.IsNewButtonPress(Buttons.Back, GameHelper.ControllingPlayer.Value);
        }
        #endregion
        #region update
        /// <summary>
        /// The callback for the exit message box. The result is null when the box is dismissed, and
        /// 0 is the index of "Yes" in the button array passed in Update.
        /// </summary>
        void ExitGame(IAsyncResult result)
        {
            int? choice = Guide.EndShowMessageBox(result);
            if (choice != null && choice == 0)
                this.Exit();
        }

        /// <summary>
        /// Saves the current volume on the frame turnMusicDown turns on, then moves musicTime by
        /// the frame time, clamped to 0 to 3. The volume is written only while musicTime is
        /// strictly between the ends. For example, with 0.8 saved and musicTime at 1.5, the volume
        /// becomes SmoothStep(0, 0.8, 0.5), which is 0.4. A full fade takes 3 seconds either way.
        /// </summary>
        void MusicVolume(GameTime gameTime)
        {
            if (lastMusicSetting != turnMusicDown)
            {
                if(turnMusicDown)
                    savedMusicVolume = Settings.MusicVolume;

                lastMusicSetting = turnMusicDown;
            }
            if (turnMusicDown)
            {
                musicTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
            else
            {
                musicTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
            if (musicTime < 0.0f)
            {
                musicTime = 0.0f;
            }
            if (musicTime > 3.0f)
                musicTime = 3.0f;

            if (musicTime > 0.0f && musicTime < 3.0f)
            {
                // Settings.MusicVolume is overwritten here too, not only the player volume.
                Settings.MusicVolume = MathHelper.SmoothStep(0.0f, savedMusicVolume, (musicTime / 3.0f));
                MediaPlayer.Volume = Settings.MusicVolume;
            }
        }

        /// <summary>
        /// Works through guards in order: signed-out recovery, the loading screen, the trial lock,
        /// the Guide overlay, music and input, loading, and the start menu. Each guard that returns
        /// early still calls base.Update so components keep running. Only a frame that passes every
        /// guard updates the scene, the Santa sequence, exit handling, session search and singing.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            if (Live.NetworkSession != null)
            {
                // SignedInGamers yields null for a pad with nobody signed in. In that case the
                // session is torn down: singing screens close, menu flags reset, the camera moves
                // to the door, and the session is killed.
                if (Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value] == null)
                {
                    GameScreen[] screens = ScreenManager.GetScreens();

                    for (int i = 0; i < screens.Length; i++)
                    {
                        if (screens[i] is SingingScreen)
                        {
                            screens[i].ExitScreen();
                        }
                    }
                    isShowingStartMenu = false;
                    
                    isMenuActive = false;

                    isSinging = false;
                    
                    mainScene.ResetMenus();
                    mainScene.highlightedFeature = Feature.Door;
                    mainScene.SetTargetForCameraMovement(Feature.Door);
                    mainScene.SetSelectedFeature();

                    Live.KillSession();
                }
            }
            loadingScreen.Update(gameTime, this);
            // Re-enabled on every frame because the trial lock below turns it off for the frames
            // it applies to.
            ScreenManager.Enabled = true;

            if (Guide.IsTrialMode)
            {
                // After 7 minutes of trial play, only input and components run. The screen manager
                // stays off, and Draw shows the purchase screen.
                if (gameTime.TotalGameTime.TotalMinutes > 7.00)
                {
                    if (!startScene)
                        Input();

                    ScreenManager.Enabled = false;
                    base.Update(gameTime);
                    return;
                }
            }
            // While the Guide overlay is open, scene updates and music fading pause; the session
            // and components keep running.
            if (Guide.IsVisible)
            {
                Live.Update(this, gameTime);
                base.Update(gameTime);
                if (!startScene)
                    Input();
                return;
            }
            MusicVolume(gameTime);
            timeSinceSongChanged += (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (timeSinceSongChanged > 10)
            {
                timeSinceSongChanged = 10;
            }
            if (!startScene)
                Input();

            // The camera is moved before the loading check, so it animates on the loading screen
            // as well.
            Camera.UpdateCamera(gameTime, GraphicsDevice);
            if (isGameLoading)
            {
                Live.Update(this, gameTime);
                base.Update(gameTime);
                return;
            }

            // With no controlling player yet, only the start menu is updated.
            if (!GameHelper.ControllingPlayer.HasValue)
            {
                startMenu.Update(gameTime);
                base.Update(gameTime);
                return;
            }

            // Passed by reference, so carols can read or reset the song-change timer.
            carols.Update(gameTime, ref timeSinceSongChanged);

            mainScene.Update(gameTime, menuControlRoom);
            if (!isShowingStartMenu)
                albumCover.Update(gameTime);
            dust.SetCamera(Camera.ViewMatrix, Camera.ProjectionMatrix);

            menuControlRoom.Update(gameTime);

            #region Screen Saver

            // Turned off on every complete frame, because the room is meant to be watched without
            // input.
            if (Guide.IsScreenSaverEnabled)
                Guide.IsScreenSaverEnabled = false;
            #endregion

            SantaScene(gameTime);

            sfxFireInstance.Volume = Settings.FireVolume * MyGlobals.GlobalLight;

            talsatra.Update();
            pridaVo.Update();

            if (readyToExit)
            {
                readyToExit = false;
                if (!Guide.IsVisible)
                {
                    Guide.BeginShowMessageBox("Message", "Are you sure you want to exit?", new string[] { "Yes", "No" }, 0, MessageBoxIcon.Warning, ExitGame, null);
                }
            }

            #region Searching for singers when close
            // Searches only in the solo house view, with Do Not Disturb off, outside trial mode,
            // with no session running, and for a signed-in player who is not a guest.
            if (House && !Settings.DoNotDisturb && !Guide.IsTrialMode && Live.NetworkSession == null)
            {
                if (!startScene)
                {
                    if (Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value] != null && !Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].IsGuest)
                    {
                        timeToSearchForSingers += (float)gameTime.ElapsedGameTime.TotalSeconds;
                        // A search runs at most once per 240 seconds of complete frames.
                        if (timeToSearchForSingers > 240)
                        {
                            timeToSearchForSingers = 0;
                            Live.FindSessions(GameHelper.ControllingPlayer.Value, true);
                        }
                        // Holding both shoulders and newly pressing Y adds 20 seconds to the
                        // timer. Starting from 0, twelve such presses reach 240 and cause a search
                        // on the next frame.
                        if (InputState.CurrentGamePadStates[(int)GameHelper.ControllingPlayer.Value].Buttons.RightShoulder == ButtonState.Pressed)
                        {
                            if (InputState.CurrentGamePadStates[(int)GameHelper.ControllingPlayer.Value].Buttons.LeftShoulder == ButtonState.Pressed)
                            {
                                if (InputState.IsNewButtonPress(Buttons.Y, GameHelper.ControllingPlayer.Value))
                                {
                                    timeToSearchForSingers += 20;
                                }
                            }
                        }
                    }
                }
            }
            #endregion
            singing.Update(gameTime, mainScene, this);
            hasSongChanged = false;

            Live.Update(this, gameTime);
            base.Update(gameTime);
        }

        public static string DebugString = "none";

        /// <summary>
        /// While idle, it starts the sequence during the minute whose month, day, hour and minute
        /// match SantasArrival, unless the clock is chiming. Once running, santaTime drives a fixed
        /// timeline. At 9 s, dust begins to fall and the light dips from 1 to 0.5 and back over
        /// 0.25 s each way. At 24 s, the light fades out over 2 s and the sprite starts. At 66 s,
        /// the light returns over 9 s, and the sequence ends at about 75 s. The match minute has
        /// passed by then, so the sequence does not restart.
        /// </summary>
        void SantaScene(GameTime gameTime)
        {
            if (!startScene)
            {
                if (!Guide.IsTrialMode)
                {
                    if (DateTime.Now.Month == Settings.SantasArrival.Month)
                    {
                        if (DateTime.Now.Day == Settings.SantasArrival.Day)
                        {
                            if (DateTime.Now.Hour == Settings.SantasArrival.Hour)
                            {              
                                if (DateTime.Now.Minute == Settings.SantasArrival.Minute)
                                {
                                    if (!MyGlobals.isClockChiming)
                                    {
                                        InitializeSanta();
                                    }
                                }
                            }
                        }            
                    }
                }
            }
            else
            {
                santaTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                // Reasserted every frame while running, so MusicVolume keeps the music fading
                // down; it is released once startScene turns false.
                turnMusicDown = true;
                //1
                //fade lights out and show santa
                if (santaTime >= 24.0f)
                {
                    if (!pulse1enabled)
                    {
                        #region fade lights
                        float target = 2;

                        pulse1 += (float)gameTime.ElapsedGameTime.TotalSeconds;

                        if (pulse1 >= target)
                        {
                            pulse1 = target;
                            // Marks that Santa has appeared, and starts the sprite sweep in Draw,
                            // once the lights are fully out.
                            MyGlobals.hasSantaBeen = true;
                            pulse1enabled = true;
                            isSantaDrawing = true;
                        }

                        MyGlobals.GlobalLight = MathHelper.Lerp(1.0f, 0.0f, (pulse1 / target));
                        #endregion
                    }
                }
                //2
                //falling dust particles
                if (santaTime >= 9.0f)
                {
                    
                    if (santaTime <= 77)
                    {
                        // Two particles are spawned per frame with zero velocity, at height 3,
                        // with x in the range -2 to 2 and z in the range -1 to 0.
                        dust.AddParticle(new Vector3((float)(-2 + (GameHelper.Random.NextDouble() * 4)), 3, (float)(-1 + GameHelper.Random.NextDouble())), new Vector3());
                        dust.AddParticle(new Vector3((float)(-2 + (GameHelper.Random.NextDouble() * 4)), 3, (float)(-1 + GameHelper.Random.NextDouble())), new Vector3());
                    }
                }
                //3
                if (santaTime >= 66.0f)
                {
                    if (!pulse3enabled)
                    {
                        #region fade lights
                        float target = 9;

                        pulse3 += (float)gameTime.ElapsedGameTime.TotalSeconds;

                        if (pulse3 >= target)
                        {
                            pulse3enabled = true;
                            pulse3 = target;
                            // Ends the sequence when the 9-second return fade completes; the check
                            // below then releases the music fade.
                            startScene = false;
                        }
                        isSantaDrawing = false;

                        MyGlobals.GlobalLight = MathHelper.Lerp(0.0f, 1.0f, (pulse3 / target));
                        #endregion
                    }
                }
                if (!startScene)
                {
                    turnMusicDown = false;
                }

                // Pulse 2 runs after the other ramps in the same frame, so while it is active its
                // GlobalLight value is the one that sticks.
                if (santaTime >= 9.0f)
                {
                    if (!pulse2enabled)
                    {
                        #region fade lights
                        float target = 0.25f;

                        if (pulse2fadeIn)
                            pulse2 += (float)gameTime.ElapsedGameTime.TotalSeconds;
                        else
                            pulse2 -= (float)gameTime.ElapsedGameTime.TotalSeconds;

                        if (pulse2 >= target)
                        {
                            pulse2 = target;
                            pulse2fadeIn = false;
                        }
                        if (pulse2 < 0.0f)
                        {
                            pulse2 = 0.0f;
                            pulse2enabled = true;
                        }
                       
                        // A small dip: for example, pulse2 at 0.125 of the 0.25 target gives
                        // SmoothStep(1, 0.5, 0.5), which is 0.75 light.
                        MyGlobals.GlobalLight = MathHelper.SmoothStep(1.0f, 0.5f, (pulse2 / target));
                        #endregion
                    }
                }
            }
        }

        /// <summary>
        /// Shuts down any network session and its singing screens, resumes the paused music and
        /// turns to the fireplace. It then resets every ramp, timer and sprite flag for a fresh
        /// timeline, exits all screens, clears menus, and sends the camera to its default view with
        /// the start menu hidden.
        /// </summary>
        void InitializeSanta()
        {
            if (Live.NetworkSession != null)
            {
                Live.KillSession();

                isSinging = false;

                isDoorOpen = false;
                GameScreen[] screens = ScreenManager.GetScreens();

                for (int i = 0; i < screens.Length; i++)
                {
                    if (screens[i] is SingingScreen)
                    {
                        screens[i].ExitScreen();
                    }
                }
                MediaPlayer.Resume();

                mainScene.SetTargetForCameraMovement(Feature.Fireplace);
                mainScene.SetSelectedFeature();
            }
            MyGlobals.hasSantaBeen = false;

            startScene = true;
            sfxSanta.Play();
            pulse1enabled = false;
            pulse2enabled = false;
            pulse3enabled = false;
            pulse2fadeIn = true;
            isSantaDrawing = false;
            pulse1 = 0.0f;
            pulse2 = 0.0f;
            pulse3 = 0.0f;

            santaTime = 0;

            santaMoveRight = true;
            santaMoveTime = 0;

            foreach (GameScreen screen in Main.ScreenManager.GetScreens())
            {
                screen.ExitScreen();
            }
            mainScene.ResetMenus();

            isMenuActive = false;
            if (MyGlobals.isLookingAt)
            {
                MyGlobals.isLookingAt = false;
                // LookAt is offset by the camera position before the default target is set, when a
                // look-at mode was active.
                Camera.LookAt = Camera.LookAt - Camera.Position;
            }
            Camera.SetTarget(Camera.DefaultPosition, Camera.DefaultLookAt);
            MusicState = MusicState.MusicMenu;
            SelectedFeature = Feature.Fireplace;

            isShowingStartMenu = false;
        }
        #endregion
        /// <summary>
        /// The album cover and carols are drawn before the back-buffer clear, and AlbumTexture is
        /// refreshed from the album cover on every frame once loading ends. The rest of the frame
        /// mirrors Update's guards: the loading screen, the start menu, then the trial lock. Only
        /// after those does the full 3D and sprite pass run.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            if (!isGameLoading)
            {
                albumCover.Draw(gameTime, spriteBatch);
                AlbumTexture = albumCover.Texture;
                carols.Draw(gameTime, spriteBatch);
            }
            GraphicsDevice.Clear(Color.Black);
            #region standardDrawing
            if (isGameLoading)
            {
                loadingScreen.Draw(gameTime, spriteBatch, isGameLoading, this);
                base.Draw(gameTime);
                return;
            }

            // Uses the non-short-circuit |, so both operands are always evaluated; either
            // condition shows the start menu over the loading screen's drawing.
            if (!GameHelper.ControllingPlayer.HasValue | isShowingStartMenu)
            {
                loadingScreen.Draw(gameTime, spriteBatch, isGameLoading, this);
                startMenu.Draw(gameTime);
                base.Draw(gameTime);

                return;
            }
            try
            {
                // Prompts again when a chosen storage device has been disconnected; any exception
                // is only traced so drawing continues.
                if (GameHelper.StorageDeviceManager.Device != null && !GameHelper.StorageDeviceManager.Device.IsConnected)
                {
                    GameHelper.StorageDeviceManager.PromptForDevice();
                }
            }
            catch
            {
                Trace.WriteLine("Error");
            }

            if (Guide.IsTrialMode)
            {
                if (gameTime.TotalGameTime.TotalMinutes > 7.00)
                {
                    // The purchase screen is drawn alone, and base.Draw is skipped, so components
                    // draw nothing during the trial lock.
                    spriteBatch.Begin();
                    spriteBatch.Draw(purchaseScreen, new Vector2(0, 0), Color.White);
                    spriteBatch.End();
                    return;
                }
            }
            #endregion
            GameHelper.Enable3DDrawing(GraphicsDevice);
                        
            mainScene.Draw(gameTime, spriteBatch);

            DrawMesh(pictureFrames);
            // The screen manager's 3D pass runs twice: with true here, before decorations and
            // bloom, and with false after bloom.
            ScreenManager.Draw3D(gameTime, true);
            singing.Draw(gameTime, spriteBatch);

            // Null slots and decorations whose Model is -1 are skipped; any other value indexes
            // the twelve ball models.
            foreach (Decoration decoration in Settings.Tree.Decorations)
            {
                if (decoration == null)
                    continue;
                if(decoration.Model > -1)
                    DrawDecorMesh(balls[decoration.Model], decoration.Position, decoration.RotationY, decoration.isSelected);
            }
            GameHelper.Enable3DDrawing(GraphicsDevice);
            dust.CustomDraw(gameTime);
            bloomComponent.Draw(gameTime);
            #region standardDrawing
            GameHelper.Enable3DDrawing(GraphicsDevice);
            ScreenManager.Draw3D(gameTime, false);

            if (MusicState == MusicState.MusicMenu)
            {
                talsatra.Draw(gameTime);
                pridaVo.Draw(gameTime);
            }

            spriteBatch.Begin();
            // The sweep timer advances in Draw, so it follows draw calls. x = Lerp(384, 760,
            // t/20): at t = 10 the sprite is at 572. The sweep lasts 20 s out and 20 s back.
            // Starting at 26 s into the sequence, it ends near 66 s, which is also when pulse 3
            // clears isSantaDrawing.
            if (isSantaDrawing)
            {
                if (santaMoveRight)
                {
                    santaMoveTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
                else
                {
                    santaMoveTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
                if (santaMoveTime > 20.0f)
                {
                    santaMoveRight = false;
                    santaMoveTime = 20.0f;
                }
                if (santaMoveTime < 0.0f)
                {
                    santaMoveTime = 0.0f;
                    isSantaDrawing = false;
                }
                spriteBatch.Draw(santa, new Vector2(MathHelper.Lerp(384, 760, (santaMoveTime / 20.0f)), 90), Color.White);
            }
            if (Guide.IsTrialMode)
            {
                spriteBatch.DrawString(ScreenManager.Font, "unlock full version", new Vector2(150, 600), Color.White);
                // The Y-button hint is drawn at half scale next to the unlock text.
                spriteBatch.Draw(buttonY, new Vector2(100, 620), new Rectangle(0, 0, buttonA.Width, buttonA.Height), Color.White, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
            }
            #region Camera Text
            
            // fadeInA starts false each frame. It is set true only while the selected menu entry's
            // camera has exactly reached its look-at target, and only for the first 3 s after
            // arriving. fadeInAspeed then ramps between 0 and 0.5 s, and the hint's alpha is the
            // SmoothStep of that fraction. The hint therefore fades in over 0.5 s, holds until 3
            // s, and fades out over 0.5 s. Moving the camera away restarts the 3 s wait.
            fadeInA = false;
            foreach(MenuText entry in mainScene.menuTextList)
            {
                if (entry.isSelected)
                {
                    if (Camera.LookAt == entry.cameraSelectedLookAt)
                    {
                        waitTofade += (float)gameTime.ElapsedGameTime.TotalSeconds;
                        if (waitTofade > 3.0f)
                        {
                            fadeInA = false;
                        }
                        else
                        {
                            fadeInA = true;
                        }
                    }
                    else
                    {
                        waitTofade = 0.0f;
                    }
                }
            }
            if (fadeInA)
            {
                fadeInAspeed += (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
            else
            {
                fadeInAspeed -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
            if (fadeInAspeed < 0.0f)
            {
                fadeInAspeed = 0.0f;
            }
            if (fadeInAspeed > 0.5f)
            {
                fadeInAspeed = 0.5f;
            }
            Color color = new Color(255, 255, 255, MathHelper.SmoothStep(0.0f, 1.0f, (fadeInAspeed / 0.50f)));
            spriteBatch.DrawString(ScreenManager.Font, "press", new Vector2(1000, 600), color);
            spriteBatch.Draw(buttonA, new Vector2(1100, 620), new Rectangle(0, 0, buttonA.Width, buttonA.Height), color, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
                
            #endregion
            spriteBatch.End();

            base.Draw(gameTime);
           
            #endregion

        }
        bool fadeInA;
        float fadeInAspeed = 0.0f;
        float waitTofade = 0.0f;

        /// <summary>
        /// Rotates the model about Y and then places it at the given position. Its lighting follows
        /// GlobalLight: ambient light scales with it and specular with half of it, so decorations
        /// darken with the room. A selected decoration gets its effects updated but its meshes are
        /// not drawn here.
        /// </summary>
        public void DrawDecorMesh(Model model, Vector3 postion, float rotationY, bool isSelected)
        {
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);


            Matrix transform = Matrix.CreateRotationY(rotationY) * Matrix.CreateTranslation(postion) * Matrix.Identity;

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    // The cast assumes every mesh effect is a BasicEffect; any other effect type
                    // throws.
                    BasicEffect basic = (BasicEffect)effect;

                    //basic effects
                    basic.PreferPerPixelLighting = true;
                    basic.LightingEnabled = true;
                    basic.DiffuseColor = Color.White.ToVector3();
                    basic.AmbientLightColor = Color.White.ToVector3() * MyGlobals.GlobalLight;
                    basic.SpecularPower = 39;
                    basic.DirectionalLight0.Enabled = true;
                    basic.DirectionalLight0.DiffuseColor = new Vector3(0.5f, 0.5f, 0.5f);
                    basic.DirectionalLight0.SpecularColor = new Vector3(0.6f, 0.6f, 0.6f) * (MyGlobals.GlobalLight / 2.0f);
                    basic.DirectionalLight0.Direction = new Vector3(0.01f, -0.01f, 0);

                    basic.View = Camera.ViewMatrix;
                    basic.Projection = Camera.ProjectionMatrix;

                    basic.World = transforms[mesh.ParentBone.Index] * transform;
                }

                if (!isSelected)
                    mesh.Draw();
            }
        }

        /// <summary>
        /// Reads a text file holding one decimal byte per line into a 1021-byte buffer and builds
        /// an avatar description from it. Lines past the end of the file leave their bytes zero.
        /// Convert.ToByte throws on a line that is not a number from 0 to 255. A missing file
        /// yields a random avatar instead. The reader is closed in the finally block, even when
        /// parsing throws.
        /// </summary>
        public Microsoft.Xna.Framework.GamerServices.AvatarDescription LoadAvatar(String filename)
        {
            String line;
            Microsoft.Xna.Framework.GamerServices.AvatarDescription desc = Microsoft.Xna.Framework.GamerServices.AvatarDescription.CreateRandom();
            byte[] descriptionBytes = new byte[1021];

            if (File.Exists(filename))
            {
                StreamReader reader = null;
                try
                {
                    int i = 0;
                    reader = new StreamReader(filename);

                    while ((line = reader.ReadLine()) != null)
                    {
                        descriptionBytes[i] = Convert.ToByte(line);
                        i++;
                    }
                    return new Microsoft.Xna.Framework.GamerServices.AvatarDescription(descriptionBytes);
                }
                finally
                {
                    if (reader != null)
                        reader.Close();
                }
            }
            else
            {
                return desc;
            }
        }

        /// <summary>
        /// Draws the picture-frame model with the room's diffuse colour and a BurlyWood ambient
        /// tint at its bone transforms, with no extra world transform. The counter counts effects
        /// across all meshes, so the first effect gets eiffelTowerAvatar, the second gets
        /// bigBenAvatar, and later effects keep their own textures.
        /// </summary>
        public void DrawMesh(Model model)
        {
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            int counter = 0;
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    BasicEffect basic = (BasicEffect)effect;

                    //basic effects
                    basic.PreferPerPixelLighting = true;

                    if (counter == 0)
                    {
                        basic.Texture = eiffelTowerAvatar;
                    }
                    if (counter == 1)
                    {
                        basic.Texture = bigBenAvatar;
                    }
                    counter++;

                    basic.LightingEnabled = true;
                    basic.DiffuseColor = RoomAmbientColor;
                    basic.AmbientLightColor = Color.BurlyWood.ToVector3();


                    basic.View = Camera.ViewMatrix;
                    basic.Projection = Camera.ProjectionMatrix;

                    basic.World = transforms[mesh.ParentBone.Index];
                }

                mesh.Draw();
            }
        }
    }
}
