/*
 * Lets the player pick Santa's arrival month, day, hour and minute from a menu and save them. Each
 * entry steps its value on every select and rewrites its own label, and UpdateDate keeps the day
 * valid for the month and builds its ordinal suffix. menuSave's text doubles as a change flag: a
 * successful save sets it to "Saved", any edit sets it back to "Save", and Save does nothing while
 * it reads "Saved". SaveSettings serializes every current setting as XML to the storage container.
 */
#region Using Directives

using System;

using LGSE;
using LGSE.ScreenManager;
using LGSE.Screens;


#endregion

namespace myChristmas
{

    class SantaTimeScreen : MenuScreen
    {
        enum Month
        {
            /// <summary>
            /// Starts at 1 so that the cast to int matches DateTime month numbers.
            /// </summary>
            January = 1,
            February,
            March,
            April,
            May,
            June,
            July,
            August,
            September,
            October,
            November,
            December
        }

        /// <summary>
        /// The labels start at the same defaults as the fields below; UpdateTime overwrites both
        /// when a month has been saved.
        /// </summary>
        MenuEntry menuMonth = new MenuEntry("Month: December");
        MenuEntry menuDay = new MenuEntry("Day: 25th");
        MenuEntry menuHour = new MenuEntry("Hour: 6");
        MenuEntry menuMin = new MenuEntry("Minute: 30");
        MenuEntry menuSave = new MenuEntry("Save");

        int Day = 25;
        int Hour = 6;
        int Min = 30;

        Month month = Month.December;

        
        public SantaTimeScreen()
            : base("Set Santa's Arrival")
        {
            MenuEntries.Add(menuMonth);
            MenuEntries.Add(menuDay);
            MenuEntries.Add(menuHour);
            MenuEntries.Add(menuMin);
            MenuEntries.Add(menuSave);

            menuMonth.Selected += menuMonth_Selected;
            menuDay.Selected += menuDay_Selected;
            menuHour.Selected += menuHour_Selected;
            menuMin.Selected += menuMin_Selected;
            menuSave.Selected += menuSave_Selected;

            UpdateTime();
        }

        void UpdateDate()
        {
            // Guards against a zero month, which has no enum name and is rejected by
            // DateTime.DaysInMonth.
            if (month == 0)
                month = Month.December;

            // Uses the current year, so February 29 is kept only in leap years; a day past the
            // month's end wraps to 1, for example day 32 in December becomes 1.
            int daysInMonth = DateTime.DaysInMonth(DateTime.Today.Year, (int)month);
            if (daysInMonth < Day)
                Day = 1;

            string suffix = "error";

            int lastDigit = Day;
            // Drops the first digit of two-digit days: 23 gives 3 ("rd") and 20 gives 0 ("th"),
            // while day 10 stays 10 and falls to the >= 4 case.
            if (lastDigit > 10)
                lastDigit = Convert.ToInt16(lastDigit.ToString().Remove(0, 1));
            
            if (lastDigit == 0)
                suffix = "th";
            if (lastDigit == 1)
                suffix = "st";
            if (lastDigit == 2)
                suffix = "nd";
            if (lastDigit == 3)
                suffix = "rd";
            if (lastDigit >= 4)
                suffix = "th";

            // The eleventh to the nineteenth take "th" whatever their last digit, overriding "st"
            // for 11, "nd" for 12 and "rd" for 13.
            if (Day > 10 && Day < 20)
                suffix = "th";

            menuDay.Text = "Day: " + Day.ToString() + suffix;
            menuSave.Text = "Save";
        }
        protected override void OnCancel(Microsoft.Xna.Framework.PlayerIndex playerIndex)
        {
            // MenuText only reacts to B while this flag is false, so it is cleared before leaving.
            Main.isMenuActive = false;
            base.OnCancel(playerIndex);
        }
        void menuSave_Selected(Object sender, PlayerIndexEventArgs e)
        {
            // Skips the save when nothing has changed since the last successful one.
            if (menuSave.Text != "Saved")
            {
                Settings.SantasArrival.Month = (int)month;
                Settings.SantasArrival.Day = Day;
                Settings.SantasArrival.Hour = Hour;
                Settings.SantasArrival.Minute = Min;
                MyGlobals.hasSantaBeen = false;
                SaveSettings();
            }
        }

