using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LGSE.Entities;

namespace myChristmas
{
    /// <summary>
    /// Music menu label; both labels share the same selected camera position but use different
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

    /// <summary>
    /// Its close-up values are the ones ClockScreen returns to when the clock face view is left.
    /// </summary>
    class MenuClockText : MenuText
    {
        #region Initialization

        public MenuClockText(Game game)
            : base(game, "Menu/Text/Clock")
        {
            Position = new Vector3(0.0f, 0.0f, 0.0f);
            cameraSelectedPosition = new Vector3(0.346f, 1.948f, 4.38f);
            cameraSelectedLookAt = new Vector3(-0.332f, -0.132f, -0.933f);
            cameraCloseUp = new Vector3(-0.266f, 0.415f, -0.364f);
            cameraCloseUpLookAt = new Vector3(-0.792f, 0.436f, -0.425f);
        }

        #endregion
    }
}
