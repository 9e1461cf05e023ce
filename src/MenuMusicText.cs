using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LGSE.Entities;

namespace myChristmas
{
    /// <summary>
    /// Music menu label; it shares the Clock label's selected camera position but has its own
    /// look-at and close-up values.
    /// </summary>
    class MenuMusicText : MenuText
    {
        #region Initialization

        public MenuMusicText(Game game)
            : base(game, "Menu/Text/Music")
        {
            Position = new Vector3(0.0f);
            cameraSelectedPosition = new Vector3(0.346f, 1.948f, 4.38f);
            cameraSelectedLookAt = new Vector3(0.705f, -0.148f, -0.692f);
            cameraCloseUp = new Vector3(1.9f, 1.6f, 1.516f);
            cameraCloseUpLookAt = new Vector3(0.939f, -0.087f, -0.334f);
        }

        #endregion
    }
}
