/*
 * Drives the game from Press Start into the room and checks each feature's menus: which screen is
 * on top, where the camera is sent, what the frame shows and which values change. Each test starts
 * a Play, whose room opens on the fireplace, presses buttons that each get a second of frames, and
 * asserts on Main's static state.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace myChristmas.Tests
{
    public class RoomTests
    {
        /// <summary>The caption that the highlight is on.</summary>
        static MenuText Highlighted { get { return Main.mainScene.menuTextList.Single(m => m.isSelected); } }

        /// <summary>
        /// Vector3 equality is exact, so expected values must be the very floats the game stores,
        /// such as a caption's own camera fields.
        /// </summary>
        static void AssertCamera(Vector3 position, Vector3 lookAt)
        {
            Assert.Equal(position, Main.Camera.TargetPosition);
            Assert.Equal(lookAt, Main.Camera.TargetLookAtPosition);
        }

        [Fact]
        public void RoomStepsThroughTheFeaturesAndOpensEachMenu() { Isolated.Run(Room); }

        static void Room()
        {
            Play play = new Play().Start();
            // Two lefts from the fireplace reach About, feature 0; the loop then walks the
            // features in enum order, and screens[i] is the screen that A opens on feature i.
            play.Press(Buttons.DPadLeft, Buttons.DPadLeft);
            string[] screens = { "AboutScreen", "ClockScreen", "FireplaceScreen", "TreeScreen", "MusicScreen", "DoorScreen" };
            for (int i = 0; i < 6; i++)
            {
                Assert.Equal((Feature)i, Main.mainScene.highlightedFeature);
                MenuText caption = Highlighted;
                AssertCamera(caption.cameraSelectedPosition, caption.cameraSelectedLookAt);
                play.Press(Buttons.A);
                Assert.Equal(screens[i], play.Top.GetType().Name);
                AssertCamera(caption.cameraCloseUp, caption.cameraCloseUpLookAt);
                play.Press(Buttons.B);
                // The camera is checked only once the screen manager holds no screens, after the
                // menu has fully left.
                play.Until(() => Main.ScreenManager.GetScreens().Length == 0);
                AssertCamera(caption.cameraSelectedPosition, caption.cameraSelectedLookAt);
                // On the last pass this presses right on the door, where the highlight stays.
                play.Press(Buttons.DPadRight);
            }
        }

        [Fact]
        public void HighlightStopsAtBothEndsAndWaitsForOpenMenus() { Isolated.Run(Ends); }

        static void Ends()
        {
            Play play = new Play().Start();
            play.Press(Buttons.LeftThumbstickLeft);
            Assert.Equal(Feature.Clock, Main.mainScene.highlightedFeature);
            // The first left reaches About; the second finds nothing further left and changes
            // nothing.
            play.Press(Buttons.DPadLeft, Buttons.DPadLeft);
            Assert.Equal(Feature.About, Main.mainScene.highlightedFeature);
            play.Press(Buttons.LeftThumbstickRight);
            Assert.Equal(Feature.Clock, Main.mainScene.highlightedFeature);
            // Five rights from the clock: fireplace, tree, music, door, then one that stays on the
            // door.
            play.Press(Buttons.DPadRight, Buttons.DPadRight, Buttons.DPadRight, Buttons.DPadRight, Buttons.DPadRight);
            Assert.Equal(Feature.Door, Main.mainScene.highlightedFeature);
            Assert.Equal(Highlighted.cameraSelectedLookAt, Main.Camera.TargetLookAtPosition);
            // With the door's menu open, left leaves the highlight where it is.
            play.Press(Buttons.A, Buttons.DPadLeft);
            Assert.Equal(Feature.Door, Main.mainScene.highlightedFeature);
        }

        [Fact]
        public void FireplaceMovesCloserSetsTheVolumeAndHidesTheMenu() { Isolated.Run(Fireplace); }

        static void Fireplace()
        {
            Play play = new Play().Start();
            // The second A picks the menu's top item, the zoom screen with its own camera target.
            play.Press(Buttons.A, Buttons.A);
            Assert.Equal("FireplaceZoomScreen", play.Top.GetType().Name);
            AssertCamera(new Vector3(0.181f, 0.466f, -1.81f), new Vector3(-0.025f, -0.067f, -0.997f));
            play.Press(Buttons.B);
            Assert.Equal("FireplaceScreen", play.Top.GetType().Name);
            AssertCamera(new Vector3(0.154f, 0.917f, 1.202f), new Vector3(0, 0.1f, -0.994f));
            // One step from the 35% default gives 40%; the sound's volume is compared to three
            // decimal places.
            play.Press(Buttons.DPadDown, Buttons.A);
            Assert.Contains("Fire volume: 40%", play.Screen);
            Assert.Equal(0.4f, Main.sfxFireInstance.Volume, 3);
            play.Press(Buttons.DPadDown, Buttons.A);
            Assert.Equal("HideScreen", play.Top.GetType().Name);
            Assert.DoesNotContain("Fire volume", play.Screen);
            play.Press(Buttons.B);
            Assert.Contains("Fire volume: 40%", play.Screen);
            play.Press(Buttons.B);
            play.Until(() => Main.ScreenManager.GetScreens().Length == 0);
            AssertCamera(Highlighted.cameraSelectedPosition, Highlighted.cameraSelectedLookAt);
        }

        [Fact]
        public void FireVolumeStepsBy5PercentAndWrapsToOff() { Isolated.Run(FireVolume); }

        static void FireVolume()
        {
            Play play = new Play().Start();
            play.Press(Buttons.A, Buttons.DPadDown);
            Assert.Contains("Fire volume: 35%", play.Screen);
            List<string> labels = new List<string>();
            for (int i = 0; i < 15; i++)
            {
                play.Press(Buttons.A);
                // Cuts the volume line at " [" to keep only caption and value; Single fails if the
                // frame shows none or two such lines.
                labels.Add(play.Screen.Split('\n').Single(l => l.StartsWith("Fire volume")).Split(" [")[0]);
                // Press 14 goes past 100% to OFF, where the sound must be silent; press 15 wraps
                // to 5%.
                if (i == 13)
                    Assert.Equal(0f, Main.sfxFireInstance.Volume);
            }
            string[] expected = { "40%", "45%", "50%", "55%", "60%", "65%", "70%", "75%", "80%", "85%", "90%", "95%", "100%", "OFF", "5%" };
            Assert.Equal(expected.Select(v => "Fire volume: " + v), labels);
            // Reopening the menu still shows 5%, so the value outlives the menu.
            play.Press(Buttons.B, Buttons.B, Buttons.A);
            Assert.Contains("Fire volume: 5%", play.Screen);
        }

        [Fact]
        public void AboutShowsTheCreditsAndCyclesThePages() { Isolated.Run(About); }

        static void About()
        {
            Play play = new Play().Start();
            play.Press(Buttons.DPadLeft, Buttons.DPadLeft, Buttons.A, Buttons.A);
            Assert.Equal("CreditsScreen", play.Top.GetType().Name);
            Assert.Contains("Menu/About/Credits_Overlay", play.Screen);
            Assert.Equal(MusicState.CreditsMenu, Main.MusicState);
            play.Press(Buttons.B);
            Assert.Equal("AboutScreen", play.Top.GetType().Name);
            Assert.DoesNotContain("Credits_Overlay", play.Screen);
            AssertCamera(Highlighted.cameraCloseUp, Highlighted.cameraCloseUpLookAt);
            Assert.Equal(MusicState.MusicMenu, Main.MusicState);

            play.Press(Buttons.DPadDown, Buttons.A);
            Assert.Equal("MoreStuffScreen", play.Top.GetType().Name);
            // ContentManager returns its cached asset for a name already loaded, so this is the
            // effect the game draws and its texture follows the page shown.
            Effect page = Main.ScreenManager.Game.Content.Load<Model>("Menu/About/MyFishtank").Meshes[0].Effects[0];
            List<string> pages = new List<string>();
            for (int i = 0; i < 4; i++)
            {
                pages.Add(((BasicEffect)page).Texture.Name);
                play.Press(Buttons.A);
            }
            // Three pages, then the first one again.
            Assert.Equal(new[] { "Rockets", "Fishtank", "Facebook", "Rockets" }.Select(p => "Menu/About/AboutPage" + p), pages);
            play.Press(Buttons.B);
            Assert.Equal("AboutScreen", play.Top.GetType().Name);
            AssertCamera(Highlighted.cameraCloseUp, Highlighted.cameraCloseUpLookAt);
        }

        [Fact]
        public void TrialOffersThePurchaseAndLocksAfterSevenMinutes() { Isolated.Run(Trial); }

        static void Trial()
        {
            Play play = new Play().Start();
            Assert.Contains("unlock full version", play.Screen);
            play.Press(Buttons.Y);
            Assert.True(Guide.IsVisible);
            Assert.Contains("Marketplace", ConsoleController.Look());
            play.Press(Buttons.B, Buttons.A);
            Assert.Equal("FireplaceScreen", play.Top.GetType().Name);
            // Waits up to 7 * 60 seconds of unpaced frames (25200) for the lock text; B and Y then
            // keep the lock and the menu, and Y opens the Guide.
            play.Until(() => play.Screen == "FullVersion", 7 * 60);
            play.Press(Buttons.B, Buttons.Y);
            Assert.Equal("FullVersion", play.Screen);
            Assert.Equal("FireplaceScreen", play.Top.GetType().Name);
            Assert.True(Guide.IsVisible);
        }

        [Fact]
        public void FullVersionHasNoPurchaseOffer() { Isolated.Run(FullVersion); }

        static void FullVersion()
        {
            // Without the trial simulation, Y neither offers the purchase nor opens the Guide.
            Play play = new Play(fullVersion: true).Start();
            play.Press(Buttons.Y);
            Assert.DoesNotContain("unlock full version", play.Screen);
            Assert.False(Guide.IsVisible);
        }
    }
}
