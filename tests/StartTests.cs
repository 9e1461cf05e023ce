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
            play.Until(() => play.Screen.Contains("Menu/Press_Start"));
            play.Press(Buttons.Start);
            play.Until(() => !Main.isShowingStartMenu);
            play.Seconds(2);
            System.Console.WriteLine(play.Screen);
            Assert.Equal(Feature.Fireplace, Main.mainScene.highlightedFeature);
            string look = ConsoleController.Look();
            Assert.Contains("Menu/Avatar_Fire", look);
            Assert.Contains("Ticking_Clock", look);
        }
    }
}
