/*
 * Drives the grandfather clock through a Play session by button presses. It then checks the
 * results on screen, in the camera target, in Settings, in sound and music state and in the output
 * that ConsoleController.Look returns. Each Fact hands a static body to Isolated.Run, which loads
 * this assembly afresh into a collectible load context, invokes the body by name there and unloads
 * it afterwards, so the game's static state starts new for every test. Tests that depend on the
 * wall clock use ArriveNow to set Santa's arrival to the current minute. Others use SetHour to
 * move the local hour through the TZ variable, putting the old zone back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using LGSE.Particles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace myChristmas.Tests
{
    public class ClockTests
    {
        /// <summary>
        /// Isolated.Run finds each body by its declaring type and method name and invokes it with
        /// no instance and no arguments, so every body must stay a parameterless static method of
        /// this class. A failed assertion inside is rethrown with its own stack trace.
        /// </summary>
        [Fact]
        public void ClockMenuViewsTheFaceTogglesChimesAndTickingAndHides() { Isolated.Run(ClockMenu); }

        [Fact]
        public void SantasArrivalIsSetAndSaved() { Isolated.Run(SantasArrival); }

        [Fact]
        public void SantaVisitsAtTheSetMinute() { Isolated.Run(SantaVisits); }

        [Fact]
        public void HourlyChimeDingsTheHourOnATwelveHourDial() { Isolated.Run(HourlyChime); }

        [Fact]
        public void SantaWaitsUntilTheClockHasChimed() { Isolated.Run(SantaWaitsForTheChime); }

        [Fact]
        public void ArrivalDaySuffixesMonthLengthsAndWraps() { Isolated.Run(ArrivalRules); }

        static void ClockMenu()
        {
            // Play without fullVersion runs the trial, which the last part of this test relies on.
            Play play = new Play().Start();
            // From the start, DPadLeft then A opens the clock's menu, whose first item switches
            // the camera between the clock face and the whole clock.
            play.Press(Buttons.DPadLeft, Buttons.A);
            Assert.Contains("Grandfather Clock", play.Screen);
            // The close-up target is kept so that switching back can be compared with it exactly.
            Vector3 closeUp = Main.Camera.TargetPosition;
            play.Press(Buttons.A);
            Assert.Contains("View full clock", play.Screen);
            Assert.Equal(new Vector3(-1.622f, 2.106f, -0.941f), Main.Camera.TargetPosition);
            play.Press(Buttons.A);
            Assert.Contains("View clock face", play.Screen);
            Assert.Equal(closeUp, Main.Camera.TargetPosition);

            // Two steps down from the view item reach the chimes toggle, and the ticking toggle
            // and Hide follow it, one step further down each.
            play.Press(Buttons.DPadDown, Buttons.DPadDown, Buttons.A);
            Assert.False(Settings.ClockChimes);
            Assert.Contains("Chimes are off", play.Screen);
            play.Press(Buttons.DPadDown, Buttons.A);
            Assert.Equal(SoundState.Stopped, Main.sfxTickingInstance.State);
            Assert.Contains("Ticking sound is off", play.Screen);
            // The output logged so far is taken here, before the press that restarts the ticking.
            ConsoleController.Look();
            play.Press(Buttons.A);
            Assert.Equal(SoundState.Playing, Main.sfxTickingInstance.State);
            Assert.Contains("Ticking_Clock", ConsoleController.Look());

            play.Press(Buttons.DPadDown, Buttons.A);
            // Hide removes the menu, and B shows it again.
            Assert.DoesNotContain("Grandfather Clock", play.Screen);
            play.Press(Buttons.B);
            Assert.Contains("Grandfather Clock", play.Screen);

            // Trial: Set Santa's arrival offers the purchase, and Santa does not come at his minute.
            play.Press(Buttons.DPadUp, Buttons.DPadUp, Buttons.DPadUp, Buttons.A);
            Assert.Contains("Marketplace", ConsoleController.Look());
            play.Press(Buttons.B);
            // In the trial the arrival minute passes without Santa: after a second of play the
            // music has not been turned down and no arrival cue is logged.
            ArriveNow();
            play.Seconds(1);
            Assert.False(Main.turnMusicDown);
            Assert.DoesNotContain("Santa_Arrives", ConsoleController.Look());
        }

        static void SantasArrival()
        {
            Play play = new Play(fullVersion: true).Start();
            // An arrival that was never set (all zero) opens at the screen's own defaults.
            Settings.SantasArrival = new SantaTime { Month = 0, Day = 0, Hour = 0, Minute = 0 };
            // Left and A open the clock menu, then Down and A open the arrival screen from its
            // second item.
            play.Press(Buttons.DPadLeft, Buttons.A, Buttons.DPadDown, Buttons.A);
            Assert.Contains("Month: December [", play.Screen);
            Assert.Contains("Day: 25th\nHour: 6\nMinute: 30", play.Screen);
            // A fresh SantaTime replaces the all-zero one before the screen is opened again, so
            // the steps below start from its values.
            Settings.SantasArrival = new SantaTime();
            play.Press(Buttons.B, Buttons.A);
            Assert.Contains("Set Santa's Arrival", play.Screen);
            // Each A steps the selected field once and each Down moves to the next field. The
            // expected line is one step on each field from December, the 24th, hour 24 and minute
            // 0: the month wraps to January, hour 24 wraps to 0 and minutes rise by five. The last
            // A saves.
            play.Press(Buttons.A, Buttons.DPadDown, Buttons.A, Buttons.DPadDown, Buttons.A, Buttons.DPadDown, Buttons.A,
                Buttons.DPadDown, Buttons.A);
            Assert.Contains("Month: January\nDay: 25th\nHour: 0\nMinute: 5\nSaved", play.Screen);
            // The saved arrival is read back from the settings XML, where the month is stored as
            // its number, 1 for January.
            string xml = File.ReadAllText(play.SettingsFile);
            Assert.Contains("<Month>1</Month>", xml);
            Assert.Contains("<Day>25</Day>", xml);
            Assert.Contains("<Hour>0</Hour>", xml);
            Assert.Contains("<Minute>5</Minute>", xml);
        }

        static void SantaVisits()
        {
            Play play = new Play(fullVersion: true).Start();
            play.Press(Buttons.DPadLeft, Buttons.A);
            // The music volume before the visit, compared at the end to three decimal places to
            // check that it is put back.
            float volume = MediaPlayer.Volume;
            // ArriveNow leaves at least five seconds of the current minute, so the arrival is
            // still due during the one second played next.
            ArriveNow();
            play.Seconds(1);
            Settings.SantasArrival = new SantaTime();
            Assert.Contains("Menu/Santa_Arrives", ConsoleController.Look());
            // The visit has closed every screen.
            Assert.Empty(Main.ScreenManager.GetScreens());
            // The visit is checked in phases, each awaited with its own limit in seconds. The
            // music fades to near silence, the light dims below 0.6 while snow is falling, and the
            // light rises to full, then falls to zero. Santa is then drawn and recorded as having
            // been, and the light returns to full.
            play.Until(() => MediaPlayer.Volume < 0.001f, 5);
            play.Until(() => MyGlobals.GlobalLight < 0.6f, 10);
            Assert.True(Snowflakes(play) > 0);
            play.Until(() => MyGlobals.GlobalLight == 1, 1);
            play.Until(() => MyGlobals.GlobalLight == 0, 20);
            play.Seconds(1);
            Assert.Contains("Room/santa", play.Screen);
            Assert.True(MyGlobals.hasSantaBeen);
            play.Until(() => MyGlobals.GlobalLight == 1, 60);
            // Four seconds after full light, Santa is no longer drawn and the music is back at its
            // earlier volume.
            play.Seconds(4);
            Assert.DoesNotContain("Room/santa", play.Screen);
            Assert.Equal(volume, MediaPlayer.Volume, 3);
        }

        static void HourlyChime()
        {
            Play play = new Play().Start();
            // The TZ value before the test, null if it was unset, which the finally block
            // restores.
            string zone = Environment.GetEnvironmentVariable("TZ");
            try
            {
                Settings.ClockChimes = false;
                // With chimes off, the hour is moved to 11, or to 23 when it already is 11, so an
                // hour change does happen. Twenty seconds then pass with no clock cue logged.
                SetHour(DateTime.Now.Hour == 11 ? 23 : 11);
                play.Seconds(20);
                Assert.DoesNotContain("Room/Clock", ConsoleController.Look());

                Settings.ClockChimes = true;
                // Each row is an hour to set and the chimes expected for it: 0 gives 12, 12 gives
                // 12 and 13 gives 1, as on a twelve-hour dial. Every SetHour in the list is a
                // change from the hour before it.
                foreach (int[] row in new[] { new[] { 0, 12 }, new[] { 12, 12 }, new[] { 13, 1 } })
                {
                    SetHour(row[0]);
                    // The output so far is taken before the hour's chime, and the Look after it
                    // must hold exactly one West cue and the row's count of Chime cues.
                    ConsoleController.Look();
                    // Chiming must start within a second of the hour change and end within fifty.
                    play.Until(() => MyGlobals.isClockChiming, 1);
                    play.Until(() => !MyGlobals.isClockChiming, 50);
                    string look = ConsoleController.Look();
                    Assert.Single(Regex.Matches(look, "Room/Clock/West"));
                    Assert.Equal(row[1], Regex.Matches(look, "Room/Clock/Chime").Count);
                }
            }
            finally
            {
                RestoreTimeZone(zone);
            }
        }

        static void SantaWaitsForTheChime()
        {
            Play play = new Play(fullVersion: true).Start();
            string zone = Environment.GetEnvironmentVariable("TZ");
            try
            {
                // The hour is moved to 1, or to 13 when it already is 1, so the clock chimes once
                // while Santa's arrival is due.
                SetHour(DateTime.Now.Hour == 1 ? 13 : 1);
                ArriveNow();
                // Ten seconds on, the clock is still chiming and the music has not been turned
                // down. Within fifteen more seconds the music is turned down and the arrival cue
                // is logged.
                play.Seconds(10);
                Assert.True(MyGlobals.isClockChiming);
                Assert.False(Main.turnMusicDown);
                play.Until(() => Main.turnMusicDown, 15);
                Assert.Contains("Menu/Santa_Arrives", ConsoleController.Look());
            }
            finally
            {
                RestoreTimeZone(zone);
            }
        }

        static void ArrivalRules()
        {
            Play play = new Play(fullVersion: true).Start();
            // Opens the arrival screen with the month selected.
            play.Press(Buttons.DPadLeft, Buttons.A, Buttons.DPadDown, Buttons.A);

            // December 24th: day presses run to the 31st, wrap to the 1st and come round again.
            Tap(play, Buttons.DPadDown, 1);
            List<string> days = new List<string>();
            for (int i = 0; i < 31; i++)
            {
                Tap(play, Buttons.A, 1);
                // Line takes the word after "Day: ", so each entry is a number with its suffix: st
                // for 1, 21 and 31, nd for 2 and 22, rd for 3 and 23, and th for the rest, 11 to
                // 13 included.
                days.Add(Line(play, "Day: "));
            }
            Assert.Equal("25th 26th 27th 28th 29th 30th 31st 1st 2nd 3rd 4th 5th 6th 7th 8th 9th 10th 11th 12th 13th 14th " +
                "15th 16th 17th 18th 19th 20th 21st 22nd 23rd 24th", string.Join(" ", days));

            // From the 31st: January keeps it, February starts again at the 1st and ends at its last day.
            Tap(play, Buttons.A, 7);
            Tap(play, Buttons.DPadUp, 1);
            Tap(play, Buttons.A, 1);
            Assert.Equal("January", Line(play, "Month: "));
            Assert.Equal("31st", Line(play, "Day: "));
            // A second A on the month gives February, whose day restarts at the 1st.
            Tap(play, Buttons.A, 1);
            Assert.Equal("1st", Line(play, "Day: "));
            // Twenty-seven presses from the 1st give the 28th. The next gives the 29th in a leap
            // year and wraps to the 1st otherwise, judged by the current year.
            Tap(play, Buttons.DPadDown, 1);
            Tap(play, Buttons.A, 27);
            Assert.Equal("28th", Line(play, "Day: "));
            Tap(play, Buttons.A, 1);
            Assert.Equal(DateTime.IsLeapYear(DateTime.Today.Year) ? "29th" : "1st", Line(play, "Day: "));

            // The hour runs 0..23 from the default 24, the minute 0..55 in fives.
            Tap(play, Buttons.DPadDown, 1);
            // From hour 24 the first press wraps to 0, and twenty-three more reach 23.
            Tap(play, Buttons.A, 24);
            Assert.Equal("23", Line(play, "Hour: "));
            Tap(play, Buttons.A, 1);
            Assert.Equal("0", Line(play, "Hour: "));
            Tap(play, Buttons.DPadDown, 1);
            // Eleven steps of five from 0 reach 55, and the twelfth wraps to 0.
            Tap(play, Buttons.A, 11);
            Assert.Equal("55", Line(play, "Minute: "));
            Tap(play, Buttons.A, 1);
            Assert.Equal("0", Line(play, "Minute: "));
        }

        /// <summary>
        /// Each press is followed by a tenth of a second of play before the next one.
        /// </summary>
        static void Tap(Play play, Buttons button, int times)
        {
            for (int i = 0; i < times; i++)
            {
                ConsoleController.Press(button);
                play.Seconds(0.1);
            }
        }

        static string Line(Play play, string label)
        {
            // Multiline lets ^ match at the start of every screen line, so this returns the word
            // right after the first line beginning with the label; "Day: 25th" gives "25th". With
            // no such line the group's Value is an empty string. The label goes into the pattern
            // as it stands, so characters special to regular expressions would change the match.
            return Regex.Match(play.Screen, "^" + label + "(\\w+)", RegexOptions.Multiline).Groups[1].Value;
        }

        /// <summary>Sets Santa's arrival to this minute, not in its last seconds.</summary>
        static void ArriveNow()
        {
            // Waiting out any second from 55 onward leaves at least five seconds of the minute
            // when the arrival is set.
            while (DateTime.Now.Second >= 55)
                Thread.Sleep(500);
            // Now is read again after the wait, so the minute set is the one with those seconds
            // left.
            DateTime now = DateTime.Now;
            Settings.SantasArrival = new SantaTime { Month = now.Month, Day = now.Day, Hour = now.Hour, Minute = now.Minute };
        }

        /// <summary>Moves the machine's local time to the given hour through its time zone, as a change of hour.</summary>
        static void SetHour(int hour)
        {
            // The hour difference is folded into 0..23 even when negative, then into -11..12. For
            // hour 13 at 20 UTC: (13 - 20) % 24 is -7, adding 24 and taking % 24 gives 17, and 17
            // is over 12, so the offset becomes -7.
            int offset = ((hour - DateTime.UtcNow.Hour) % 24 + 24) % 24;
            if (offset > 12)
                offset -= 24;
            // Etc zones reverse the sign, so an offset of -7 is written Etc/GMT+7, seven hours
            // behind UTC, which turns 20 UTC into 13. An offset of 12 is written Etc/GMT-12.
            Environment.SetEnvironmentVariable("TZ", "Etc/GMT" + (offset > 0 ? "-" : "+") + Math.Abs(offset));
            // TimeZoneInfo caches the local zone, so the cache is cleared for DateTime.Now to read
            // the new TZ.
            TimeZoneInfo.ClearCachedData();
            // This fails if the zone change did not take or if the UTC hour turned over after it
            // was read.
            Assert.Equal(hour, DateTime.Now.Hour);
        }

        static void RestoreTimeZone(string zone)
        {
            // A null value removes the variable, so the machine's own zone applies again.
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
        }

        static int Snowflakes(Play play)
        {
            // Reads the game's non-public dust particle system, then its non-public count, through
            // reflection. If either field is renamed, GetField returns null and the GetValue that
            // follows throws.
            object dust = typeof(Main).GetField("dust", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(play.Game);
            return (int)typeof(ParticleSystem).GetField("count", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dust);
        }
    }
}
