/*
 * Menu label for the Christmas tree: loads its model at the origin and supplies the two camera
 * views that MenuText moves between.
 */
#region Using Directives

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace myChristmas
{
    internal class MenuTreeText : MenuText
    {
        public MenuTreeText(Game game)
            : base(game, "Menu/Text/ChristmasTree")
        {
            Position = new Vector3();
            cameraSelectedPosition = new Vector3(.346f, 1.948f, 4.380f);
            cameraSelectedLookAt = new Vector3(.437f, -.165f, -.883f);
            // The close-up view sits nearer along Z (1.048 against 4.380).
            cameraCloseUp = new Vector3(.255f, 1.957f, 1.048f);
            cameraCloseUpLookAt = new Vector3(.742f, -.100f, -.659f);

        }
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }
    }
}
