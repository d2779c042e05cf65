using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LGSE.Particles
{
    /// <summary>
    /// The look and behaviour of one particle system, filled in by its InitializeSettings. Each
    /// Min/Max pair is the range a particle's random value picks from.
    /// </summary>
    public class ParticleSettings
    {
        public string TextureName;
        public int MaxParticles = 100;
        public TimeSpan Duration = TimeSpan.FromSeconds(1);
        /// <summary>
        /// 0 gives every particle the full Duration; 1 lets a particle live as little as half.
        /// </summary>
        public float DurationRandomness;
        public float MinHorizontalVelocity;
        public float MaxHorizontalVelocity;
        public float MinVerticalVelocity;
        public float MaxVerticalVelocity;
        public Vector3 Gravity;
        public Color MinColor;
        public Color MaxColor;
        public float MinRotateSpeed;
        public float MaxRotateSpeed;
        public float MinStartSize;
        public float MaxStartSize;
        public float MinEndSize;
        public float MaxEndSize;
        public Blend SourceBlend;
        public Blend DestinationBlend;
    }
}
