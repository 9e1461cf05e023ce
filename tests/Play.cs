using System;
using System.IO;
using System.Linq;
using System.Threading;
using LGSE.ScreenManager;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace myChristmas.Tests
{
    /// <summary>
    /// Plays the game as Program starts it, one unpaced frame at a time, through the console controller.
    /// </summary>
    sealed class Play
    {
        public readonly string Storage = Path.Combine(Path.GetTempPath(), "myChristmas-tests", Guid.NewGuid().ToString("N"));
        public readonly Main Game;

        public Play(bool fullVersion = false)
        {
            Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", Storage);
            if (fullVersion)
                Guide.SimulateTrialMode = false;
            Game = new Main();
        }

        public string SettingsFile { get { return Path.Combine(Storage, "myChristmas", "Settings.xml"); } }

        public string Screen { get { return string.Join("\n", ConsoleController.LastFrame); } }

        public GameScreen Top { get { return Main.ScreenManager.GetScreens().Last(); } }

        public void Seconds(double seconds)
        {
            for (int i = 0; i < seconds * 60; i++)
                Game.RunOneFrame();
        }

        /// <summary>Each button is held for a frame, then the game gets a second to answer it.</summary>
        public void Press(params Buttons[] buttons)
        {
            foreach (Buttons button in buttons)
            {
                ConsoleController.Press(button);
                Seconds(1);
            }
        }

        public void Until(Func<bool> done, double seconds = 30)
        {
            for (int i = 0; i < seconds * 60 && !done(); i++)
                Game.RunOneFrame();
            Assert.True(done(), "timed out; the screen shows:\n" + Screen);
        }

        /// <summary>Through the loading screen and "Press Start" into the room.</summary>
        public Play Start()
        {
            Loaded(() => Screen.Contains("Menu/Press_Start"));
            Press(Buttons.Start);
            Loaded(() => !Main.isShowingStartMenu);
            Seconds(2);
            return this;
        }

        /// <summary>Content and settings load on threads of their own, in real time: frames are paced while they do.</summary>
        public void Loaded(Func<bool> done)
        {
            for (int i = 0; i < 3000 && !done(); i++)
            {
                Game.RunOneFrame();
                Thread.Sleep(10);
            }
            Assert.True(done(), "timed out; the screen shows:\n" + Screen);
        }
    }
}
