/*
 * Plays the tree's menus (tree top, tinsel, lights, decorations, save, hide and clear) and checks
 * Settings.Tree, the saved settings file and the frame text. Tree brings each test to the tree
 * menu, whose highlight starts on the tree top, with Save above it and tinsel, decorations and
 * lights below in that order. Hang picks an ornament in the box, waits two seconds for the camera
 * and hangs it. Load reads the file back with the same XmlSerializer type, and Near allows a small
 * float error.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace myChristmas.Tests
{
    public class TreeTests
    {
        /// <summary>From the room (fireplace highlighted) to the tree's menu.</summary>
        static Play Tree()
        {
            Play play = new Play().Start();
            play.Press(Buttons.DPadRight, Buttons.A);
            Assert.Equal("TreeScreen", play.Top.GetType().Name);
            return play;
        }

        static GameSettings Load(string file)
        {
            using (Stream stream = File.OpenRead(file))
                return (GameSettings)new XmlSerializer(typeof(GameSettings)).Deserialize(stream);
        }

        static void Near(Vector3 expected, Vector3 actual)
        {
            // A squared length under 1e-8 means the two points are less than 1e-4 apart.
            Assert.True((expected - actual).LengthSquared() < 1e-8f, expected + " != " + actual);
        }

        /// <summary>Enters the decorations from the tree menu and hangs the ornament picked by the box moves.</summary>
        static void Hang(Play play, params Buttons[] boxMoves)
        {
            play.Press(Buttons.DPadDown, Buttons.DPadDown, Buttons.A);
            Assert.Equal("DecorationsScreen", play.Top.GetType().Name);
            play.Press(boxMoves);
            play.Press(Buttons.A);
            // Two seconds let the camera reach the first spot; an A before then hangs nothing, as
            // the decorations test shows.
            play.Seconds(2);
            play.Press(Buttons.A);
        }

        [Fact]
        public void TreeTopTinselSaveHideAndClear() { Isolated.Run(TreeTopTinselSaveHideAndClearBody); }

        static void TreeTopTinselSaveHideAndClearBody()
        {
            Play play = Tree();
            // Each A steps the value once from OFF (0): two presses give 2, shown as Star.
            play.Press(Buttons.A, Buttons.A);
            Assert.Contains("Tree top: Star", play.Screen);
            play.Press(Buttons.DPadDown, Buttons.A, Buttons.A);
            Assert.Contains("Tinsel: Gold", play.Screen);
            Assert.Equal(2, Settings.Tree.TreeTop);
            Assert.Equal(2, Settings.Tree.Tinsel);

            play.Press(Buttons.DPadUp, Buttons.DPadUp, Buttons.A);
            Assert.Contains("Saved", play.Screen);
            GameSettings saved = Load(play.SettingsFile);
            Assert.Equal(2, saved.Tree.TreeTop);
            Assert.Equal(2, saved.Tree.Tinsel);
            // A change after "Saved" (tinsel) makes Save write again.
            play.Press(Buttons.DPadDown, Buttons.DPadDown, Buttons.A, Buttons.DPadUp, Buttons.DPadUp, Buttons.A);
            Assert.Contains("Saved", play.Screen);
            // Tinsel one step past Gold is 3 in the rewritten file.
            Assert.Equal(3, Load(play.SettingsFile).Tree.Tinsel);

            // Up from Save reaches the hide item; its screen leaves the menu text out of the frame
            // until B pops it.
            play.Press(Buttons.DPadUp, Buttons.A);
            Assert.Equal("HideScreen", play.Top.GetType().Name);
            Assert.DoesNotContain("Christmas Tree", play.Screen);
            play.Press(Buttons.B);
            Assert.Contains("Christmas Tree", play.Screen);

            // Lights are set directly so that the clear can be seen to turn them off along with
            // the tree top and the tinsel.
            Settings.Tree.LightTypes = LightTypes.Alternating;
            play.Press(Buttons.DPadUp, Buttons.A);
            Assert.Equal(0, Settings.Tree.TreeTop);
            Assert.Equal(0, Settings.Tree.Tinsel);
            Assert.Equal(LightTypes.Off, Settings.Tree.LightTypes);
            Assert.Contains("Tree top: OFF", play.Screen);
            Assert.Contains("Tinsel: OFF", play.Screen);
        }

        [Fact]
        public void LightsStyleAndColours() { Isolated.Run(LightsStyleAndColoursBody); }

        static void LightsStyleAndColoursBody()
        {
            Play play = Tree();
            play.Press(Buttons.DPadDown, Buttons.DPadDown, Buttons.DPadDown, Buttons.A);
            Assert.Equal("LightsScreen", play.Top.GetType().Name);
            // Style one step, colour one one step, colour two two steps, colour three three steps,
            // each row reached with a down.
            play.Press(Buttons.A, Buttons.DPadDown, Buttons.A, Buttons.DPadDown, Buttons.A, Buttons.A, Buttons.DPadDown, Buttons.A, Buttons.A, Buttons.A);
            Assert.Equal(LightTypes.Slow_pulse, Settings.Tree.LightTypes);
            Assert.Equal(LightColor.Orange, Settings.Tree.LightColor1);
            Assert.Equal(LightColor.Blue, Settings.Tree.LightColor2);
            Assert.Equal(LightColor.Light_blue, Settings.Tree.LightColor3);
            foreach (string label in new[] { "Lights style: Slow pulse", "Lights color one: Orange", "Lights color two: Blue", "Lights color three: Light blue" })
                Assert.Contains(label, play.Screen);
            play.Press(Buttons.B);
            Assert.Equal("TreeScreen", play.Top.GetType().Name);
        }

        [Fact]
        public void LightCyclesWrap() { Isolated.Run(LightCyclesWrapBody); }

        static void LightCyclesWrapBody()
        {
            Play play = Tree();
            play.Press(Buttons.DPadDown, Buttons.DPadDown, Buttons.DPadDown, Buttons.A);
            // Readers for the style and the three colours, in menu order, so each loop pass
            // matches the row selected.
            System.Func<int>[] values = { () => (int)Settings.Tree.LightTypes, () => (int)Settings.Tree.LightColor1, () => (int)Settings.Tree.LightColor2, () => (int)Settings.Tree.LightColor3 };
            foreach (System.Func<int> value in values)
            {
                int start = value();
                string seen = "";
                for (int i = 0; i < 7; i++)
                {
                    // Pressed directly with six frames between, instead of Play.Press's sixty.
                    ConsoleController.Press(Buttons.A);
                    play.Seconds(0.1);
                    // Each value is 0 to 6, a single digit, so the digits form a string; from 5
                    // the expected string is "6012345".
                    seen += value();
                }
                // Seven steps from any value pass every member once, wrapping after the last (Color_cycle, Green).
                Assert.Equal(string.Concat(Enumerable.Range(1, 7).Select(i => (start + i) % 7)), seen);
                ConsoleController.Press(Buttons.DPadDown);
                play.Seconds(0.1);
            }
            // Full cycles end where they began, so the style started Off and colour one Red.
            Assert.Contains("Lights style: Off", play.Screen);
            Assert.Contains("Lights color one: Red", play.Screen);
        }

        [Fact]
        public void DecorationsHangMoveAndBack() { Isolated.Run(DecorationsHangMoveAndBackBody); }

        static void DecorationsHangMoveAndBackBody()
        {
            Play play = Tree();
            // Right from the first box spot picks ornament 1 for slot 0.
            Hang(play, Buttons.DPadRight);
            Assert.Equal(1, Settings.Tree.Decorations[0].Model);
            Near(new Vector3(2.966f, 1.65f, -1.296f), Settings.Tree.Decorations[0].Position);
            Assert.Contains("Decoration_Place", ConsoleController.Look());
            // Right moves to another spot on the tree, and A hangs the same ornament again into
            // slot 1; slot 2 stays empty (-1).
            play.Press(Buttons.DPadRight);
            play.Seconds(1);
            play.Press(Buttons.A);
            Assert.Equal(1, Settings.Tree.Decorations[1].Model);
            Near(new Vector3(2.786f, 1.3f, -1.345f), Settings.Tree.Decorations[1].Position);
            Assert.Equal(-1, Settings.Tree.Decorations[2].Model);

            // Back in the box, the next ornament: A before the camera has reached a spot hangs nothing.
            play.Press(Buttons.B, Buttons.DPadRight);
            ConsoleController.Press(Buttons.A);
            play.Seconds(0.1);
            ConsoleController.Press(Buttons.A);
            play.Seconds(0.1);
            Assert.Equal(1, Settings.Tree.Decorations[1].Model);
            Assert.Equal(-1, Settings.Tree.Decorations[2].Model);

            // B leaves the spot view for the box screen with isLookingAt false, and a second B
            // reaches the tree menu with isMenuActive false.
            play.Press(Buttons.B);
            Assert.Equal("DecorationsScreen", play.Top.GetType().Name);
            Assert.False(MyGlobals.isLookingAt);
            play.Press(Buttons.B);
            Assert.Equal("TreeScreen", play.Top.GetType().Name);
            Assert.False(Main.isMenuActive);

            // Two downs from the decorations item reach an item whose A empties every slot.
            play.Press(Buttons.DPadDown, Buttons.DPadDown, Buttons.A);
            Assert.True(Settings.Tree.Decorations.All(d => d.Model == -1));
        }

        [Fact]
        public void DecorationBoxGridBoundsAndTrialLimit() { Isolated.Run(DecorationBoxGridBoundsAndTrialLimitBody); }

        static void DecorationBoxGridBoundsAndTrialLimitBody()
        {
            Play play = Tree();
            // 4 wide, 3 high: 0 -> 8 (down stays on the bottom row) -> 0 -> 3 (up stays on the top row) -> 4.
            Hang(play, Buttons.DPadLeft, Buttons.DPadDown, Buttons.DPadDown, Buttons.DPadDown, Buttons.DPadUp, Buttons.DPadUp,
                Buttons.DPadRight, Buttons.DPadRight, Buttons.DPadRight, Buttons.DPadUp, Buttons.DPadRight);
            // The moves end on box index 4, and no offer is shown for it.
            Assert.Equal(4, Settings.Tree.Decorations[0].Model);
            Assert.DoesNotContain("Marketplace", ConsoleController.Look());

            // Past the right end (11) the purchase is offered in trial; back six is the sixth ornament, the last one free.
            play.Press(Enumerable.Repeat(Buttons.DPadRight, 8).Prepend(Buttons.B).Append(Buttons.A).ToArray());
            Assert.Contains("Marketplace", ConsoleController.Look());
            play.Press(Enumerable.Repeat(Buttons.DPadLeft, 6).Prepend(Buttons.B).Append(Buttons.A).ToArray());
            play.Seconds(2);
            play.Press(Buttons.A);
            Assert.Equal(5, Settings.Tree.Decorations[0].Model);
            // One more right, ornament 6, is past the free ones and opens the Guide.
            play.Press(Buttons.B, Buttons.DPadRight, Buttons.A);
            Assert.True(Guide.IsVisible);
        }
    }
}
