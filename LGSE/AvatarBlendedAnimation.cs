using System;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace LGSE
{
    /// <summary>
    /// Plays one AvatarAnimation at a time and cross-fades the bone transforms over a quarter of
    /// a second when another animation starts. The animations are not owned: the caller may share
    /// them and set their CurrentPosition.
    /// </summary>
    public class AvatarBlendedAnimation
    {
        static readonly TimeSpan blendDuration = TimeSpan.FromSeconds(0.25);

        AvatarAnimation current, previous;
        bool isLooping, isPreviousLooping;
        TimeSpan blendTime;
        Matrix[] blendedBones;
        ReadOnlyCollection<Matrix> blendedBonesView;

        public AvatarBlendedAnimation(AvatarAnimation animation, bool loop)
        {
            current = animation;
            isLooping = loop;
        }

        /// <summary>
        /// Starts the next animation from its current position and blends into it from the one
        /// playing now.
        /// </summary>
        public void Play(AvatarAnimation next, bool loop)
        {
            previous = current;
            isPreviousLooping = isLooping;
            current = next;
            isLooping = loop;
            blendTime = TimeSpan.Zero;
        }

        /// <summary>
        /// Advances the current animation and, during a blend, the previous one.
        /// </summary>
        public void Update(TimeSpan elapsed)
        {
            current.Update(elapsed, isLooping);
            if (previous != null)
            {
                blendTime += elapsed;
                if (blendTime >= blendDuration)
                {
                    previous = null;
                }
                else if (previous != current)
                {
                    previous.Update(elapsed, isPreviousLooping);
                }
            }
        }

        /// <summary>
        /// The current animation's bones, or during a blend the bones interpolated from the
        /// previous animation (translation lerped, rotation slerped).
        /// </summary>
        public ReadOnlyCollection<Matrix> BoneTransforms
        {
            get
            {
                if (previous == null)
                {
                    return current.BoneTransforms;
                }
                ReadOnlyCollection<Matrix> from = previous.BoneTransforms;
                ReadOnlyCollection<Matrix> to = current.BoneTransforms;
                if (blendedBones == null)
                {
                    blendedBones = new Matrix[to.Count];
                    blendedBonesView = new ReadOnlyCollection<Matrix>(blendedBones);
                }
                float amount = (float)(blendTime.TotalSeconds / blendDuration.TotalSeconds);
                for (int i = 0; i < blendedBones.Length; i++)
                {
                    Vector3 scaleFrom, scaleTo, translationFrom, translationTo;
                    Quaternion rotationFrom, rotationTo;
                    from[i].Decompose(out scaleFrom, out rotationFrom, out translationFrom);
                    to[i].Decompose(out scaleTo, out rotationTo, out translationTo);
                    blendedBones[i] = Matrix.CreateFromQuaternion(Quaternion.Slerp(rotationFrom, rotationTo, amount));
                    blendedBones[i].Translation = Vector3.Lerp(translationFrom, translationTo, amount);
                }
                return blendedBonesView;
            }
        }

        /// <summary>
        /// The facial expression of the current animation.
        /// </summary>
        public AvatarExpression Expression
        {
            get { return current.Expression; }
        }
    }
}
