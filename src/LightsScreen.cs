/*
 * Shows a menu of four entries for the tree lights: a style and three colours, each stored in
 * Settings.Tree. Selecting an entry moves its setting to the next enum value, wrapping at the end.
 * It then rewrites the entry's label from the enum name, with underscores shown as spaces.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using LGSE;
using LGSE.Screens;
using LGSE.ScreenManager;

namespace myChristmas
{
    class LightsScreen : MenuScreen
    {
        private MenuEntry menuStyle = new MenuEntry("Style: Off");
        private MenuEntry menuColor1 = new MenuEntry("Lights color one: Random");
        private MenuEntry menuColor2 = new MenuEntry("Lights color two: Random");
        private MenuEntry menuColor3 = new MenuEntry("Lights color three: Random");

        /// <summary>
        /// The labels set in the field initializers are placeholders; UpdateText at the end of the
        /// constructor replaces them with the stored settings.
        /// </summary>
        public LightsScreen()
            : base("Tree Lights")
        {
            MenuEntries.Add(menuStyle);
            MenuEntries.Add(menuColor1);
            MenuEntries.Add(menuColor2);
            MenuEntries.Add(menuColor3);
            
            menuStyle.Selected += new EventHandler<PlayerIndexEventArgs>(menuStyle_Selected);
            menuColor1.Selected += new EventHandler<PlayerIndexEventArgs>(menuColor1_Selected);
            menuColor2.Selected += new EventHandler<PlayerIndexEventArgs>(menuColor2_Selected);
            menuColor3.Selected += new EventHandler<PlayerIndexEventArgs>(menuColor3_Selected);
            UpdateText();
        }

        private void UpdateText()
        {
            // An enum name such as Color_cycle is shown as "Color cycle".
            menuColor3.Text = "Lights color three: " + Settings.Tree.LightColor3.ToString().Replace("_"," ");
            menuColor2.Text = "Lights color two: " + Settings.Tree.LightColor2.ToString().Replace("_", " ");
            menuColor1.Text = "Lights color one: " + Settings.Tree.LightColor1.ToString().Replace("_", " ");
            menuStyle.Text = "Lights style: " + Settings.Tree.LightTypes.ToString().Replace("_", " ");
        }

        void menuColor3_Selected(object sender, PlayerIndexEventArgs e)
        {
            // ++ steps to the next underlying integer, so the cycle visits every value from White
            // to Green only if those values are consecutive; Green wraps back to White. Colours
            // one and two follow the same pattern.
            if (Settings.Tree.LightColor3 == LightColor.Green)
                Settings.Tree.LightColor3 = LightColor.White;
            else
                Settings.Tree.LightColor3++;

            menuColor3.Text = "Lights color three: " + Settings.Tree.LightColor3.ToString().Replace("_", " ");
        }

        void menuColor2_Selected(object sender, PlayerIndexEventArgs e)
        {
            if (Settings.Tree.LightColor2 == LightColor.Green)
                Settings.Tree.LightColor2 = LightColor.White;
            else
                Settings.Tree.LightColor2++;

            menuColor2.Text = "Lights color two: " + Settings.Tree.LightColor2.ToString().Replace("_", " ");
        }

        void menuColor1_Selected(object sender, PlayerIndexEventArgs e)
        {
            if (Settings.Tree.LightColor1 == LightColor.Green)
                Settings.Tree.LightColor1 = LightColor.White;
            else
                Settings.Tree.LightColor1++;

            menuColor1.Text = "Lights color one: " + Settings.Tree.LightColor1.ToString().Replace("_", " ");
        }

        void menuStyle_Selected(object sender, PlayerIndexEventArgs e)
        {
            // Only the style entry ignores selection while TransitionAlpha is 40 or below; the
            // colour entries change at any time.
            if (base.TransitionAlpha > 40)
            {
                if (Settings.Tree.LightTypes == LightTypes.Color_cycle)
                    Settings.Tree.LightTypes = LightTypes.Off;
                else
                    Settings.Tree.LightTypes++;

                menuStyle.Text = "Lights style: " + Settings.Tree.LightTypes.ToString().Replace("_", " ");
            }
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Clears the shared menu flag before the base class handles the cancel.
            Main.isMenuActive = false;

            base.OnCancel(playerIndex);
        }
    }
}
