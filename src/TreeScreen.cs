/*
 * Runs the Christmas tree menu over the shared Settings.Tree state. Tree top and tinsel entries
 * cycle numeric values that UpdateText turns into labels; lights and decorations open child
 * screens, and Clear tree resets decorations, lights, tinsel and tree top. The Save entry writes
 * seven Settings values into Settings.xml in the storage device's myChristmas container with
 * XmlSerializer. The Save label doubles as state: after a success it reads Saved and blocks
 * another save until another entry sets it back to Save. LoadSettings refreshes the tree top and
 * tinsel labels from Settings without touching the Save label.
 */
namespace myChristmas
{
    #region Using Statements

    using System;
    using System.IO;
    using System.Xml.Serialization;
    using LGSE;
    using LGSE.Entities;
    using LGSE.Helpers;
    using LGSE.Particles;
    using LGSE.ScreenManager;
    using LGSE.Screens;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Storage;

    #endregion


    /// <summary>
    /// The main Tree Screen
    /// </summary>
    class TreeScreen : MenuScreen
    {

        #region Fields

        /// <summary>
        /// Fields because UpdateText, LoadSettings and the save code rewrite their labels after
        /// construction; the other entries are locals.
        /// </summary>
        MenuEntry menuTopOfTree = new MenuEntry("Tree top: OFF");
        MenuEntry menuTinsel = new MenuEntry("Tinsel: OFF");
        MenuEntry menuRemoveAllDecorations = new MenuEntry("Clear tree");
        MenuEntry menuSave = new MenuEntry("Save");

        #endregion

        #region Constructor

