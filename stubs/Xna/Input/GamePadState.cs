// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Input): GamePadState, GamePadButtons and GamePadThumbSticks, built from the buttons held.
namespace Microsoft.Xna.Framework.Input
{
    public struct GamePadState
    {
        readonly Buttons buttons;

        internal GamePadState(Buttons buttons)
        {
            this.buttons = buttons;
        }

        public GamePadButtons Buttons { get { return new GamePadButtons(buttons); } }

        /// <summary>
        /// Built from the directional button flags, so each axis is only -1, 0 or 1; XNA reads
        /// analog stick positions.
        /// </summary>
        public GamePadThumbSticks ThumbSticks
        {
            get
            {
                return new GamePadThumbSticks(
                    Stick(Input.Buttons.LeftThumbstickLeft, Input.Buttons.LeftThumbstickRight, Input.Buttons.LeftThumbstickDown, Input.Buttons.LeftThumbstickUp),
                    Stick(Input.Buttons.RightThumbstickLeft, Input.Buttons.RightThumbstickRight, Input.Buttons.RightThumbstickDown, Input.Buttons.RightThumbstickUp));
            }
        }

        public bool IsButtonDown(Buttons button)
        {
            return (buttons & button) == button;
        }

        Vector2 Stick(Buttons left, Buttons right, Buttons down, Buttons up)
        {
            return new Vector2((IsButtonDown(right) ? 1f : 0f) - (IsButtonDown(left) ? 1f : 0f),
                               (IsButtonDown(up) ? 1f : 0f) - (IsButtonDown(down) ? 1f : 0f));
        }
    }

    public struct GamePadButtons
    {
        readonly Buttons buttons;

        internal GamePadButtons(Buttons buttons)
        {
            this.buttons = buttons;
        }

        ButtonState State(Buttons button)
        {
            return (buttons & button) == button ? ButtonState.Pressed : ButtonState.Released;
        }

        public ButtonState LeftShoulder { get { return State(Input.Buttons.LeftShoulder); } }
        public ButtonState RightShoulder { get { return State(Input.Buttons.RightShoulder); } }
    }

    public struct GamePadThumbSticks
    {
        public GamePadThumbSticks(Vector2 leftThumbstick, Vector2 rightThumbstick)
            : this()
        {
            Left = leftThumbstick;
            Right = rightThumbstick;
        }

        public Vector2 Left { get; private set; }
        public Vector2 Right { get; private set; }
    }
}
