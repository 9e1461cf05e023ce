using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LGSE.ScreenManager
{
    /// <summary>
    /// The screen stack, which updates, draws and feeds input to the game's screens.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        readonly List<GameScreen> screens = new List<GameScreen>();
        readonly InputState input = new InputState();
        bool contentLoaded;

        public SpriteBatch SpriteBatch { get; private set; }
        public SpriteFont Font { get; private set; }
        public SpriteFont HelpFont { get; private set; }
        public Texture2D BlankTexture { get; private set; }

        public ScreenManager(Game game)
            : base(game)
        {
        }

        protected override void LoadContent()
        {
            ContentManager content = Game.Content;
            SpriteBatch = new SpriteBatch(GraphicsDevice);
            Font = content.Load<SpriteFont>("Fonts/MenuFont");
            HelpFont = content.Load<SpriteFont>("Fonts/HelpFont");
            BlankTexture = content.Load<Texture2D>("Menu/Blank");
            contentLoaded = true;
            foreach (GameScreen screen in GetScreens())
                screen.LoadContent();
        }

        /// <summary>
        /// Updates the screens from the top down. The topmost screen that is on gets the input;
        /// every screen below an on screen is told it is covered.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            input.Update();

            bool otherScreenHasFocus = false;
            bool coveredByOtherScreen = false;
            GameScreen[] stack = GetScreens();
            for (int i = stack.Length - 1; i >= 0; i--)
            {
                GameScreen screen = stack[i];
                // A screen removed by one above it this frame gets no more updates.
                lock (screens)
                {
                    if (!screens.Contains(screen))
                        continue;
                }
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.TransitionOn || screen.ScreenState == ScreenState.Active)
                {
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(gameTime, input);
                        otherScreenHasFocus = true;
                    }
                    coveredByOtherScreen = true;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            foreach (GameScreen screen in GetScreens())
            {
                if (screen.ScreenState != ScreenState.Hidden)
                    screen.Draw(gameTime);
            }
        }

        /// <summary>
        /// Hands a 3D pass to the screens: withBloom for the pass drawn before the bloom
        /// post-process, without it for the pass drawn after.
        /// </summary>
        public void Draw3D(GameTime gameTime, bool withBloom)
        {
            foreach (GameScreen screen in GetScreens())
            {
                if (screen.ScreenState != ScreenState.Hidden)
                    screen.Draw3D(gameTime, withBloom);
            }
        }

        /// <summary>
        /// Puts a screen on top of the stack; only the controlling player (any player when null)
        /// drives it.
        /// </summary>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;
            if (contentLoaded)
                screen.LoadContent();
            lock (screens)
            {
                screens.Add(screen);
            }
        }

        public void RemoveScreen(GameScreen screen)
        {
            lock (screens)
            {
                screens.Remove(screen);
            }
        }

        /// <summary>
        /// A copy of the stack, bottom first, so callers may exit screens while they walk it.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            lock (screens)
            {
                return screens.ToArray();
            }
        }
    }
}
