// Stand-in for XNA 3.1 ContentManager and ContentLoadException (Microsoft.Xna.Framework.Content). Instead of
// .xnb files it reads the placeholder formats of the project's content: Texture2D from <asset>.png, SpriteFont
// from <asset>.spritefont, SoundEffect and Song from <asset>.wav, Model from <asset>.xml (bones and meshes; the
// skinning Tag through ContentReaders.ReadSkinningData), any other type from <asset>.xml through
// ContentReaders.Read. Assets are cached by name until Unload. Leaves out ReadAsset/OpenStream overrides,
// the one-argument constructor, ServiceProvider, shared resources and Dispose.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework.Content
{
    /// <summary>Thrown when an asset cannot be found or read.</summary>
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message) { }
    }

    /// <summary>Loads and caches the game's assets from RootDirectory.</summary>
    public class ContentManager
    {
        private readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            RootDirectory = rootDirectory;
        }

        public string RootDirectory { get; set; }

        /// <summary>The asset, read on first use and cached by name; ContentLoadException if its file is missing.</summary>
        public virtual T Load<T>(string assetName)
        {
            string key = assetName.Replace('\\', '/');
            lock (loaded)
            {
                object asset;
                if (!loaded.TryGetValue(key, out asset))
                {
                    string path = Path.Combine(RootDirectory, key.Replace('/', Path.DirectorySeparatorChar));
                    asset = Read(typeof(T), assetName, path);
                    loaded.Add(key, asset);
                }
                return (T)asset;
            }
        }

        private static object Read(Type type, string assetName, string path)
        {
            if (type == typeof(Texture2D))
            {
                return Texture2D.FromPng(Need(assetName, path, ".png"));
            }
            if (type == typeof(SpriteFont))
            {
                return SpriteFont.FromFile(Need(assetName, path, ".spritefont"));
            }
            if (type == typeof(SoundEffect))
            {
                return new SoundEffect(Need(assetName, path, ".wav"));
            }
            if (type == typeof(Song))
            {
                return new Song(Need(assetName, path, ".wav"));
            }
            if (type == typeof(Model))
            {
                return ReadModel(XDocument.Load(Need(assetName, path, ".xml")).Root);
            }
            return ContentReaders.Read(type, Need(assetName, path, ".xml"));
        }

        private static string Need(string assetName, string path, string extension)
        {
            if (!File.Exists(path + extension))
            {
                throw new ContentLoadException("Error loading \"" + assetName + "\". File not found: " + path + extension);
            }
            return path + extension;
        }

        /// <summary>
        /// Model XML: Bone elements in order (Name, Parent index or -1, Translation "x y z", Rotation "yaw pitch roll"
        /// in degrees), Mesh elements (Bone index) and, for a skinned model, Clip elements read by ContentReaders.
        /// </summary>
        private static Model ReadModel(XElement root)
        {
            List<ModelBone> bones = new List<ModelBone>();
            List<string> names = new List<string>();
            List<int> parents = new List<int>();
            List<Matrix> bindPose = new List<Matrix>();
            foreach (XElement element in root.Elements("Bone"))
            {
                string name = (string)element.Attribute("Name");
                int parent = (int?)element.Attribute("Parent") ?? -1;
                Matrix transform = ContentReaders.ReadTransform(element);
                bones.Add(new ModelBone(bones.Count, parent < 0 ? null : bones[parent], transform));
                names.Add(name);
                parents.Add(parent);
                bindPose.Add(transform);
            }
            object skinning = ContentReaders.ReadSkinningData(root, names, parents, bindPose);
            List<ModelMesh> meshes = root.Elements("Mesh").Select(m => new ModelMesh(bones[(int?)m.Attribute("Bone") ?? 0],
                skinning == null ? new BasicEffect() : new Effect())).ToList();
            Model model = new Model(bones, meshes);
            model.Tag = skinning;
            return model;
        }

        /// <summary>Drops every cached asset, disposing those that can be.</summary>
        public virtual void Unload()
        {
            lock (loaded)
            {
                foreach (IDisposable asset in loaded.Values.OfType<IDisposable>())
                {
                    asset.Dispose();
                }
                loaded.Clear();
            }
        }
    }
}
