using LGSE;
using Microsoft.Xna.Framework;

namespace myChristmas
{
    /// <summary>
    /// Plain data holder with public fields and no behaviour.
    /// </summary>
    class LightTime
    {
        public float time;
        public float rndOnTime;
        public bool isOn;

    }
}
