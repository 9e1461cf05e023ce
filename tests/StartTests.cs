/*
 * Checks the first start: a settings file is written into Play's storage root before any frame,
 * then the loading screen, Press Start and the room follow. The file's values replace the defaults
 * only after Start has picked a controller and storage. The assembly attribute runs the tests one
 * at a time, as they share Main's static state.
 */
using System.IO;
using System.Xml.Serialization;
using LGSE.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace myChristmas.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheRoomWithTheFireplaceHighlighted() { Isolated.Run(Start); }

        static void Start()
        {
            Play play = new Play();
            Directory.CreateDirectory(Path.GetDirectoryName(play.SettingsFile));
            using (FileStream file = File.Create(play.SettingsFile))
                new XmlSerializer(typeof(GameSettings)).Serialize(file, new GameSettings { FireVolume = 0.5f, MusicVolume = 0.25f, ClockSfx = true, DoNotDisturb = true });
            play.Game.RunOneFrame();
            play.Loaded(() => play.Screen.Contains("Menu/Loading"));
            play.Loaded(() => play.Screen.Contains("Menu/Press_Start"));
            // Still the 35% default here; the file's 0.5 is read only after Start.
            Assert.Equal(0.35f, Settings.FireVolume);
            play.Press(Buttons.Start);
            play.Loaded(() => !Main.isShowingStartMenu);
            play.Seconds(2);
            Assert.Equal(PlayerIndex.One, GameHelper.ControllingPlayer);
            Assert.NotNull(GameHelper.StorageDeviceManager.Device);
            Assert.Equal(0.5f, Settings.FireVolume);
            Assert.True(Settings.DoNotDisturb);
            Assert.Equal(Feature.Fireplace, Main.mainScene.highlightedFeature);
            string look = ConsoleController.Look();
            // ClockSfx was saved as true.
            Assert.Contains("Menu/Avatar_Fire", look);
            Assert.Contains("Ticking_Clock", look);
        }
    }
}
