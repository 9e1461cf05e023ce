// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics): effects whose parameters and techniques exist by any name and keep their values.
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public class Effect : GraphicsResource
    {
        internal Effect(GraphicsDevice graphicsDevice)
        {
            GraphicsDevice = graphicsDevice;
            Parameters = new EffectParameterCollection();
            Techniques = new EffectTechniqueCollection();
            CurrentTechnique = Techniques["Default"];
        }

        public EffectParameterCollection Parameters { get; private set; }
        public EffectTechniqueCollection Techniques { get; private set; }
        public EffectTechnique CurrentTechnique { get; set; }

        public void Begin()
        {
        }

        public void End()
        {
        }

        /// <summary>
        /// BasicEffect does not override this, so cloning one yields a plain Effect that copies
        /// only parameter values and the current technique; XNA returns a BasicEffect.
        /// </summary>
        public virtual Effect Clone(GraphicsDevice device)
        {
            Effect clone = new Effect(device);
            foreach (EffectParameter parameter in Parameters.All)
                clone.Parameters[parameter.Name].Value = parameter.Value;
            clone.CurrentTechnique = clone.Techniques[CurrentTechnique.Name];
            return clone;
        }
    }

    public sealed class EffectParameter
    {
        internal EffectParameter(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        internal object Value { get; set; }

        public void SetValue(float value) { Value = value; }
        public void SetValue(float[] value) { Value = value.Clone(); }
        public void SetValue(Matrix value) { Value = value; }
        public void SetValue(Texture value) { Value = value; }
        public void SetValue(Vector2 value) { Value = value; }
        public void SetValue(Vector2[] value) { Value = value.Clone(); }
        public void SetValue(Vector3 value) { Value = value; }
        public void SetValue(Vector4 value) { Value = value; }
    }

    public sealed class EffectParameterCollection
    {
        readonly Dictionary<string, EffectParameter> parameters = new Dictionary<string, EffectParameter>();

        /// <summary>
        /// An unknown name adds and returns a new parameter here, so any name works; XNA returns
        /// null for a name the effect does not declare.
        /// </summary>
        public EffectParameter this[string name]
        {
            get
            {
                EffectParameter parameter;
                if (!parameters.TryGetValue(name, out parameter))
                    parameters[name] = parameter = new EffectParameter(name);
                return parameter;
            }
        }

        internal IEnumerable<EffectParameter> All { get { return parameters.Values; } }
    }

    public sealed class EffectTechnique
    {
        internal EffectTechnique(string name)
        {
            Name = name;
            Passes = new EffectPassCollection(new EffectPass());
        }

        public string Name { get; private set; }
        public EffectPassCollection Passes { get; private set; }
    }

    public sealed class EffectTechniqueCollection
    {
        readonly Dictionary<string, EffectTechnique> techniques = new Dictionary<string, EffectTechnique>();

        /// <summary>
        /// An unknown name creates a technique with one empty pass here; XNA returns null instead.
        /// </summary>
        public EffectTechnique this[string name]
        {
            get
            {
                EffectTechnique technique;
                if (!techniques.TryGetValue(name, out technique))
                    techniques[name] = technique = new EffectTechnique(name);
                return technique;
            }
        }
    }

    public sealed class EffectPass
    {
        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    public sealed class EffectPassCollection : IEnumerable<EffectPass>
    {
        readonly List<EffectPass> passes;

        internal EffectPassCollection(params EffectPass[] passes)
        {
            this.passes = new List<EffectPass>(passes);
        }

        public int Count { get { return passes.Count; } }
        public EffectPass this[int index] { get { return passes[index]; } }

        public IEnumerator<EffectPass> GetEnumerator()
        {
            return passes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class BasicDirectionalLight
    {
        internal BasicDirectionalLight()
        {
        }

        public bool Enabled { get; set; }
        public Vector3 Direction { get; set; } = new Vector3(0f, 0f, -1f);
        public Vector3 DiffuseColor { get; set; } = Vector3.One;
        public Vector3 SpecularColor { get; set; } = Vector3.Zero;
    }

    public class BasicEffect : Effect
    {
        internal BasicEffect(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {
        }

        public Matrix World { get; set; } = Matrix.Identity;
        public Matrix View { get; set; } = Matrix.Identity;
        public Matrix Projection { get; set; } = Matrix.Identity;
        public float Alpha { get; set; } = 1f;
        public Vector3 DiffuseColor { get; set; } = Vector3.One;
        public Vector3 AmbientLightColor { get; set; } = Vector3.Zero;
        public float SpecularPower { get; set; } = 16f;
        public bool LightingEnabled { get; set; }
        public bool PreferPerPixelLighting { get; set; }
        public Texture2D Texture { get; set; }
        public BasicDirectionalLight DirectionalLight0 { get; } = new BasicDirectionalLight();
    }
}
