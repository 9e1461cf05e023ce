/*
 * Door entry of the main menu: loads its text from "Menu/Text/Door" and sets two camera
 * position/look-at pairs, one for the selected view and one for the close-up.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;



namespace myChristmas
{
	public class MenuDoorText : MenuText
	{

		public MenuDoorText(Game game) : base(game, "Menu/Text/Door")
		{

			Position = new Vector3(0, 0, 0);

			cameraSelectedPosition = new Vector3(0.346f, 1.948f, 4.38f);
			cameraSelectedLookAt = new Vector3(0.955f, -0.133f, -0.262f);

			cameraCloseUp = new Vector3(1.882f, 1.871f, 4.285f);
			cameraCloseUpLookAt = new Vector3(0.978f, -0.137f, -0.156f);

		}

	}

	
}
