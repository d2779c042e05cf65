// Stand-in for the SkinnedModel library (a modified XNA skinning sample): skinning data, clips, keyframes,
// collision spheres and a keyframe AnimationPlayer (StartClip with a loop flag, hasAnimationEnded).
// Written from its callers. Leaves out keyframe interpolation (each key holds until the next one, as keys
// are baked per frame) and the content pipeline processors.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace SkinnedModel
{
    /// <summary>Skeleton and clips of a skinned model (Model.Tag).</summary>
    public class SkinningData
    {
        public SkinningData(IDictionary<string, AnimationClip> animationClips, List<Matrix> bindPose,
            List<Matrix> inverseBindPose, List<int> skeletonHierarchy, IDictionary<string, int> boneIndices)
        {
            AnimationClips = animationClips;
            BindPose = bindPose;
            InverseBindPose = inverseBindPose;
            SkeletonHierarchy = skeletonHierarchy;
            BoneIndices = boneIndices;
        }

        public IDictionary<string, AnimationClip> AnimationClips { get; private set; }

        /// <summary>Bone transforms relative to their parents.</summary>
        public List<Matrix> BindPose { get; private set; }

        /// <summary>Inverse of each bone's absolute bind transform.</summary>
        public List<Matrix> InverseBindPose { get; private set; }

        /// <summary>Parent index of each bone (-1 for the root).</summary>
        public List<int> SkeletonHierarchy { get; private set; }

        public IDictionary<string, int> BoneIndices { get; private set; }
    }

    /// <summary>An animation: keyframes sorted by time.</summary>
    public class AnimationClip
    {
        public AnimationClip(TimeSpan duration, List<Keyframe> keyframes)
        {
            Duration = duration;
            Keyframes = keyframes;
        }

        public TimeSpan Duration { get; private set; }

        public List<Keyframe> Keyframes { get; private set; }
    }

    /// <summary>
    /// A bone's transform from a point in time: relative to its parent in a clip, relative to the bind pose in a
    /// CustomAvatarAnimation.
    /// </summary>
    public class Keyframe
    {
        public Keyframe(int bone, TimeSpan time, Matrix transform)
        {
            Bone = bone;
            Time = time;
            Transform = transform;
        }

        public int Bone { get; private set; }

        public TimeSpan Time { get; private set; }

        public Matrix Transform { get; private set; }
    }

    /// <summary>A collision sphere attached to a bone.</summary>
    public class SkinnedSphere
    {
        public string BoneName { get; set; }

        public float Radius { get; set; }

        /// <summary>Offset of the centre along the bone's X axis.</summary>
        public float Offset { get; set; }
    }

    /// <summary>Plays a clip on a skeleton and yields bone, world and skin transforms.</summary>
    public class AnimationPlayer
    {
        private readonly SkinningData skinningData;
        private readonly Matrix[] boneTransforms;
        private readonly Matrix[] worldTransforms;
        private readonly Matrix[] skinTransforms;
        private AnimationClip currentClip;
        private TimeSpan currentTime;
        private int currentKeyframe;
        private bool loop;

        public AnimationPlayer(SkinningData skinningData)
        {
            this.skinningData = skinningData;
            int count = skinningData.BindPose.Count;
            boneTransforms = new Matrix[count];
            worldTransforms = new Matrix[count];
            skinTransforms = new Matrix[count];
        }

        /// <summary>True once a non-looping clip has reached its end.</summary>
        public bool hasAnimationEnded { get; private set; }

        public void StartClip(AnimationClip clip, bool loop)
        {
            currentClip = clip;
            this.loop = loop;
            hasAnimationEnded = false;
            currentTime = TimeSpan.Zero;
            Rewind();
        }

        private void Rewind()
        {
            currentKeyframe = 0;
            skinningData.BindPose.CopyTo(boneTransforms, 0);
        }

        public void Update(TimeSpan time, bool relativeToCurrentTime, Matrix rootTransform)
        {
            UpdateBoneTransforms(time, relativeToCurrentTime);
            UpdateWorldTransforms(rootTransform);
            for (int bone = 0; bone < skinTransforms.Length; bone++)
            {
                skinTransforms[bone] = skinningData.InverseBindPose[bone] * worldTransforms[bone];
            }
        }

        private void UpdateBoneTransforms(TimeSpan time, bool relativeToCurrentTime)
        {
            if (relativeToCurrentTime)
            {
                time += currentTime;
            }
            if (time >= currentClip.Duration)
            {
                if (loop)
                {
                    time = TimeSpan.FromTicks(time.Ticks % currentClip.Duration.Ticks);
                    Rewind();
                }
                else
                {
                    time = currentClip.Duration;
                    hasAnimationEnded = true;
                }
            }
            else if (time < currentTime)
            {
                Rewind();
            }
            currentTime = time;
            List<Keyframe> keyframes = currentClip.Keyframes;
            while (currentKeyframe < keyframes.Count && keyframes[currentKeyframe].Time <= currentTime)
            {
                boneTransforms[keyframes[currentKeyframe].Bone] = keyframes[currentKeyframe].Transform;
                currentKeyframe++;
            }
        }

        private void UpdateWorldTransforms(Matrix rootTransform)
        {
            for (int bone = 0; bone < worldTransforms.Length; bone++)
            {
                int parent = skinningData.SkeletonHierarchy[bone];
                worldTransforms[bone] = boneTransforms[bone] * (parent < 0 ? rootTransform : worldTransforms[parent]);
            }
        }

        public Matrix[] GetWorldTransforms()
        {
            return worldTransforms;
        }

        public Matrix[] GetSkinTransforms()
        {
            return skinTransforms;
        }
    }
}
