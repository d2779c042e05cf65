// Stand-in for the XNA content readers of the sample libraries: reads the placeholder XML formats of
// SkinnedModel.SkinnedSphere[] and CustomAvatarAnimation.CustomAvatarAnimationData, and builds a model's
// SkinningData from its <Clip> elements. Leaves out compiled .xnb content and every other reader.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using SkinnedModel;
using CustomAvatarAnimation;

namespace Microsoft.Xna.Framework.Content
{
    /// <summary>Readers the ContentManager calls for types it does not read itself.</summary>
    internal static class ContentReaders
    {
        /// <summary>Reads an existing .xml file as SkinnedSphere[] or CustomAvatarAnimationData.</summary>
        internal static object Read(Type type, string file)
        {
            XElement root = XDocument.Load(file).Root;
            if (type == typeof(SkinnedSphere[]))
            {
                return root.Elements("Sphere").Select(e => new SkinnedSphere
                {
                    BoneName = (string)e.Attribute("BoneName"),
                    Radius = ReadFloat(e, "Radius"),
                    Offset = ReadFloat(e, "Offset")
                }).ToArray();
            }
            if (type == typeof(CustomAvatarAnimationData))
            {
                return new CustomAvatarAnimationData((string)root.Attribute("Name"), ReadTime(root, "Length"),
                    ReadKeyframes(root));
            }
            throw new ContentLoadException("No reader for content type " + type.FullName + ": " + file);
        }

        /// <summary>Skinning data of a model from its &lt;Clip&gt; elements, or null when it has none.</summary>
        internal static SkinningData ReadSkinningData(XElement modelRoot, List<string> boneNames, List<int> parents, List<Matrix> bindPose)
        {
            if (modelRoot.Element("Clip") == null)
            {
                return null;
            }
            Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
            foreach (XElement clip in modelRoot.Elements("Clip"))
            {
                clips[(string)clip.Attribute("Name")] = new AnimationClip(ReadTime(clip, "Duration"),
                    ReadKeyframes(clip));
            }
            List<Matrix> absolute = new List<Matrix>();
            Dictionary<string, int> boneIndices = new Dictionary<string, int>();
            for (int i = 0; i < bindPose.Count; i++)
            {
                absolute.Add(parents[i] < 0 ? bindPose[i] : bindPose[i] * absolute[parents[i]]);
                boneIndices[boneNames[i]] = i;
            }
            return new SkinningData(clips, bindPose, absolute.Select(m => Matrix.Invert(m)).ToList(), parents, boneIndices);
        }

        /// <summary>The &lt;Key Bone Time Rotation Translation&gt; children, sorted by time.</summary>
        private static List<Keyframe> ReadKeyframes(XElement parent)
        {
            return parent.Elements("Key")
                .Select(e => new Keyframe((int)e.Attribute("Bone"), ReadTime(e, "Time"), ReadTransform(e)))
                .OrderBy(k => k.Time).ToList();
        }

        private static float ReadFloat(XElement e, string name)
        {
            return float.Parse((string)e.Attribute(name), CultureInfo.InvariantCulture);
        }

        private static TimeSpan ReadTime(XElement e, string name)
        {
            return TimeSpan.FromSeconds(double.Parse((string)e.Attribute(name), CultureInfo.InvariantCulture));
        }

        /// <summary>Rotation "yaw pitch roll" (degrees) then Translation "x y z" of a key or bone; both optional.</summary>
        internal static Matrix ReadTransform(XElement e)
        {
            float[] r = ReadVector(e, "Rotation");
            float[] t = ReadVector(e, "Translation");
            return Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(r[0]), MathHelper.ToRadians(r[1]), MathHelper.ToRadians(r[2]))
                * Matrix.CreateTranslation(t[0], t[1], t[2]);
        }

        private static float[] ReadVector(XElement e, string name)
        {
            string text = (string)e.Attribute(name) ?? "0 0 0";
            return text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        }
    }
}