        public TreeScreen()
            : base("Christmas Tree")
        {
            MenuEntry menuHide = new MenuEntry("Hide menu");
            MenuEntry menuLights = new MenuEntry("Lights");
            MenuEntry menuDecorations = new MenuEntry("Decorations");

            MenuEntries.Add(menuTopOfTree);
            MenuEntries.Add(menuTinsel);
            MenuEntries.Add(menuDecorations);
            MenuEntries.Add(menuLights);
            MenuEntries.Add(menuRemoveAllDecorations);
            MenuEntries.Add(menuHide);
            MenuEntries.Add(menuSave);

            menuTopOfTree.Selected += menuTopOfTree_Selected;
            menuTinsel.Selected += new EventHandler<PlayerIndexEventArgs>(menuTinsel_Selected);
            menuDecorations.Selected += menuDecorations_Selected;
            menuLights.Selected += new EventHandler<PlayerIndexEventArgs>(menuLights_Selected);
            menuRemoveAllDecorations.Selected += new EventHandler<PlayerIndexEventArgs>(menuRemoveAllDecorations_Selected);
            menuHide.Selected += new EventHandler<PlayerIndexEventArgs>(menuHide_Selected);
            menuSave.Selected += new EventHandler<PlayerIndexEventArgs>(menuSave_Selected);

            // Sets the tree top and tinsel labels from the current Settings, replacing the OFF
            // defaults.
            UpdateText();
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// When this Screen is removed
        /// </summary>
        /// <param name="playerIndex"></param>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Clears the looking-at flag and replaces Camera.LookAt with its offset from
            // Camera.Position before the base handling runs.
            MyGlobals.isLookingAt = false;
            Main.Camera.LookAt = Main.Camera.LookAt - Main.Camera.Position;
            base.OnCancel(playerIndex);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Updates the menu text
        /// </summary>
        void UpdateText()
        {
            // Values outside 0 to 4 match no case and leave the label as it was.
            switch (Settings.Tree.Tinsel)
            {
                case 0:
                    menuTinsel.Text = "Tinsel: OFF";
                    break;
                case 1:
                    menuTinsel.Text = "Tinsel: Silver";
                    break;
                case 2:
                    menuTinsel.Text = "Tinsel: Gold";
                    break;
                case 3:
                    menuTinsel.Text = "Tinsel: Red";
                    break;
                case 4:
                    menuTinsel.Text = "Tinsel: Green";
                    break;
            }

            switch (Settings.Tree.TreeTop)
            {
                case 0:
                    menuTopOfTree.Text = "Tree top: OFF";
                    break;
                case 1:
                    menuTopOfTree.Text = "Tree top: Angel";
                    break;
                case 2:
                    menuTopOfTree.Text = "Tree top: Star";
                    break;
            }
            // Any change routed through here marks the tree as unsaved again.
            menuSave.Text = "Save";
        }

        /// <summary>
        /// Saving...
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void menuSave_Selected(object sender, PlayerIndexEventArgs e)
        {
            // Saved blocks repeat saves until an edit resets the label; a save is also skipped
            // while MyGlobals.isSavingLoading is set.
            if (menuSave.Text == "Saved")
            {
                return;
            }
            if (MyGlobals.isSavingLoading)
            {
                return;
            }
            // Saving... shows only while SaveSettings runs on this call; it ends with Saved or a
            // failure label.
            menuSave.Text = "Saving...";
            SaveSettings();
        }
        /// <summary>
        /// Hide menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void menuHide_Selected(object sender, PlayerIndexEventArgs e)
        {
            Main.isMenuActive = true;
            Main.ScreenManager.AddScreen(new HideScreen(), GameHelper.ControllingPlayer.Value);
        }
        /// <summary>
        /// Remove all decorations
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void menuRemoveAllDecorations_Selected(object sender, PlayerIndexEventArgs e)
        {
            // null entries in Decorations are skipped; each other entry gets model -1 and a zero
            // position.
            foreach (Decoration deco in Settings.Tree.Decorations)
            {
                if (deco != null)
                {
                    deco.Model = -1;
                    deco.Position = new Vector3(0.0f, 0.0f, 0.0f);
                }
            }
            Settings.Tree.LightTypes = LightTypes.Off;
            Settings.Tree.Tinsel = 0;
            Settings.Tree.TreeTop = 0;
            // UpdateText shows the OFF labels and resets the Save label, since the tree changed.
            UpdateText();
        }
        /// <summary>
        /// Lights
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void menuLights_Selected(object sender, PlayerIndexEventArgs e)
        {
            // The Save label is reset on opening the child screen, whether or not anything is
            // changed there.
            Main.ScreenManager.AddScreen(new LightsScreen(), GameHelper.ControllingPlayer.Value);
            Main.isMenuActive = true;
            menuSave.Text = "Save";
        }
        /// <summary>
        /// Decorations
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void menuDecorations_Selected(object sender, PlayerIndexEventArgs e)
        {
            Main.ScreenManager.AddScreen(new DecorationsScreen(), GameHelper.ControllingPlayer.Value);
            // The camera target is moved for the decorations view along with the new screen.
            Main.Camera.SetTarget(new Vector3(1.204f, 2.070f, 0.074f), new Vector3(0.179f, -0.468f, -0.865f));
            Main.isMenuActive = true;
            menuSave.Text = "Save";
        }
        /// <summary>
        /// Tinsel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void menuTinsel_Selected(object sender, PlayerIndexEventArgs e)
        {
            // Cycles 0 to 4 and back to 0: Green (4) plus one wraps to OFF.
            Settings.Tree.Tinsel++;
            if (Settings.Tree.Tinsel > 4)
            {
                Settings.Tree.Tinsel = 0;
            }
            UpdateText();
        }
        /// <summary>
        /// Top of tree
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void menuTopOfTree_Selected(object sender, PlayerIndexEventArgs e)
        {
            // Presses are ignored until TransitionAlpha passes 40, as with FireplaceScreen's zoom
            // entry; tree top cycles 0, 1, 2 and back to 0.
            if (TransitionAlpha > 40)
            {
                Settings.Tree.TreeTop++;
                if (Settings.Tree.TreeTop > 2)
                {
                    Settings.Tree.TreeTop = 0;
                }
                UpdateText();
                menuSave.Text = "Save";
            }
        }

        /// <summary>
        /// Callback for the message box prompt
        /// </summary>
        /// <param name="ar"></param>
        private void reselectPromptCallback(IAsyncResult ar)
        {


        }

        /// <summary>
        /// Save settings
        /// </summary>
        void SaveSettings()
        {
            StorageContainer container = null;
            Stream stream = null;
            try
            {
                // Less than 1,000,000 bytes free with the Guide hidden shows an alert box
                // asynchronously and returns before anything is opened or written; the callback
                // does nothing.
                if (GameHelper.StorageDeviceManager.Device.FreeSpace < 1000000 && !Guide.IsVisible)
                {
                    Guide.BeginShowMessageBox("Warning", "You need to free up some space, the Storage Device requires at least 1 MB free space in order to save.", new[] { "Ok" }, 0, MessageBoxIcon.Alert, new AsyncCallback(reselectPromptCallback), null);

                    menuSave.Text = "Save failed (no space)";

                    return;
                }

                // OpenContainer gives a folder on the selected device; File.Create makes
                // Settings.xml in it, or overwrites it if present.
                container = GameHelper.StorageDeviceManager.Device.OpenContainer("myChristmas");

                stream = File.Create(Path.Combine(container.Path, "Settings.xml"));

                // GameSettings gathers the values to serialize; Tree carries the decorations,
                // lights, tinsel and tree top used by this screen.
                GameSettings gameSettings = new GameSettings();
                gameSettings.ClockChimes = Settings.ClockChimes;
                gameSettings.ClockSfx = Settings.ClockTickTock;
                gameSettings.FireVolume = Settings.FireVolume;
                gameSettings.MusicVolume = Settings.MusicVolume;
                gameSettings.SantasArrival = Settings.SantasArrival;
                gameSettings.Tree = Settings.Tree;
                gameSettings.DoNotDisturb = Settings.DoNotDisturb;

                XmlSerializer serializer = new XmlSerializer(typeof(GameSettings));

                serializer.Serialize(stream, gameSettings);
                // The stream is closed before the container is disposed, as the file lives inside
                // the container.
                stream.Close();

                container.Dispose();

                // The flag is cleared on both success and failure.
                MyGlobals.isSavingLoading = false;
                menuSave.Text = "Saved";
            }
            catch (Exception e)
            {
                // Only what was opened before the failure is closed; stream and container start
                // null so the checks can tell.
                if (stream != null)
                    stream.Close();
                if (container != null)
                    container.Dispose();
                MyGlobals.isSavingLoading = false;
                System.Diagnostics.Trace.WriteLine("Error saving: " + e);
                // A failed save leaves the label at Save failed, which does not block the next
                // try.
                menuSave.Text = "Save failed";
            }

        }
        /// <summary>
        /// Load settings
        /// </summary>
        public void LoadSettings()
        {

            // Same label mapping as UpdateText, but the Save label is left as it is.
            switch (Settings.Tree.TreeTop)
            {
                case 0:
                    menuTopOfTree.Text = "Tree top: OFF";
                    break;
                case 1:
                    menuTopOfTree.Text = "Tree top: Angel";
                    break;
                case 2:
                    menuTopOfTree.Text = "Tree top: Star";
                    break;
            }

            switch (Settings.Tree.Tinsel)
            {
                case 0:
                    menuTinsel.Text = "Tinsel: OFF";
                    break;
                case 1:
                    menuTinsel.Text = "Tinsel: Silver";
                    break;
                case 2:
                    menuTinsel.Text = "Tinsel: Gold";
                    break;
                case 3:
                    menuTinsel.Text = "Tinsel: Red";
                    break;
                case 4:
                    menuTinsel.Text = "Tinsel: Green";
                    break;
            }

        }
        #endregion
    }
}
