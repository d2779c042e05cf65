using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using LGSE.Particles;

namespace AC
{
    /// <summary>
    /// Cannon smoke: a grey ring of puffs at the muzzle on each shot, drifting along the barrel and
    /// growing as it fades over about 3 seconds.
    /// </summary>
    class Smoke : ParticleSystem
    {
        public Smoke(Game game, ContentManager content)
            : base(game, content)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Particles/Smoke";

            // 13 puffs a shot, with room for a few shots in the air at once.
            settings.MaxParticles = 100;

            settings.Duration = TimeSpan.FromSeconds(3);

            settings.DurationRandomness = 1;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 0.5f;

            settings.MinVerticalVelocity = 0;
            settings.MaxVerticalVelocity = 0.5f;

            settings.Gravity = new Vector3(0, 0.3f, 0);

            settings.MinColor = new Color(160, 160, 160, 200);
            settings.MaxColor = new Color(220, 220, 220, 255);

            settings.MinStartSize = 0.5f;
            settings.MaxStartSize = 1;

            settings.MinEndSize = 3;
            settings.MaxEndSize = 5;

            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.InverseSourceAlpha;
        }
    }
}
