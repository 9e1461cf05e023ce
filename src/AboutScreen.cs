/*
 * Builds the About menu with two entries. Choosing either one pushes a child screen onto the
 * screen manager, sets Main.isMenuActive and gives the camera a new target, so the About menu
 * stays underneath while the child screen is shown.
 */
using LGSE;
using LGSE.ScreenManager;
using LGSE.Screens;
using LGSE.Helpers;
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Content;
using System.Xml.Serialization;


namespace myChristmas
{
    class AboutScreen : MenuScreen
    {
        public AboutScreen()
            : base("About")
        {
            var credits = new MenuEntry("Credits");
            var moreStuff = new MenuEntry("More Stuff");

            MenuEntries.Add(credits);
            MenuEntries.Add(moreStuff);

            credits.Selected += new EventHandler<PlayerIndexEventArgs>(credits_Selected);
            moreStuff.Selected += new EventHandler<PlayerIndexEventArgs>(moreStuff_Selected);
        }

        void credits_Selected(object sender, PlayerIndexEventArgs e)
        {
            // Credits opens only once the screen's TransitionAlpha is above 50, so a selection
            // made while the menu is still fading in does nothing. More Stuff has no such check.
            if (TransitionAlpha > 50)
            {

                Main.isMenuActive = true;
                Main.ScreenManager.AddScreen
                (
                    new CreditsScreen(),
                    GameHelper.ControllingPlayer
                );
                Main.Camera.SetTarget(
                    new Vector3(-1.293f, 1.209f, 1.62f),
                    new Vector3(-0.983f, -0.069f, -0.168f)
                );

                Main.MusicState = MusicState.CreditsMenu;

            }
        }

        void moreStuff_Selected(object sender, PlayerIndexEventArgs e)
        {
            Main.isMenuActive = true;
            Main.ScreenManager.AddScreen
            (
                new MoreStuffScreen(),
                GameHelper.ControllingPlayer
            );
            // This call passes a third argument, 1.3, which the credits call leaves out.
            Main.Camera.SetTarget(
                new Vector3(-0.845f, 2.243f, 1.801f), new Vector3(-0.923f, -0.320f, -0.211f), 1.3f);
        }

    }
}
