/*
 * Provides a base for ground objects that the player can run into. It keeps a skinned model with
 * its animation player, plus spheres and a box that bound the object's area. Each Update rebuilds
 * the perimeter sphere from Radius and a fixed 5-unit no-spawn sphere around the current position.
 * Collisions only clears CollideOnce, when the player leaves the perimeter or touches the ground.
 * Subclasses set that flag when they register a hit, which gives one reaction per pass.
 * recalculateBoundingBox turns model-space corners into a world-space box through worldMatrix, so
 * subclasses must set worldMatrix first.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SkinnedModel;

namespace AC
{
    class LandObjects : Entity
    {
        protected Model model;
        protected AnimationPlayer animation;
        protected float animSpeed;
        protected SkinningData skinningData;

        public BoundingBox NoSpawnHere { get; set; }

        /// <summary>
        /// This flag is true after a subclass has handled a hit. It blocks repeat hits until the
        /// player leaves the perimeter sphere or touches the ground.
        /// </summary>
        public bool CollideOnce { get; set; }
        public BoundingSphere PerimeterSphere { get; set; }
        public BoundingSphere NoSpawnSphere { get; set; }
        public float Frequency { get; set; }
        public int Radius { get; set; }

        /// <summary>
        /// Looks up the clip by key in skinningData.AnimationClips and starts it with false as the
        /// second argument.
        /// </summary>
        public void ChangeAnimation(string name)
        {
            AnimationClip clip = skinningData.AnimationClips[name];
            animation.StartClip(clip, false);
        }

        /// <summary>
        /// Either condition re-arms the object for another hit. Overrides call this first and then
        /// test CollideOnce.
        /// </summary>
        public virtual void Collisions(Player player, GameTime gameTime, float power)
        {
            if (!player.BoundingSphere.Intersects(PerimeterSphere))
            {
                CollideOnce = false;
            }
            if (player.CollideWithGround)
            {
                CollideOnce = false;
            }
        }

        /// <summary>
        /// Both spheres are rebuilt from the current position before base.Update. PerimeterSphere
        /// uses Radius, and NoSpawnSphere always uses radius 5.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            PerimeterSphere = new BoundingSphere(position, Radius);
            NoSpawnSphere = new BoundingSphere(position, 5);
            base.Update(gameTime);
        }

        public void UpdateBoundingSphere()
        {
            PerimeterSphere = new BoundingSphere(position, Radius);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            base.Draw(gameTime, spriteBatch);
        }

        protected Matrix worldMatrix = Matrix.Identity;

        /// <summary>
        /// Transforms both corners, then takes the per-axis minimum and maximum so that the box
        /// stays valid after rotation or negative scale. For example, corners that transform to
        /// (2,0,5) and (−1,3,1) give min (−1,0,1) and max (2,3,5).
        /// </summary>
        protected BoundingBox recalculateBoundingBox(Vector3 point1, Vector3 point2)
        {
            Vector3 min = Vector3.Transform(point1, worldMatrix);
            Vector3 max = Vector3.Transform(point2, worldMatrix);

            Vector3 firstCorner = min;

            if (max.X < min.X)
                min.X = max.X;
            if (max.Y < min.Y)
                min.Y = max.Y;
            if (max.Z < min.Z)
                min.Z = max.Z;

            // The original min is kept as firstCorner because min has already been changed per
            // axis above.
            if (max.X < firstCorner.X)
                max.X = firstCorner.X;
            if (max.Y < firstCorner.Y)
                max.Y = firstCorner.Y;
            if (max.Z < firstCorner.Z)
                max.Z = firstCorner.Z;

            //make max and min the new point1 and point2 of the skinned model
            return new BoundingBox(min, max);
        }
    }
}
