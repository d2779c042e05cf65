using System;

namespace LGSE.Component
{
    /// <summary>
    /// The parameters of the bloom post-process: which brightness blooms, how far the glow is
    /// blurred, and how the glow and the original image are weighted and saturated when combined.
    /// </summary>
    public class BloomSettings
    {
        public string Name;
        public float BloomThreshold;
        public float BlurAmount;
        public float BloomIntensity;
        public float BaseIntensity;
        public float BloomSaturation;
        public float BaseSaturation;

        public BloomSettings(string name, float bloomThreshold, float blurAmount, float bloomIntensity, float baseIntensity, float bloomSaturation, float baseSaturation)
        {
            Name = name;
            BloomThreshold = bloomThreshold;
            BlurAmount = blurAmount;
            BloomIntensity = bloomIntensity;
            BaseIntensity = baseIntensity;
            BloomSaturation = bloomSaturation;
            BaseSaturation = baseSaturation;
        }
    }
}
