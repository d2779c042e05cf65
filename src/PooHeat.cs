/*
 * Configures a particle system of slowly rising, growing smoke puffs; all behaviour beyond these
 * settings comes from the ParticleSystem base.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using LGSE.Particles;

namespace AC
{
    class PooHeat : ParticleSystem
    {
        public PooHeat(Game game, ContentManager content)
            : base(game, content)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Particles/Smoke";

            // At most 10 particles exist at once, each living about 8 seconds with a randomised
            // duration.
            settings.MaxParticles = 10;

            settings.Duration = TimeSpan.FromSeconds(8);

            settings.DurationRandomness = 1;

            settings.MinRotateSpeed = 0;
            settings.MaxRotateSpeed = .5f;

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = .07f;

            settings.MinVerticalVelocity = .04f;
            settings.MaxVerticalVelocity = .09f;

            // Gravity points up the Y axis, so the puffs speed up as they rise instead of falling.
            settings.Gravity = new Vector3(0, .15f, 0);

            // Alpha ranges from 50 to 160 out of 255, which keeps the puffs partly see-through.
            settings.MinColor = new Color(0, 0, 0, 50);
            settings.MaxColor = new Color(255, 255, 255, 160);

            settings.MinStartSize = 0.2f;
            settings.MaxStartSize = 0.5f;

            // Puffs grow from a start size of 0.2 to 0.5 up to an end size of 3 to 5.
            settings.MinEndSize = 3;
            settings.MaxEndSize = 5;

            // SourceAlpha with One is additive blending, so overlapping puffs brighten whatever is
            // behind them.
            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.One;
        }
    }
}
