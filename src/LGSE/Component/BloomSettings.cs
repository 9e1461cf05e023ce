namespace LGSE.Component
{
    /// <summary>
    /// The strengths of a BloomComponent's glow.
    /// </summary>
    public class BloomSettings
    {
        /// <summary>
        /// 0 to 1: how bright a pixel must be before it glows.
        /// </summary>
        public readonly float BloomThreshold;

        /// <summary>
        /// Deviation of the blur, in half-size texels.
        /// </summary>
        public readonly float BlurAmount;

        /// <summary>
        /// How much of the glow and of the original scene are added together.
        /// </summary>
        public readonly float BloomIntensity;
        public readonly float BaseIntensity;

        /// <summary>
        /// Colour saturation of the glow and of the scene: 0 is grey, 1 unchanged.
        /// </summary>
        public readonly float BloomSaturation;
        public readonly float BaseSaturation;

        public BloomSettings(string name, float bloomThreshold, float blurAmount,
                             float bloomIntensity, float baseIntensity,
                             float bloomSaturation, float baseSaturation)
        {
            BloomThreshold = bloomThreshold;
            BlurAmount = blurAmount;
            BloomIntensity = bloomIntensity;
            BaseIntensity = baseIntensity;
            BloomSaturation = bloomSaturation;
            BaseSaturation = baseSaturation;
        }

        public static readonly BloomSettings[] PresetSettings =
        {
            new BloomSettings("Standard", 0.97f, 2, 0.4f, 1.2f, 1, 1.1f),
            new BloomSettings("Candlelight", 0.6f, 3, 0.8f, 1, 1.2f, 1),
        };
    }
}
