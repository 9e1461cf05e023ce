/*
 * Holds two public float timing values and an on/off flag, with no behavior.
 */
using LGSE;
using Microsoft.Xna.Framework;

namespace myChristmas
{
    class LightTime
    {
        public float time;
        public float rndOnTime;
        public bool isOn;

    }
}
