// Stand-in for XNA 3.1 avatars (AvatarDescription, AvatarRenderer, AvatarAnimation and their enums): a fixed
// 71-bone humanoid skeleton of its own, preset animations that sway the bones a little for a few seconds, and a
// renderer that is loaded at once and draws NOTHING. Leaves out real avatar assets, expressions and rendering;
// description bytes are random except byte 0, which holds the body type.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>Body type of an avatar (XML names Female/Male).</summary>
    public enum AvatarBodyType
    {
        Female,
        Male
    }

    /// <summary>Built-in avatar animations (the values the game casts from ints are kept).</summary>
    public enum AvatarAnimationPreset
    {
        Stand0 = 0,
        Stand1 = 1,
        Stand2 = 2,
        Celebrate = 3,
        Clap = 4,
        EnterFullViewTakePicture = 5,
        Collect = 6,
        Wave = 9,
        FemaleConfused = 21,
        FemaleLaugh = 22,
        FemaleCry = 23,
        MaleCry = 30
    }

    /// <summary>Facial expression of an avatar (no parts are modelled).</summary>
    public struct AvatarExpression
    {
    }

    /// <summary>The 1021 bytes that describe an avatar.</summary>
    public class AvatarDescription
    {
        private static readonly Random random = new Random();

        public AvatarDescription(byte[] data)
        {
            Description = data;
        }

        public byte[] Description { get; private set; }

        public static AvatarDescription CreateRandom()
        {
            lock (random)
            {
                return CreateRandom((AvatarBodyType)random.Next(2));
            }
        }

        public static AvatarDescription CreateRandom(AvatarBodyType bodyType)
        {
            byte[] data = new byte[1021];
            lock (random)
            {
                random.NextBytes(data);
            }
            data[0] = (byte)bodyType;
            return new AvatarDescription(data);
        }
    }

    /// <summary>The avatar skeleton shared by renderers and animations: 71 bones, parents before children.</summary>
    internal static class AvatarSkeleton
    {
        public const int BoneCount = 71;
        public static readonly ReadOnlyCollection<Matrix> BindPose;
        public static readonly ReadOnlyCollection<int> ParentBones;

        static AvatarSkeleton()
        {
            List<Matrix> pose = new List<Matrix>();
            List<int> parents = new List<int>();
            Action<int, float, float, float> add = (parent, x, y, z) =>
            {
                parents.Add(parent);
                pose.Add(Matrix.CreateTranslation(x, y, z));
            };
            add(-1, 0, 0, 0);           // 0 root
            add(0, 0, 0.9f, 0);         // 1 hips
            add(1, 0, 0.12f, 0);        // 2 spine
            add(1, 0.1f, -0.05f, 0);    // 3 left hip
            add(1, -0.1f, -0.05f, 0);   // 4 right hip
            add(3, 0, -0.4f, 0);        // 5 left knee
            add(4, 0, -0.4f, 0);        // 6 right knee
            add(5, 0, -0.4f, 0);        // 7 left ankle
            add(6, 0, -0.4f, 0);        // 8 right ankle
            add(2, 0, 0.12f, 0);        // 9 spine 1
            add(7, 0, -0.05f, 0.1f);    // 10 left toe
            add(8, 0, -0.05f, 0.1f);    // 11 right toe
            add(9, 0, 0.12f, 0);        // 12 spine 2
            add(12, 0, 0.1f, 0);        // 13 chest
            add(13, 0, 0.12f, 0);       // 14 neck
            add(13, 0.08f, 0.08f, 0);   // 15 left collar
            add(13, -0.08f, 0.08f, 0);  // 16 right collar
            add(15, 0.1f, 0, 0);        // 17 left shoulder
            add(16, -0.1f, 0, 0);       // 18 right shoulder
            add(14, 0, 0.12f, 0);       // 19 head
            add(17, 0.28f, 0, 0);       // 20 left elbow
            add(18, -0.28f, 0, 0);      // 21 right elbow
            add(20, 0.25f, 0, 0);       // 22 left wrist
            add(21, -0.25f, 0, 0);      // 23 right wrist
            for (int side = 0; side < 2; side++)
            {
                float s = side == 0 ? 1f : -1f;
                for (int finger = 0; finger < 5; finger++)
                {
                    add(22 + side, 0.08f * s, 0, (finger - 2) * 0.02f);     // 24..53 fingers, three joints each
                    add(parents.Count - 1, 0.03f * s, 0, 0);
                    add(parents.Count - 1, 0.03f * s, 0, 0);
                }
            }
            while (parents.Count < BoneCount)
            {
                add(19, 0, 0.05f, 0.08f);   // 54..70 face
            }
            BindPose = new ReadOnlyCollection<Matrix>(pose);
            ParentBones = new ReadOnlyCollection<int>(parents);
        }
    }

    /// <summary>Draws an avatar: here it is loaded at once and draws nothing.</summary>
    public class AvatarRenderer : IDisposable
    {
        public AvatarRenderer(AvatarDescription avatarDescription)
        {
            World = Matrix.Identity;
            View = Matrix.Identity;
            Projection = Matrix.Identity;
        }

        public bool IsLoaded { get { return true; } }

        public Matrix World { get; set; }

        public Matrix View { get; set; }

        public Matrix Projection { get; set; }

        /// <summary>Bind pose of the 71 bones, each relative to its parent.</summary>
        public ReadOnlyCollection<Matrix> BindPose { get { return AvatarSkeleton.BindPose; } }

        /// <summary>Parent of each bone (-1 for the root; a parent comes before its children).</summary>
        public ReadOnlyCollection<int> ParentBones { get { return AvatarSkeleton.ParentBones; } }

        /// <summary>Draws nothing (no avatar rendering in the stand-in).</summary>
        public void Draw(IList<Matrix> bones, AvatarExpression expression)
        {
        }

        public void Dispose()
        {
        }
    }

    /// <summary>A preset animation: a small sway of every bone over a few seconds.</summary>
    public class AvatarAnimation : IDisposable
    {
        private readonly Matrix[] bones = new Matrix[AvatarSkeleton.BoneCount];
        private TimeSpan position;

        public AvatarAnimation(AvatarAnimationPreset animationPreset)
        {
            Length = TimeSpan.FromSeconds(2 + (int)animationPreset % 3);
            BoneTransforms = new ReadOnlyCollection<Matrix>(bones);
            Pose();
        }

        public TimeSpan Length { get; private set; }

        /// <summary>Bone transforms relative to the bind pose.</summary>
        public ReadOnlyCollection<Matrix> BoneTransforms { get; private set; }

        public AvatarExpression Expression { get { return new AvatarExpression(); } }

        public TimeSpan CurrentPosition
        {
            get { return position; }
            set
            {
                position = value;
                Pose();
            }
        }

        /// <summary>Advances the animation; stops exactly at Length unless it loops.</summary>
        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            TimeSpan next = position + elapsedAnimationTime;
            if (next >= Length)
            {
                next = loop ? TimeSpan.FromTicks(next.Ticks % Length.Ticks) : Length;
            }
            CurrentPosition = next;
        }

        private void Pose()
        {
            double phase = 2 * Math.PI * position.Ticks / Length.Ticks;
            for (int i = 0; i < bones.Length; i++)
            {
                bones[i] = Matrix.CreateRotationZ(0.05f * (float)Math.Sin(phase + i));
            }
        }

        public void Dispose()
        {
        }
    }
}
