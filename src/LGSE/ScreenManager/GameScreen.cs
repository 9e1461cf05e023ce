using System;
using Microsoft.Xna.Framework;

namespace LGSE.ScreenManager
{
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }

    /// <summary>
    /// A screen on the ScreenManager's stack, with its transition on and off.
    /// </summary>
    public abstract class GameScreen
    {
        bool otherScreenHasFocus;

        protected GameScreen()
        {
            TransitionPosition = 1;
        }

        public TimeSpan TransitionOnTime { get; protected set; }
        public TimeSpan TransitionOffTime { get; protected set; }

        /// <summary>
        /// 0 when fully on, 1 when fully off.
        /// </summary>
        public float TransitionPosition { get; protected set; }

        /// <summary>
        /// 255 when fully on, 0 when fully off.
        /// </summary>
        public byte TransitionAlpha
        {
            get { return (byte)(255 - TransitionPosition * 255); }
        }

        public ScreenState ScreenState { get; protected set; }
        public bool IsExiting { get; protected internal set; }

        /// <summary>
        /// True while the screen is on or coming on and no screen above it has the input.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return !otherScreenHasFocus &&
                       (ScreenState == ScreenState.TransitionOn || ScreenState == ScreenState.Active);
            }
        }

        public PlayerIndex? ControllingPlayer { get; internal set; }
        public ScreenManager ScreenManager { get; internal set; }

        public virtual void LoadContent()
        {
        }

        /// <summary>
        /// Runs every frame, whether or not the screen has the input. An exiting screen goes off
        /// and then leaves the stack; a covered one goes off and stays hidden; any other comes on.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (IsExiting)
            {
                ScreenState = ScreenState.TransitionOff;
                if (!Transition(gameTime, TransitionOffTime, 1))
                    ScreenManager.RemoveScreen(this);
            }
            else if (coveredByOtherScreen)
            {
                ScreenState = Transition(gameTime, TransitionOffTime, 1) ? ScreenState.TransitionOff : ScreenState.Hidden;
            }
            else
            {
                ScreenState = Transition(gameTime, TransitionOnTime, -1) ? ScreenState.TransitionOn : ScreenState.Active;
            }
        }

        /// <summary>
        /// Moves TransitionPosition toward 1 (direction 1) or 0 (direction -1) over the given
        /// time; true while it has not yet arrived.
        /// </summary>
        bool Transition(GameTime gameTime, TimeSpan time, int direction)
        {
            float step = 1;
            if (time > TimeSpan.Zero)
                step = (float)(gameTime.ElapsedGameTime.TotalSeconds / time.TotalSeconds);

            TransitionPosition = MathHelper.Clamp(TransitionPosition + step * direction, 0, 1);
            return direction > 0 ? TransitionPosition < 1 : TransitionPosition > 0;
        }

        /// <summary>
        /// Only the screen with the input gets this call.
        /// </summary>
        public virtual void HandleInput(GameTime gameTime, InputState input)
        {
        }

        public virtual void Draw(GameTime gameTime)
        {
        }

        /// <summary>
        /// The 3D part of the screen, drawn in the pass before bloom (withBloom) and after it.
        /// </summary>
        public virtual void Draw3D(GameTime gameTime, bool withBloom)
        {
        }

        /// <summary>
        /// Transitions the screen off and then removes it; at once when it has no off time.
        /// </summary>
        public void ExitScreen()
        {
            if (TransitionOffTime == TimeSpan.Zero)
            {
                if (ScreenManager != null)
                    ScreenManager.RemoveScreen(this);
            }
            else
            {
                IsExiting = true;
            }
        }
    }
}
