/*
 * Places the clock's menu text at the origin and sets the camera spots for when it is selected and
 * for its close-up; the close-up values match ClockScreen's full-clock view.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LGSE.Entities;

namespace myChristmas
{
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
