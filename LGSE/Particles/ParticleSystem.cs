using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using LGSE.Helpers;

namespace LGSE.Particles
{
    /// <summary>
    /// Base of the 3D particle systems. A subclass describes its particles in
    /// InitializeSettings. The system keeps at most MaxParticles live particles and retires each
    /// one when its lifetime is over: Duration shortened by its own random value, as age times
    /// (1 + random * DurationRandomness) reaching Duration. Moving, sizing, colouring and drawing
    /// the particles is the GPU's work in such a system (a vertex shader animates them from their
    /// birth data); under the renderer stand-in CustomDraw draws nothing. The component's own Draw
    /// draws nothing either, because the game draws the particles through CustomDraw.
    /// </summary>
    public abstract class ParticleSystem : DrawableGameComponent
    {
        ParticleSettings settings = new ParticleSettings();
        ContentManager content;
        /// <summary>
        /// The time at which each live particle retires, in seconds of currentTime.
        /// </summary>
        List<float> retireTimes = new List<float>();
        float currentTime;

        protected ParticleSystem(Game game, ContentManager content)
            : base(game)
        {
            this.content = content;
        }

        /// <summary>
        /// Fills in the settings of this kind of particle.
        /// </summary>
        protected abstract void InitializeSettings(ParticleSettings settings);

        public override void Initialize()
        {
            InitializeSettings(settings);
            base.Initialize();
        }

        /// <summary>
        /// Loads the particle texture, which the renderer's particle effect samples.
        /// </summary>
        protected override void LoadContent()
        {
            content.Load<Texture2D>(settings.TextureName);
            base.LoadContent();
        }

        /// <summary>
        /// Advances the particle clock and retires the particles whose lifetime is over.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            currentTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
            retireTimes.RemoveAll(t => t <= currentTime);
            base.Update(gameTime);
        }

        /// <summary>
        /// Emits one particle. It is dropped when MaxParticles are already live. Its path from
        /// the position and velocity is computed by the renderer.
        /// </summary>
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            if (retireTimes.Count >= settings.MaxParticles)
            {
                return;
            }
            float lifetime = (float)settings.Duration.TotalSeconds / (1 + (float)GameHelper.Random.NextDouble() * settings.DurationRandomness);
            retireTimes.Add(currentTime + lifetime);
        }

        /// <summary>
        /// Sets the camera matrices of the renderer's particle effect; under the renderer
        /// stand-in there is no effect to set.
        /// </summary>
        public void SetCamera(Matrix view, Matrix projection)
        {
        }

        /// <summary>
        /// Draws the live particles with the settings' blend states; under the renderer stand-in
        /// it draws nothing.
        /// </summary>
        public void CustomDraw(GameTime gameTime)
        {
        }
    }
}
