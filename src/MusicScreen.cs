/*
 * Builds the music menu and handles its entries. Carols, My Music, Look outside and Hide each set
 * Main.isMenuActive and push a sub-screen, with most also moving the camera or changing
 * Main.MusicState. The volume entry cycles Settings.MusicVolume in 5% steps and rewrites its own
 * label through MusicText. The My Music entry appears only when a media source is available, and
 * in trial mode selecting it starts a purchase instead.
 */
using System;
using LGSE.Helpers;
using LGSE.Screens;
using LGSE.ScreenManager;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;

namespace myChristmas {
    class MusicScreen : MenuScreen {

        /// <summary>
        /// Kept as a field so MusicText can rewrite its label after each volume change; the text
        /// given here is replaced in the constructor.
        /// </summary>
        private MenuEntry menuMusicVolume = new MenuEntry("Music volume: 80%");

        private float volume = 0.8f;

        /// <summary>
        /// Constructor.
        /// </summary>
        public MusicScreen() : base("Music") {
            MenuEntry menuChristmasCarols = new MenuEntry("Play Christmas carols");
            MenuEntry menuPlayMyMusic = new MenuEntry("Play my music");
            MenuEntry menuShowWindow = new MenuEntry("Look outside");
            MenuEntry menuShowHide = new MenuEntry("Hide menu");


            MenuEntries.Add(menuChristmasCarols);
            // Without any media source, the My Music entry is neither added nor wired to its
            // handler.
            if (MediaSource.GetAvailableMediaSources().Count > 0) {
                MenuEntries.Add(menuPlayMyMusic);
                menuPlayMyMusic.Selected += new EventHandler<LGSE.PlayerIndexEventArgs>(menuPlayMyMusic_Selected);
            }
            if (Guide.IsTrialMode) {
                menuPlayMyMusic.Help = Resources.Music;
            }
            MenuEntries.Add(menuMusicVolume);
            MenuEntries.Add(menuShowWindow);
            MenuEntries.Add(menuShowHide);

            menuShowWindow.Selected += new EventHandler<LGSE.PlayerIndexEventArgs>(menuShowWindow_Selected);
            menuChristmasCarols.Selected += new EventHandler<LGSE.PlayerIndexEventArgs>(menuChristmasCarols_Selected);
            menuMusicVolume.Selected += new EventHandler<LGSE.PlayerIndexEventArgs>(menuMusicVolume_Selected);
            menuShowHide.Selected += new EventHandler<LGSE.PlayerIndexEventArgs>(menuShowHide_Selected);

            // The stored setting replaces the 0.8 default before the label is first set.
            volume = Settings.MusicVolume;
            MusicText();
        }

        /// <summary>
        /// Event handler for when the Hide menu entry is selected
        /// </summary>
        private void menuShowHide_Selected(object sender, LGSE.PlayerIndexEventArgs e) {
            Main.isMenuActive = true;
            // HideScreen clears the flag again when it is cancelled.
            Main.ScreenManager.AddScreen(new HideScreen(), GameHelper.ControllingPlayer.Value);
        }

        /// <summary>
        /// Music volume back to 0 if 100%.
        /// </summary>
        private void menuMusicVolume_Selected(object sender, LGSE.PlayerIndexEventArgs e) {
            // Steps wrap around: from 0.95 the sum lands at about 1.0, and any small float excess
            // up to 1.04 is clamped to exactly 1; the next press gives about 1.05, which is above
            // 1.04, so the volume becomes 0.
            volume += 0.05f;

            if (volume > 1f && volume < 1.04f) volume = 1f;
            if (volume > 1.04f) volume = 0f;

            Settings.MusicVolume = volume;
            // The player volume is the setting multiplied by MyGlobals.GlobalLight, so the stored
            // setting itself stays unscaled.
            MediaPlayer.Volume = Settings.MusicVolume * MyGlobals.GlobalLight;

            MusicText();

        }

        /// <summary>
        /// Labels the volume entry: exactly 0 shows OFF, otherwise the value times 100 is cut at
        /// its last dot, so a string such as 85.00001 becomes 85.
        /// </summary>
        private void MusicText() {
            if (Settings.MusicVolume == 0) menuMusicVolume.Text = "Music volume: OFF";
            else {
                string percentage = (Settings.MusicVolume * 100).ToString();

                string truncatedPercentage = percentage;
                if (percentage.LastIndexOf(".") > 0) {
                    truncatedPercentage = percentage.Remove(percentage.LastIndexOf("."), percentage.Length - percentage.LastIndexOf("."));

                }
                menuMusicVolume.Text = "Music volume: " + truncatedPercentage + "%";
            }
        }

        /// <summary>
        /// Trigger 'My music'-menu.
        /// </summary>
        void menuPlayMyMusic_Selected(object sender, LGSE.PlayerIndexEventArgs e) {
            // In trial mode the entry starts a purchase rather than opening the screen.
            if (Guide.IsTrialMode) {
                GameHelper.Purchase();
            } else {
                Main.isMenuActive = true;
                Main.Camera.SetTarget(new Vector3(3.15f, 1.37f, 1.107f), new Vector3(0.499f, -0.862f, 0.076f), 1.5f);
                Main.ScreenManager.AddScreen(new MyMusicScreen(), GameHelper.ControllingPlayer.Value);
                Main.MusicState = MusicState.CustomMusic;
                Main.albumCover.currentCover = AlbumCover.Interface.DeviceSelection;
            }
        }

        /// <summary>
        /// Trigger 'play Christmas carols'-menu.
        /// </summary>
        private void menuChristmasCarols_Selected(object sender, LGSE.PlayerIndexEventArgs e) {
            // Selection is ignored until the screen's TransitionAlpha passes 40.
            if (TransitionAlpha > 40) {
                Main.Camera.SetTarget(new Vector3(3.089f, 1.37f, 0.89f), new Vector3(0.524f, -0.772f, -0.357f), 1.5f);
                Main.isMenuActive = true;
                Main.ScreenManager.AddScreen(new ChristmasCarolsScreen(), GameHelper.ControllingPlayer.Value);
                Main.MusicState = MusicState.ChristmasCarols;
            }
        }

        /// <summary>
        /// Trigger 'look outside'-menu.
        /// </summary>
        private void menuShowWindow_Selected(object sender, LGSE.PlayerIndexEventArgs e) {
            Main.isMenuActive = true;
            Main.Camera.SetTarget(new Vector3(2.495f, 1.617f, 0.817f), new Vector3(0.999f, 0.041f, 0.009f));
            Main.ScreenManager.AddScreen(new LookOutsideScreen(), GameHelper.ControllingPlayer.Value);
        }
    }
}
