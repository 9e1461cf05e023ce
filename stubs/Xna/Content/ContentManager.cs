// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Content): gives blank placeholder assets, or reads <RootDirectory>/<name>.xml where one ships.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager : IDisposable
    {
        readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        readonly IServiceProvider serviceProvider;

        public ContentManager(IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
            RootDirectory = "";
        }

        public string RootDirectory { get; set; }

        /// <summary>
        /// Assets are placeholders built in memory rather than read from compiled .xnb files, so a
        /// missing asset never raises ContentLoadException as in XNA; a null name throws
        /// NullReferenceException here, where XNA throws ArgumentNullException.
        /// </summary>
        public virtual T Load<T>(string assetName)
        {
            string name = assetName.Replace('\\', '/');
            lock (loaded)
            {
                object asset;
                if (!loaded.TryGetValue(name, out asset))
                    loaded[name] = asset = Create(typeof(T), name);
                return (T)asset;
            }
        }

        object Create(Type type, string name)
        {
            IGraphicsDeviceService service = (IGraphicsDeviceService)serviceProvider.GetService(typeof(IGraphicsDeviceService));
            GraphicsDevice device = service == null ? null : service.GraphicsDevice;
            if (type == typeof(Texture2D))
                return new Texture2D(device, 64, 64) { Name = name };
            if (type == typeof(Texture3D))
                return new Texture3D(device) { Name = name };
            if (type == typeof(SpriteFont))
                return new SpriteFont();
            if (type == typeof(Effect))
                return new Effect(device) { Name = name };
            if (type == typeof(Model))
                return CreateModel(name, device);
            object asset = Activator.CreateInstance(type, true);
            PropertyInfo property = type.GetProperty("Name", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (property != null && property.CanWrite)
                property.SetValue(asset, name);
            return asset;
        }

        Model CreateModel(string name, GraphicsDevice device)
        {
            ModelBone root = new ModelBone(0, null, Matrix.Identity);
            List<ModelBone> bones = new List<ModelBone> { root };
            List<ModelMesh> meshes = new List<ModelMesh>();
            // Models come from an XML file here instead of an .xnb; without that file the model
            // has only a root bone and no meshes.
            string file = Path.Combine(AppContext.BaseDirectory, RootDirectory ?? "", name + ".xml");
            if (File.Exists(file))
            {
                foreach (XElement element in XDocument.Load(file).Root.Elements("Mesh"))
                {
                    string meshName = (string)element.Attribute("Name");
                    ModelBone bone = new ModelBone(bones.Count, root, Matrix.CreateTranslation(
                        (float)element.Attribute("X"), (float)element.Attribute("Y"), (float)element.Attribute("Z")));
                    bones.Add(bone);
                    meshes.Add(new ModelMesh(meshName, bone, new BoundingSphere(Vector3.Zero, (float)element.Attribute("Radius")),
                        new[] { new ModelMeshPart(new BasicEffect(device)) }));
                }
            }
            return new Model(bones, meshes);
        }

        public virtual void Unload()
        {
            lock (loaded)
            {
                foreach (object asset in loaded.Values)
                    if (asset is IDisposable)
                        ((IDisposable)asset).Dispose();
                loaded.Clear();
            }
        }

        public void Dispose()
        {
            Unload();
        }
    }
}
