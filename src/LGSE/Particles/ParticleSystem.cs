using System;
using LGSE.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using myChristmas;

namespace LGSE.Particles
{
    /// <summary>
    /// Particles that are born, move under gravity, grow, fade and die, drawn as camera-facing quads.
    /// Updated as a game component; its owner draws it with CustomDraw after SetCamera.
    /// </summary>
    public abstract class ParticleSystem : DrawableGameComponent
    {
        struct Particle
        {
            public Vector3 Position;
            public Vector3 Velocity;
            public Color Color;
            public float Age;
            public float Life;
            public float StartSize;
            public float EndSize;
            public float Rotation;
            public float RotateSpeed;
        }

        /// <summary>
        /// The corners of a quad's two triangles, as texture coordinates.
        /// </summary>
        static readonly Vector2[] corners =
        {
            new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1),
            new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1),
        };

        readonly ContentManager content;
        readonly ParticleSettings settings = new ParticleSettings();
        readonly Particle[] particles;
        readonly ParticleVertex[] vertices;
        int count;

        Texture2D texture;
        Effect effect;
        VertexDeclaration vertexDeclaration;
        Matrix view = Matrix.Identity;
        Matrix projection = Matrix.Identity;

        protected ParticleSystem(Game game, ContentManager content)
            : base(game)
        {
            this.content = content;
            GlobalAlpha = 1;
            InitializeSettings(settings);
            particles = new Particle[settings.MaxParticles];
            vertices = new ParticleVertex[settings.MaxParticles * corners.Length];
        }

        /// <summary>
        /// Scales the alpha of every particle drawn.
        /// </summary>
        public float GlobalAlpha { get; set; }

        protected abstract void InitializeSettings(ParticleSettings settings);

        protected override void LoadContent()
        {
            texture = content.Load<Texture2D>(settings.TextureName);
            effect = content.Load<Effect>("Effects/ParticleEffect");
            vertexDeclaration = new VertexDeclaration(GraphicsDevice, ParticleVertex.VertexElements);
        }

        public void SetCamera(Matrix view, Matrix projection)
        {
            this.view = view;
            this.projection = projection;
        }

        /// <summary>
        /// Adds a particle moving with the given velocity plus a random one within the settings'
        /// bounds. Nothing is added while MaxParticles are alive.
        /// </summary>
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            if (count == particles.Length)
                return;

            float horizontal = Between(settings.MinHorizontalVelocity, settings.MaxHorizontalVelocity);
            double direction = GameHelper.Random.NextDouble() * MathHelper.TwoPi;

            Particle particle;
            particle.Position = position;
            particle.Velocity = velocity + new Vector3(horizontal * (float)Math.Cos(direction),
                Between(settings.MinVerticalVelocity, settings.MaxVerticalVelocity),
                horizontal * (float)Math.Sin(direction));
            particle.Color = Color.Lerp(settings.MinColor, settings.MaxColor, (float)GameHelper.Random.NextDouble());
            particle.Age = 0;
            particle.Life = (float)settings.Duration.TotalSeconds /
                (1 + settings.DurationRandomness * (float)GameHelper.Random.NextDouble());
            particle.StartSize = Between(settings.MinStartSize, settings.MaxStartSize);
            particle.EndSize = Between(settings.MinEndSize, settings.MaxEndSize);
            particle.Rotation = 0;
            particle.RotateSpeed = Between(settings.MinRotateSpeed, settings.MaxRotateSpeed);
            particles[count++] = particle;
        }

        static float Between(float min, float max)
        {
            return MathHelper.Lerp(min, max, (float)GameHelper.Random.NextDouble());
        }

        /// <summary>
        /// Ages every particle, retires those past their life, and moves and spins the rest.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            int i = 0;
            while (i < count)
            {
                ref Particle particle = ref particles[i];
                particle.Age += elapsed;
                if (particle.Age >= particle.Life)
                {
                    particle = particles[--count];
                    continue;
                }
                particle.Velocity += settings.Gravity * elapsed;
                particle.Position += particle.Velocity * elapsed;
                particle.Rotation += particle.RotateSpeed * elapsed;
                i++;
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Draws the live particles with the settings' blend. Each quad corner carries the
        /// particle's centre and colour, and in its data the rotation, size (twice) and alpha,
        /// for the effect to turn into a quad facing the camera. A particle fades in over the
        /// first tenth of its life and out over the rest.
        /// </summary>
        public void CustomDraw(GameTime gameTime)
        {
            if (count == 0)
                return;

            int v = 0;
            for (int i = 0; i < count; i++)
            {
                Particle particle = particles[i];
                float age = particle.Age / particle.Life;
                float size = MathHelper.Lerp(particle.StartSize, particle.EndSize, age);
                float alpha = particle.Color.A / 255f * Math.Min(1, age * 10) * (1 - age) * GlobalAlpha;
                foreach (Vector2 corner in corners)
                {
                    ParticleVertex vertex = new ParticleVertex(particle.Position, corner, new Vector2(size), particle.Color);
                    vertex.Data = new Vector4(particle.Rotation, size, size, alpha);
                    vertices[v++] = vertex;
                }
            }

            GraphicsDevice device = GraphicsDevice;
            device.RenderState.AlphaBlendEnable = true;
            device.RenderState.SourceBlend = settings.SourceBlend;
            device.RenderState.DestinationBlend = settings.DestinationBlend;
            device.RenderState.DepthBufferWriteEnable = false;
            device.VertexDeclaration = vertexDeclaration;

            effect.Parameters["View"].SetValue(view);
            effect.Parameters["Projection"].SetValue(projection);
            effect.Parameters["Texture"].SetValue(texture);
            effect.Begin();
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                device.DrawUserPrimitives(PrimitiveType.TriangleList, vertices, 0, count * 2);
                pass.End();
            }
            effect.End();

            device.RenderState.DepthBufferWriteEnable = true;
            device.RenderState.AlphaBlendEnable = false;
        }
    }
}
