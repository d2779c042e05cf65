using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using LGSE.Particles;

namespace AC
{
    /// <summary>
    /// Grass tufts kicked up by a bounce: they fly up, spin, and fall back within a second and a
    /// half.
    /// </summary>
    class GrassTufts : ParticleSystem
    {
        public GrassTufts(Game game, ContentManager content)
            : base(game, content)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Particles/GrassTuft";

            // Two tufts a bounce.
            settings.MaxParticles = 50;

            settings.Duration = TimeSpan.FromSeconds(1.5);

            settings.DurationRandomness = 0.5f;

            settings.MinRotateSpeed = -4;
            settings.MaxRotateSpeed = 4;

            settings.MinHorizontalVelocity = 0.5f;
            settings.MaxHorizontalVelocity = 2;

            settings.MinVerticalVelocity = 3;
            settings.MaxVerticalVelocity = 5;

            // Negative Y gravity pulls the tufts back down.
            settings.Gravity = new Vector3(0, -9, 0);

            settings.MinColor = new Color(255, 255, 255, 255);
            settings.MaxColor = new Color(255, 255, 255, 255);

            settings.MinStartSize = 0.3f;
            settings.MaxStartSize = 0.5f;

            settings.MinEndSize = 0.3f;
            settings.MaxEndSize = 0.5f;

            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.InverseSourceAlpha;
        }
    }
}
