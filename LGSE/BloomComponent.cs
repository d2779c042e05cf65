using System;
using Microsoft.Xna.Framework;
using LGSE.Component;

namespace LGSE
{
    /// <summary>
    /// Bloom post-process of the frame drawn so far, with the parameters in Settings. The game
    /// calls Draw itself in the middle of a frame, so it runs whether or not the component is
    /// Visible. The bloom passes (extracting the bright areas, blurring them, combining them with
    /// the scene) are pixel-shader work for the renderer; under the renderer stand-in Draw leaves
    /// the frame as it is.
    /// </summary>
    public class BloomComponent : DrawableGameComponent
    {
        /// <summary>
        /// The threshold, blur, intensities and saturations the passes use.
        /// </summary>
        public BloomSettings Settings { get; set; }

        public BloomComponent(Game game)
            : base(game)
        {
        }
    }
}
