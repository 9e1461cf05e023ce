/*
 * Defines the named animation modes and the named colours available for lights.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace myChristmas
{
    #region Controls

    /// <summary>
    /// Off is the first member, so a default LightTypes value is Off.
    /// </summary>
    public enum LightTypes
    {
        Off,
        Slow_pulse,
        Medium_pulse,
        Fast_pulse,
        On_off,
        Alternating,
        Color_cycle,
    }

    /// <summary>
    /// White is the first member and therefore the default colour.
    /// </summary>
    public enum LightColor
    {
        White,
        Red,
        Orange,
        Blue,
        Light_blue,
        Yellow,
        Green,
    }

    #endregion
}
