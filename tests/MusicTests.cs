/*
 * Tests the music screen, the My Music player and the door screen by pressing through them in a
 * Play session. Open starts the game in the room and moves right from the fireplace the given
 * number of times before pressing A. Two steps reach the music screen and three reach the door
 * screen. Results are read from the top screen's type name, the screen text, Settings,
 * MediaPlayer's queue, volume and state, the Guide and the logged output. Offer is true while the
 * Guide shows a Marketplace purchase, which the trial gets for locked features.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace myChristmas.Tests
{
    public class MusicTests
    {
        /// <summary>
        /// The carols in menu order. The one at position i, counting from 0, plays as Music/(i +
        /// 1), so Away in a manger is Music/1.
        /// </summary>
        static readonly string[] Carols = { "Away in a manger", "Hark the herald angels sing", "Joy to the world", "Little town of Bethlehem",
            "O come all ye faithful", "Oh holy night", "Silent night", "The first Noel", "We wish you a merry Christmas", "What child is this" };

        /// <summary>Into the room, then right from the fireplace to the feature and A.</summary>
        static Play Open(Play play, int rights)
        {
            // Start is called here, so callers pass a Play that has not been started.
            play.Start();
            for (int i = 0; i < rights; i++)
                play.Press(Buttons.DPadRight);
            play.Press(Buttons.A);
            return play;
        }

        static string Song { get { return MediaPlayer.Queue.ActiveSong.Name; } }

        static bool Offer { get { return Guide.IsVisible && ConsoleController.Look().Contains("Marketplace: "); } }

        [Fact]
        public void MusicMenuPlaysCarolsSetsVolumeLooksOutsideAndHides() { Isolated.Run(MusicMenuBody); }

        static void MusicMenuBody()
        {
            Play play = Open(new Play(fullVersion: true), 2);
            Assert.Equal("MusicScreen", play.Top.GetType().Name);
            // A opens the carol list, then Down and A play the second carol, Music/2.
            play.Press(Buttons.A, Buttons.DPadDown, Buttons.A);
            foreach (string carol in Carols)
                Assert.Contains(carol, play.Screen);
            Assert.DoesNotContain("(locked)", play.Screen);
            Assert.Equal("Music/2", Song);
            play.Press(Buttons.DPadUp, Buttons.A);
            Assert.Equal("Music/1", Song);
            // The playing carol's line carries a green colour suffix.
            Assert.Contains("Away in a manger [{R:0 G:128 B:0 A:255}]", play.Screen);
            // B returns to the music menu, whose third item steps the volume. One step from the
            // default gives 30% and switches the music state to MusicMenu.
            play.Press(Buttons.B, Buttons.DPadDown, Buttons.DPadDown, Buttons.A);
            Assert.Equal(MusicState.MusicMenu, Main.MusicState);
            Assert.Equal(0.3f, Settings.MusicVolume, 4);
            Assert.Contains("Music volume: 30%", play.Screen);
            // The next two items open LookOutsideScreen and HideScreen. Hide takes the menu away,
            // and B comes back to MusicScreen with the menu inactive.
            play.Press(Buttons.DPadDown, Buttons.A);
            Assert.Equal("LookOutsideScreen", play.Top.GetType().Name);
            play.Press(Buttons.B, Buttons.DPadDown, Buttons.A);
            Assert.Equal("HideScreen", play.Top.GetType().Name);
            Assert.DoesNotContain("Look outside", play.Screen);
            play.Press(Buttons.B);
            Assert.Equal("MusicScreen", play.Top.GetType().Name);
            Assert.False(Main.isMenuActive);
        }

        [Fact]
        public void TrialPlaysThreeCarolsAndOffersThePurchaseForTheRest() { Isolated.Run(TrialCarolsBody); }

        static void TrialCarolsBody()
        {
            Play play = Open(new Play(), 2);
            play.Press(Buttons.A, Buttons.DPadUp);
            for (int i = 0; i < 10; i++)
            {
                string before = Song;
                play.Press(Buttons.A);
                // The carols free in the trial sit at positions 0, 6 and 9: Away in a manger,
                // Silent night and What child is this. Any other carol brings up the purchase
                // offer and leaves the song as it was, and B closes the offer before moving down.
                bool plays = i == 0 || i == 6 || i == 9;
                Assert.Equal(!plays, Offer);
                Assert.Equal(plays ? "Music/" + (i + 1) : before, Song);
                if (!plays)
                    play.Press(Buttons.B);
                play.Press(Buttons.DPadDown);
            }
            // Locked carols are marked as such in the list.
            Assert.Contains("Hark the herald angels sing (locked)", play.Screen);
            // In the trial the My Music item also offers the purchase and does not switch to
            // custom music.
            play.Press(Buttons.B, Buttons.DPadDown, Buttons.A);
            Assert.True(Offer);
            Assert.NotEqual(MusicState.CustomMusic, Main.MusicState);
        }

        [Fact]
        public void MusicVolumeStepsByFivePercentAndWrapsToOff() { Isolated.Run(MusicVolumeBody); }

        static void MusicVolumeBody()
        {
            Play play = Open(new Play(), 2);
            play.Press(Buttons.DPadDown, Buttons.DPadDown);
            // The volume starts at 25%, and each A adds five up to 100, then turns the music off
            // at 0 and climbs again. The loop stops before 25, after 20 presses: 30 to 100, OFF,
            // then 5 to 20.
            for (int percent = 30; percent != 25; percent = percent == 100 ? 0 : percent + 5)
            {
                play.Press(Buttons.A);
                // At 0 the screen says OFF. The setting and MediaPlayer's volume follow each step
                // as a fraction, 30% as 0.3.
                Assert.Contains("Music volume: " + (percent == 0 ? "OFF" : percent + "%"), play.Screen);
                Assert.Equal(percent / 100f, Settings.MusicVolume, 4);
                Assert.Equal(percent / 100f, MediaPlayer.Volume, 4);
            }
        }

        [Fact]
        public void PlayMyMusicShufflesTheFolderAndShouldersSkip() { Isolated.Run(PlayMyMusicBody); }

        static void PlayMyMusicBody()
        {
            // A fresh folder under the temp path gets three empty .mp3 files named for the songs.
            // Its path is put in XNA_MUSIC_FOLDER before the game starts, and My Music is expected
            // to play exactly these three.
            string folder = Path.Combine(Path.GetTempPath(), "myChristmas-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string[] songs = { "Carol A", "Carol B", "Carol C" };
            foreach (string song in songs)
                File.WriteAllBytes(Path.Combine(folder, song + ".mp3"), new byte[0]);
            Environment.SetEnvironmentVariable("XNA_MUSIC_FOLDER", folder);
            try
            {
                Play play = Open(new Play(fullVersion: true), 2);
                // Down and A on the music menu open My Music, which is already shuffled and
                // playing when checked.
                play.Press(Buttons.DPadDown, Buttons.A);
                Assert.Equal("MyMusicScreen", play.Top.GetType().Name);
                Assert.Equal(MusicState.CustomMusic, Main.MusicState);
                Assert.True(MediaPlayer.IsShuffled);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Assert.Contains("Selected Device", play.Screen);
                string[] heard = new string[3];
                // RightShoulder skips twice, so three songs are heard. Sorted, they equal the
                // three names, so each played once in some shuffled order. LeftShoulder then goes
                // back to the second one heard.
                for (int i = 0; i < 3; i++)
                {
                    heard[i] = Song;
                    if (i < 2)
                        play.Press(Buttons.RightShoulder);
                }
                Assert.Equal(songs, heard.OrderBy(s => s));
                play.Press(Buttons.LeftShoulder);
                Assert.Equal(heard[1], Song);
            }
            finally
            {
                // The variable is removed and the folder deleted with its files even when an
                // assertion fails.
                Environment.SetEnvironmentVariable("XNA_MUSIC_FOLDER", null);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void DoorTogglesDoNotDisturbSendsAMessageAndExitsOnYes() { Isolated.Run(DoorBody); }

        static void DoorBody()
        {
            Play play = Open(new Play(), 3);
            // Exiting is recorded here to tell the confirmed exit from the declined one.
            bool exited = false;
            play.Game.Exiting += delegate { exited = true; };
            // The door screen's second item toggles Do not disturb, first on and then off, and the
            // next item opens the Guide to compose a message.
            play.Press(Buttons.DPadDown, Buttons.A);
            Assert.True(Settings.DoNotDisturb);
            Assert.Contains("Do not disturb is on", play.Screen);
            play.Press(Buttons.A);
            Assert.False(Settings.DoNotDisturb);
            Assert.Contains("Do not disturb is off", play.Screen);
            play.Press(Buttons.DPadDown, Buttons.A);
            Assert.Contains("Compose Message: ", ConsoleController.Look());
            // B closes the Guide, and the last item asks for confirmation. Down and A pick the
            // second answer, which neither exits nor leaves the Guide open. A then reopens the
            // question, and A on its first answer exits.
            play.Press(Buttons.B, Buttons.DPadDown, Buttons.A);
            Assert.Contains("Are you sure you want to exit?", ConsoleController.Look());
            play.Press(Buttons.DPadDown, Buttons.A);
            Assert.False(exited || Guide.IsVisible);
            play.Press(Buttons.A, Buttons.A);
            Assert.True(exited);
        }

        [Fact]
        public void SendChristmasMessageWarnsGuestsOfflineAndMissingGamers() { Isolated.Run(WarningsBody); }

        static void WarningsBody()
        {
            Play play = Open(new Play(), 3);
            // Two steps down select the message item.
            play.Press(Buttons.DPadDown, Buttons.DPadDown);
            SignedInGamer gamer = Gamer.SignedInGamers[PlayerIndex.One];
            var profiles = new (bool guest, bool live, PlayerIndex pad, string warning)[]
            {
                (true, true, PlayerIndex.One, "Sorry, but Signed-in Gamer does not support sending messages"),
                (false, false, PlayerIndex.One, "Only Signed-in Gamers can send messages"),
                (false, true, PlayerIndex.Two, "Sorry, but a Signed-in Gamer is required to send messages"),
            };
            foreach (var profile in profiles)
            {
                // The signed-in gamer on pad One gets its three properties set through reflection
                // before each press. Every row sets all three, so nothing carries over from the
                // row before.
                typeof(SignedInGamer).GetProperty("IsGuest").SetValue(gamer, profile.guest);
                typeof(SignedInGamer).GetProperty("IsSignedInToLive").SetValue(gamer, profile.live);
                typeof(SignedInGamer).GetProperty("PlayerIndex").SetValue(gamer, profile.pad);
                // Each profile draws its own warning in the Guide, and B closes it back to the
                // door screen.
                play.Press(Buttons.A);
                Assert.Contains("Warning: " + profile.warning, ConsoleController.Look());
                play.Press(Buttons.B);
                Assert.False(Guide.IsVisible);
                Assert.Equal("DoorScreen", play.Top.GetType().Name);
            }
        }
    }
}