        void menuMin_Selected(Object sender, PlayerIndexEventArgs e)
        {
            // Steps by five and wraps: 55 + 5 = 60 meets the >= 59 test and becomes 0.
            Min += 5;
            
            if (Min >= 59)
                Min = 0;

            if (Min == 0)
                menuMin.Text = "Minute: 0";
            else 
                menuMin.Text = "Minute: " + Min.ToString();

            menuSave.Text = "Save";
        }



        void menuHour_Selected(Object sender, PlayerIndexEventArgs e)
        {
            Hour++;

            if (Hour > 23)
                Hour = 0;

            menuHour.Text = "Hour: " + Hour.ToString();
            menuSave.Text = "Save";
        }

        void menuDay_Selected(Object sender, PlayerIndexEventArgs e)
        {
            Day++;

            UpdateDate();
            menuSave.Text = "Save";
        }

        void menuMonth_Selected(Object sender, PlayerIndexEventArgs e)
        {
            // December wraps to January; every other month steps to the next enum value.
            if (month == Month.December)
                month = Month.January;
            else
                month = (Month)((int)month + 1);

            // Re-checks the day, since day 31 moved to a 30-day month, for example, is reset to 1.
            UpdateDate();
            menuMonth.Text = "Month: " + month;
            menuSave.Text = "Save";
        }

        public void UpdateTime()
        {
            // When the saved month is 0, nothing is loaded from settings and the constructor
            // defaults stay.
            if (Settings.SantasArrival.Month != 0)
            {
                month = (Month)Settings.SantasArrival.Month;
                Day = Settings.SantasArrival.Day;
                Hour = Settings.SantasArrival.Hour;
                Min = Settings.SantasArrival.Minute;

                UpdateDate();
                menuMonth.Text = "Month: " + month;
                menuHour.Text = "Hour: " + Hour.ToString();
                menuMin.Text = "Minute: " + Min.ToString();
                menuMonth.Text = "Month: " + month;
            }
        }

        void reselectPromptCallback(IAsyncResult ar)
        {
        }

        void SaveSettings()
        {
            Microsoft.Xna.Framework.Storage.StorageContainer data = null;
            System.IO.Stream settings = null;
            try
            {
                // Below 1,000,000 bytes free, a warning is shown, the save is marked failed and
                // the method returns; when the guide is already visible this check is passed over
                // and the save goes ahead.
                if (LGSE.Helpers.GameHelper.StorageDeviceManager.Device.FreeSpace < 1000000 && !Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
                {
                    Microsoft.Xna.Framework.GamerServices.Guide.BeginShowMessageBox("Warning", "You need to free up some space, the Storage Device requires at least 1 MB free space in order to save.", new[] { "Ok" }, 0, Microsoft.Xna.Framework.GamerServices.MessageBoxIcon.Alert, new AsyncCallback(reselectPromptCallback), null);
                    menuSave.Text = "Save failed (no space)";
                    return;
                }

                data = LGSE.Helpers.GameHelper.StorageDeviceManager.Device.OpenContainer("myChristmas");

                //Open stream to document
                settings = System.IO.File.Create(System.IO.Path.Combine(data.Path, "Settings.xml"));
                // Every setting is copied, not only the arrival time, because File.Create replaces
                // the whole file.
                GameSettings populate = new GameSettings();

                populate.ClockChimes = Settings.ClockChimes;
                populate.ClockSfx = Settings.ClockTickTock;
                populate.FireVolume = Settings.FireVolume;
                populate.MusicVolume = Settings.MusicVolume;
                populate.SantasArrival = Settings.SantasArrival;
                populate.DoNotDisturb = Settings.DoNotDisturb;
                populate.Tree = Settings.Tree;

                //Send settings
                System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(GameSettings));
                xs.Serialize(settings, populate);

                //Save done, close stream
                settings.Close();
                data.Dispose();
                menuSave.Text = "Saved";
            }
            catch (System.Exception e)
            {
                // Either may still be null if the failure came before it was opened.
                if (settings != null)
                    settings.Close();
                if (data != null)
                    data.Dispose();
                menuSave.Text = "Unable to save";
                System.Diagnostics.Trace.WriteLine("Error saving: " + e);
            }
        }
    }
}
