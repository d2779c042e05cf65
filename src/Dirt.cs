/*
 * Sets up a particle system whose InitializeSettings fills the shared ParticleSettings once,
 * giving brown, partly see-through puffs that rise slowly, drift a little sideways, grow, and sink
 * under light gravity.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using LGSE.Particles;

namespace AC
{
    /// <summary>
    /// Landing dust: brown puffs thrown up where the player hits the ground, settling within about
    /// 2 seconds.
    /// </summary>
    class Dirt : ParticleSystem
    {
        public Dirt(Game game, ContentManager content)
            : base(game, content)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Particles/Smoke";

            // 14 puffs when the player stops, 3 a bounce.
            settings.MaxParticles = 200;

            settings.Duration = TimeSpan.FromSeconds(2);

            settings.DurationRandomness = 1;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 1;

            settings.MinVerticalVelocity = 0.5f;
            settings.MaxVerticalVelocity = 1.5f;

            // A downward pull of 1 against an upward start of 0.5 to 1.5 stops a puff's climb
            // after 0.5 to 1.5 seconds, so it sinks slowly instead of dropping like the grass
            // tufts.
            settings.Gravity = new Vector3(0, -1, 0);

            settings.MinColor = new Color(120, 90, 60, 180);
            settings.MaxColor = new Color(170, 130, 90, 230);

            settings.MinStartSize = 0.5f;
            settings.MaxStartSize = 1;

            // Against start sizes of 0.5 to 1, a puff ends between two and eight times as wide as
            // it began.
            settings.MinEndSize = 2;
            settings.MaxEndSize = 4;

            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.InverseSourceAlpha;
        }
    }
}
