/*
 * Shows the fireplace menu, whose entries move the camera closer, step the fire sound volume or
 * hide the menu. Volume changes go through UpdateFireplaceText, which wraps the value, rewrites
 * the label and stores it in Settings.FireVolume, where TreeScreen's save code reads it. Moving
 * closer and hiding both set Main.isMenuActive and push another screen for the controlling player.
 */
namespace myChristmas
{
    using LGSE;
    using LGSE.Helpers;
    using LGSE.ScreenManager;
    using LGSE.Screens;
    using Microsoft.Xna.Framework;

    class FireplaceScreen : MenuScreen
    {
        #region Fields

        /// <summary>
        /// Its starting text is replaced by the constructor's call to UpdateFireplaceText before
        /// the menu is shown.
        /// </summary>
        MenuEntry menuVolume = new MenuEntry("Fire sfx volume: 25%");
        /// <summary>
        /// Steps are 5% and the range is 0..1; the constructor sets it from Settings.
        /// </summary>
        float volume = 0.25f;

        #endregion

        #region Constructor

        public FireplaceScreen()
            : base("Fireplace")
        {
            MenuEntry menuHide = new MenuEntry("Hide Menu");
            MenuEntry menuZoomIn = new MenuEntry("Move closer");

            MenuEntries.Add(menuZoomIn);
            MenuEntries.Add(menuVolume);
            MenuEntries.Add(menuHide);
            
            menuZoomIn.Selected += new System.EventHandler<PlayerIndexEventArgs>(menuZoom_Selected);
            menuVolume.Selected += new System.EventHandler<PlayerIndexEventArgs>(menuVolume_Selected);
            menuHide.Selected += new System.EventHandler<PlayerIndexEventArgs>(menuHide_Selected);

            volume = Settings.FireVolume;
            UpdateFireplaceText();
        }
        void menuHide_Selected(object sender, PlayerIndexEventArgs e)
        {
            Main.isMenuActive = true;
            Main.ScreenManager.AddScreen(new HideScreen(), GameHelper.ControllingPlayer.Value);
        }
        void menuVolume_Selected(object sender, PlayerIndexEventArgs e)
        {
            // Each press adds 5%; the wrap back to OFF happens in UpdateFireplaceText.
            volume += 0.05f;
            UpdateFireplaceText();
        }
        #endregion

        #region Methods

        void UpdateFireplaceText()
        {
            // Float steps of 0.05 may land slightly above 1, so anything up to 1.04 snaps to 1;
            // the next press gives about 1.05, which falls to 0 and shows OFF.
            if (volume > 1f && volume < 1.04f)
            {
                volume = 1;
            }
            if (volume > 1.04f)
            {
                volume = 0f;
            }
            if (volume == 0.00f)
            {
                menuVolume.Text = "Fire volume: OFF";
            }
            else
            {
                // Digits after the last dot are cut, not rounded, so 35.000004 shows as 35 and 25
                // stays 25.
                string valString = (volume * 100f).ToString();
                string final = valString;

                
                if (valString.LastIndexOf(".") > 0)
                {
                    final = valString.Remove(valString.LastIndexOf("."), valString.Length - valString.LastIndexOf("."));
                }
                menuVolume.Text = "Fire volume: " + final + "%";

            }
            Settings.FireVolume = volume;
        }
        void menuZoom_Selected(object sender, PlayerIndexEventArgs e)
        {
            // Ignores presses until the screen is about a fifth faded in, so one button press does
            // not both open this menu and zoom.
            if (TransitionAlpha > 50)
            {
                Main.isMenuActive = true;
                // FireplaceZoomScreen's OnCancel sets the camera target back and clears
                // isMenuActive.
                Main.Camera.SetTarget(new Vector3(0.181f, 0.466f, -1.81f), new Vector3(-0.025f, -0.067f, -0.997f));
                Main.ScreenManager.AddScreen(new FireplaceZoomScreen(), GameHelper.ControllingPlayer.Value);
            }
        }

        #endregion
    }
}
