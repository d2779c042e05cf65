// Stand-in for XNA 3.1 Model, ModelBone, ModelMesh, their collections, Effect, EffectParameter and BasicEffect
// (Microsoft.Xna.Framework.Graphics). The bone hierarchy and transforms are real (CopyAbsoluteBoneTransformsTo
// computes); the meshes have no geometry and DRAW NOTHING, and the effects take and ignore the values set on them
// (any parameter name exists). Leaves out Model.Root, names and lookups by name, mesh parts, vertex/index
// buffers, bounding spheres, techniques/passes, lights and Effect cloning.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>One node of a model's bone hierarchy.</summary>
    public sealed class ModelBone
    {
        internal ModelBone(int index, ModelBone parent, Matrix transform)
        {
            Index = index;
            Parent = parent;
            Transform = transform;
        }

        public int Index { get; private set; }
        public ModelBone Parent { get; private set; }
        /// <summary>Transform relative to the parent bone.</summary>
        public Matrix Transform { get; set; }
    }

    /// <summary>The bones of a model, in order (a parent comes before its children).</summary>
    public sealed class ModelBoneCollection : ReadOnlyCollection<ModelBone>
    {
        internal ModelBoneCollection(IList<ModelBone> bones) : base(bones) { }
    }

    /// <summary>The meshes of a model.</summary>
    public sealed class ModelMeshCollection : ReadOnlyCollection<ModelMesh>
    {
        internal ModelMeshCollection(IList<ModelMesh> meshes) : base(meshes) { }
    }

    /// <summary>The effects of a mesh.</summary>
    public sealed class ModelEffectCollection : ReadOnlyCollection<Effect>
    {
        internal ModelEffectCollection(IList<Effect> effects) : base(effects) { }
    }

    /// <summary>A mesh attached to a bone; it has no geometry and Draw draws nothing.</summary>
    public sealed class ModelMesh
    {
        internal ModelMesh(ModelBone parentBone, Effect effect)
        {
            ParentBone = parentBone;
            Effects = new ModelEffectCollection(new[] { effect });
        }

        public ModelBone ParentBone { get; private set; }
        public ModelEffectCollection Effects { get; private set; }

        public void Draw()
        {
        }
    }

    /// <summary>Bones and meshes loaded from the placeholder model XML; Tag holds the skinning data if any.</summary>
    public sealed class Model
    {
        internal Model(IList<ModelBone> bones, IList<ModelMesh> meshes)
        {
            Bones = new ModelBoneCollection(bones);
            Meshes = new ModelMeshCollection(meshes);
        }

        public ModelBoneCollection Bones { get; private set; }
        public ModelMeshCollection Meshes { get; private set; }
        public object Tag { get; set; }

        /// <summary>Each bone's transform relative to the model: its own transform times its parent's.</summary>
        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms)
        {
            foreach (ModelBone bone in Bones)
            {
                destinationBoneTransforms[bone.Index] = bone.Parent == null
                    ? bone.Transform
                    : bone.Transform * destinationBoneTransforms[bone.Parent.Index];
            }
        }
    }

    /// <summary>A named effect parameter; the values set are not used (nothing is drawn).</summary>
    public sealed class EffectParameter
    {
        internal EffectParameter()
        {
        }

        public void SetValue(Matrix value) { }
        public void SetValue(Matrix[] value) { }
    }

    /// <summary>Parameters by name; a name not yet used is created (there is no shader to declare them).</summary>
    public sealed class EffectParameterCollection
    {
        private readonly Dictionary<string, EffectParameter> parameters = new Dictionary<string, EffectParameter>();

        internal EffectParameterCollection()
        {
        }

        public EffectParameter this[string name]
        {
            get
            {
                EffectParameter parameter;
                if (!parameters.TryGetValue(name, out parameter))
                {
                    parameter = new EffectParameter();
                    parameters.Add(name, parameter);
                }
                return parameter;
            }
        }
    }

    /// <summary>A shader stand-in: only its parameters; it draws nothing.</summary>
    public class Effect
    {
        internal Effect()
        {
            Parameters = new EffectParameterCollection();
        }

        public EffectParameterCollection Parameters { get; private set; }
    }

    /// <summary>The fixed-function effect stand-in: keeps the values callers set; it draws nothing.</summary>
    public class BasicEffect : Effect
    {
        internal BasicEffect()
        {
        }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public bool PreferPerPixelLighting { get; set; }
    }
}
