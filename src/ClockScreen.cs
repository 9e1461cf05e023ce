/*
 * Builds the grandfather clock menu from five entries. Their handlers toggle the clock's sound
 * settings, push the Santa-time or hide screens, or move the camera between the clock face and the
 * whole clock. UpdateText keeps the two toggle labels matching Settings; it runs in the
 * constructor and after each toggle.
 */
using LGSE;
using LGSE.Screens;
using LGSE.ScreenManager;
using LGSE.Helpers;

namespace myChristmas
{
    class ClockScreen : MenuScreen
    {
        /// <summary>
        /// Starts false, to match the initial "View clock face" label.
        /// </summary>
        private bool zoomClockFace;
        private MenuEntry menuViewClockFace = new MenuEntry("View clock face");
        private MenuEntry menuSfxOnOff = new MenuEntry("Chimes are on");
        private MenuEntry menuTickTockSfx = new MenuEntry("Ticking sound is on");

        #region Initialization

        public ClockScreen()
            : base("Grandfather Clock")
        {
            MenuEntry menuSetSanta = new MenuEntry("Set Santa's arrival");
            MenuEntry menuHide = new MenuEntry("Hide menu");

            MenuEntries.Add(menuViewClockFace);
            MenuEntries.Add(menuSetSanta);
            MenuEntries.Add(menuSfxOnOff);
            MenuEntries.Add(menuTickTockSfx);
            MenuEntries.Add(menuHide);

            menuViewClockFace.Selected += menuViewClockFace_Selected;
            menuSetSanta.Selected += menuSetSanta_Selected;
            menuSfxOnOff.Selected += menuSfxOnOff_Selected;
            menuHide.Selected += menuShowHide_Selected;
            menuTickTockSfx.Selected += menuTickTockSfx_Selected;

            // In trial mode the Santa entry shows help text, and selecting it starts a purchase
            // instead of opening its screen.
            if (Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
                menuSetSanta.Help = Resources.SantasArrival;

            UpdateText();
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Starts or stops the shared ticking instance at once, then refreshes the labels.
        /// </summary>
        void menuTickTockSfx_Selected(object sender, PlayerIndexEventArgs e)
        {
            Settings.ClockTickTock = !Settings.ClockTickTock;

            if (Settings.ClockTickTock)
            {
                Main.sfxTickingInstance.Play();
            }
            else
            {
                Main.sfxTickingInstance.Stop();
            }
            UpdateText();
        }

        void menuShowHide_Selected(object sender, PlayerIndexEventArgs e)
        {
            Main.isMenuActive = true;
            // GameHelper.ControllingPlayer must have a value here, or reading Value throws.
            Main.ScreenManager.AddScreen(new HideScreen(), GameHelper.ControllingPlayer.Value);
        }

        /// <summary>
        /// Clock.Update reads this setting only when the hour changes, so turning it off does not
        /// stop a sequence that is already ringing.
        /// </summary>
        void menuSfxOnOff_Selected(object sender, PlayerIndexEventArgs e)
        {
            Settings.ClockChimes = !Settings.ClockChimes;

            UpdateText();
        }

        private void UpdateText()
        {
            if (Settings.ClockTickTock)
                menuTickTockSfx.Text = "Ticking sound is on";
            else
                menuTickTockSfx.Text = "Ticking sound is off";

            if (Settings.ClockChimes)
                menuSfxOnOff.Text = "Chimes are on";
            else
                menuSfxOnOff.Text = "Chimes are off";
        }

        void menuSetSanta_Selected(object sender, PlayerIndexEventArgs e)
        {
            if (Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
                GameHelper.Purchase();
            else
            {
                Main.isMenuActive = true;
                Main.ScreenManager.AddScreen(new SantaTimeScreen(), GameHelper.ControllingPlayer.Value);
            }
        }

        void menuViewClockFace_Selected(object sender, PlayerIndexEventArgs e)
        {
            // Selections are ignored while TransitionAlpha is 50 or lower.
            if (TransitionAlpha > 50)
            {
                zoomClockFace = !zoomClockFace;
                if (zoomClockFace)
                {
                    Main.Camera.SetTarget(new Microsoft.Xna.Framework.Vector3(-1.622f, 2.106f, -0.941f), new Microsoft.Xna.Framework.Vector3(-0.731f, -0.08f, -0.677f));
                    menuViewClockFace.Text = "View full clock";
                }
                else
                {
                    menuViewClockFace.Text = "View clock face";
                    // This unzoomed target equals the close-up camera position and look vector set
                    // in MenuClockText.
                    Main.Camera.SetTarget(new Microsoft.Xna.Framework.Vector3(-0.266f, 0.415f, -0.364f), new Microsoft.Xna.Framework.Vector3(-0.792f, 0.436f, -0.425f));
                }
            }
        }


        #endregion
    }
}
