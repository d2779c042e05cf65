// Stand-in for the CustomAvatarAnimation library (custom avatar animation sample): animation data loaded from
// content and a keyframe player over the 71 avatar bones. Written from its callers. Its keyframes are
// SkinnedModel.Keyframe (the same shape; here each transform is relative to the bind pose). Leaves out keyframe
// interpolation (each key holds until the next) and the content pipeline processor.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using SkinnedModel;

namespace CustomAvatarAnimation
{
    /// <summary>A custom avatar animation as loaded from content (keyframes sorted by time).</summary>
    public class CustomAvatarAnimationData
    {
        public CustomAvatarAnimationData(string name, TimeSpan length, List<Keyframe> keyframes)
        {
            Name = name;
            Length = length;
            Keyframes = keyframes;
        }

        public string Name { get; private set; }

        public TimeSpan Length { get; private set; }

        public List<Keyframe> Keyframes { get; private set; }
    }

    /// <summary>Plays a custom animation; every bone starts at identity (the bind pose).</summary>
    public class CustomAvatarAnimationPlayer
    {
        private readonly TimeSpan length;
        private readonly List<Keyframe> keyframes;
        private readonly Matrix[] bones = new Matrix[AvatarSkeleton.BoneCount];
        private TimeSpan currentTime;
        private int currentKeyframe;

        public CustomAvatarAnimationPlayer(string name, TimeSpan length, List<Keyframe> keyframes)
        {
            this.length = length;
            this.keyframes = keyframes;
            BoneTransforms = new ReadOnlyCollection<Matrix>(bones);
            Restart();
        }

        /// <summary>The 71 bone transforms relative to the bind pose.</summary>
        public ReadOnlyCollection<Matrix> BoneTransforms { get; private set; }

        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            TimeSpan time = currentTime + elapsedAnimationTime;
            if (time >= length)
            {
                if (loop)
                {
                    time = TimeSpan.FromTicks(time.Ticks % length.Ticks);
                    Restart();
                }
                else
                {
                    time = length;
                }
            }
            currentTime = time;
            while (currentKeyframe < keyframes.Count && keyframes[currentKeyframe].Time <= currentTime)
            {
                bones[keyframes[currentKeyframe].Bone] = keyframes[currentKeyframe].Transform;
                currentKeyframe++;
            }
        }

        private void Restart()
        {
            currentKeyframe = 0;
            for (int i = 0; i < bones.Length; i++)
            {
                bones[i] = Matrix.Identity;
            }
        }
    }
}
