/*
 * Holds the program's settings and shared runtime flags. Settings and MyGlobals are static,
 * process-wide values that any code reads and writes directly. GameSettings is a serializable
 * object that mirrors most of those settings and carries the tree and the Santa time as nested
 * objects.
 */
using System;

using System.Xml.Serialization;

namespace myChristmas
{
    /// <summary>
    /// Live values with their defaults; the static SantaTime and ChristmasTree instances are shared
    /// by every reader.
    /// </summary>
    public static class Settings
    {
        public static bool           ClockChimes     = true;
        public static bool           ClockTickTock = true;

        public static SantaTime   SantasArrival = new SantaTime();
        public static float            FireVolume     = 0.35f;
        public static float            MusicVolume = 0.25f;

        public static ChristmasTree Tree = new ChristmasTree();

        public static bool DoNotDisturb = false;
    }

    public static class MyGlobals
    {
        public static bool hasSantaBeen = false;
        public static float GlobalLight = 1.00f;
        public static bool isClockChiming = false;
        public static bool isLookingAt = false;
        public static bool isSavingLoading = false;
    }

    [Serializable()]
    public class GameSettings
    {
        public bool             ClockChimes   { get; set; }
        public bool             ClockSfx          { get; set; }
        public float            FireVolume    { get; set; }
        public float            MusicVolume { get; set; }
        public bool DoNotDisturb { get; set; }

        /// <summary>
        /// These fields start with new instances, so a fresh GameSettings never has a null
        /// SantasArrival or Tree.
        /// </summary>
        public SantaTime SantasArrival = new SantaTime();
        public ChristmasTree    Tree          = new ChristmasTree();
    }

    public class SantaTime
    {
        public int Month    = 12;
        public int Day         = 24;
        public int Hour       = 24;
        public int Minute = 0;
    }

    public class ChristmasTree
    {
        public LightColor  LightColor1 = LightColor.Red;
        public LightColor  LightColor2 = LightColor.Red;
        public LightColor  LightColor3 = LightColor.Red;

        public int              Tinsel;
        public int              TreeTop;
        public LightTypes     LightTypes;

        /// <summary>
        /// The array has 30 slots but creates no Decoration objects; each slot stays null until
        /// something assigns it.
        /// </summary>
        public Decoration[] Decorations = new Decoration[30];
    }

    [Serializable()]
    public class Decoration
    {
        public int                    Model        { get; set; }
        public Microsoft.Xna.Framework.Vector3    Position     { get; set; }
        public float                    RotationY { get; set; }
        public bool                   isSelected  { get; set; }
    }
}
