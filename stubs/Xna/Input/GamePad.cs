// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Input): GamePad, pad One fed by the console controller, other pads idle.
namespace Microsoft.Xna.Framework.Input
{
    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            if (playerIndex != PlayerIndex.One)
                return new GamePadState();
            return new GamePadState(ConsoleController.Held);
        }
    }
}
