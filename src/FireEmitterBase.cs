/*
 * Renders a row of flame quads with the Effects/BillboardFlame shader. LoadContent creates the
 * vertex declaration, sets the shader's textures and fixed parameters, fills m_sprites and builds
 * the index buffer. The vertex buffer is created from m_sprites on the first Update and rebuilt
 * whenever RebuildVertices is set. The component's own Draw is empty, so the owner must call
 * CustomDraw after at least one Update. FireSetup turns on additive blending and turns off depth
 * writes and culling; FireRevert restores culling and depth writes. Rotate, Translate and Revolve
 * change the pose that CustomDraw turns into the world matrix.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace myChristmas
{
    public class FireEmitterBase : DrawableGameComponent
    {
        private DynamicVertexBuffer vb;
        private DynamicIndexBuffer ib;
        public bool RebuildVertices { get; set; }

        private VertexDeclaration m_vDec;

        public Vector3 myPosition;
        public Vector3 myScale;
        public Quaternion myRotation;

        public Color particleColor = Color.Red;

        public float particleScale = 1.0f;
        public float noiseFrequency = 0.1f;

        /// <summary>
        /// Holds four vertices per flame, laid out quad by quad; Update copies the array into the
        /// vertex buffer.
        /// </summary>
        public ParticleVertex[] m_sprites;

        /// <summary>
        /// Number of quads. Indices are stored as shorts, so 4*partCount must stay within the short
        /// range.
        /// </summary>
        public int partCount;

        Vector3 lastCamPos = Vector3.Zero;

        Effect effect;


        public FireEmitterBase(Game game, int particleCount, Color color)
            : base(game)
        {
            myPosition = Vector3.Zero;
            myScale = Vector3.One;
            myRotation = new Quaternion(0, 0, 0,1);
            partCount = particleCount;

            particleColor = color;
            
        }

        /// <summary>
        /// Holds the last height drawn by LoadParticles(true). LoadParticles(false) reuses it for
        /// every vertex, and it is 0 if no random pass has run.
        /// </summary>
        float Height;

        protected override void LoadContent()
        {

            m_vDec = new VertexDeclaration(
            base.Game.GraphicsDevice, ParticleVertex.VertexElements);

            effect = base.Game.Content.Load<Effect>("Effects/BillboardFlame");
            effect.Parameters["flameTexture"].SetValue(base.Game.Content.Load<Texture2D>("Fireplace/flame"));
            effect.Parameters["noiseTexture"].SetValue(base.Game.Content.Load<Texture3D>("Fireplace/noise1"));
            effect.Parameters["flameColor"].SetValue(Color.White.ToVector4());
            effect.Parameters["noiseStrength"].SetValue(1f);
            effect.Parameters["timeScale"].SetValue(3f);


            LoadParticles(true);

            // Index buffer
            short[] ibData = new short[6 * partCount];

            // Each quad i owns vertices 4i to 4i+3 and two triangles, (0,1,2) and (1,3,2), counted
            // from 4i; for i = 2 that gives 8,9,10,9,11,10.
            for (int i = 0; i < partCount; i++)
            {
                int i6 = i * 6;
                int i4 = i * 4;
                ibData[i6] = (short)(0 + i4);
                ibData[i6 + 1] = (short)(1 + i4);
                ibData[i6 + 2] = (short)(2 + i4);

                ibData[i6 + 3] = (short)(1 + i4);
                ibData[i6 + 4] = (short)(3 + i4);
                ibData[i6 + 5] = (short)(2 + i4);
            }

            ib = new DynamicIndexBuffer(
              base.Game.GraphicsDevice,
              typeof(short),
              6 * partCount,
              BufferUsage.WriteOnly);
            ib.SetData<short>(ibData);

            RebuildVertices = false;
            base.LoadContent();
        }

        /// <summary>
        /// Rebuilds m_sprites as partCount quads spread along X. With randomOn, each vertex draws
        /// its own height in the range [2, 5) and stores it in Height. Without it, every vertex
        /// takes the stored Height, so all quads get the same height.
        /// </summary>
        public void LoadParticles(bool randomOn)
        {
            m_sprites = new ParticleVertex[partCount * 4];

            float randomHeight = 2.0f;
            Random rand = new Random();

            // i advances by 4, so it is the index of the quad's first vertex rather than the quad
            // number; it feeds both Data.X and the X spacing.
            for (int i = 0; i < m_sprites.Length; i = i + 4)
            {
                for (int j = 0; j < 4; j++)
                {
                    if (randomOn)
                    {
                        randomHeight = 2 + (float)(rand.NextDouble() * 3);
                        Height = randomHeight;
                    }
                    else
                    {
                        randomHeight = Height;
                    }
                    m_sprites[i + j].Data = new Vector4(i, particleScale, particleScale * randomHeight, 1.0f);

                    // The X offset is particleScale*i/7, so with scale 1 consecutive quads are 4/7
                    // of a unit apart and the third quad (i = 8) sits about 1.14 along.
                    float particleX = myPosition.X + particleScale * i / 7;
                    float particleZ = myPosition.Z;

                    // Y is raised by half of Data.Z, the scaled height, so a height of 4 at scale
                    // 1 puts the vertex 2 units above myPosition.Y.
                    m_sprites[i + j].Position = new Vector3(
                    particleX,
                    myPosition.Y + (m_sprites[i + j].Data.Z) / 2,
                    particleZ);

                    m_sprites[i + j].Color = particleColor;

                    // Corner texture coordinates follow the index order: vertex 0 is (0,0), 1 is
                    // (1,0), 2 is (0,1) and 3 is (1,1).
                    switch (j)
                    {
                        case 0: m_sprites[i + j].TextureCoordinate = Vector2.Zero;
                            break;
                        case 1: m_sprites[i + j].TextureCoordinate = new Vector2(1.0f, 0.0f);
                            break;
                        case 2: m_sprites[i + j].TextureCoordinate = new Vector2(0.0f, 1f);
                            break;
                        case 3: m_sprites[i + j].TextureCoordinate = Vector2.One;
                            break;

                    }

                }
            }
        }

        public override void Update( GameTime gameTime )
        {

            // The vertex buffer is created on the first Update and replaced (the old one disposed)
            // on each rebuild.
            if ( vb == null | RebuildVertices)
            {
                // A flagged rebuild regenerates the vertices without randomness and reuses Height.
                // The first creation uses the array built in LoadContent.
                if ( RebuildVertices )
                    LoadParticles( false );

                RebuildVertices = false;
                if (vb != null)
                    vb.Dispose();
                vb = new DynamicVertexBuffer(
                 base.Game.GraphicsDevice,
                 typeof( ParticleVertex ),
                 4 * partCount,
                 BufferUsage.WriteOnly );


                vb.SetData<ParticleVertex>( m_sprites );

            }


            // The shader's animation clock is taken from real elapsed seconds rather than game
            // time.
            effect.Parameters["ticks"].SetValue((float)gameTime.TotalRealTime.TotalSeconds);

            base.Update(gameTime);
        }

        /// <summary>
        /// Sets additive blending (One, One) so overlapping flames brighten. It also stops depth
        /// writes so flames do not hide one another, and disables culling so quads show from either
        /// side.
        /// </summary>
        public void FireSetup()
        {
            base.Game.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            base.Game.GraphicsDevice.RenderState.SourceBlend = Blend.One;
            base.Game.GraphicsDevice.RenderState.DestinationBlend = Blend.One;
            base.Game.GraphicsDevice.RenderState.DepthBufferWriteEnable = false;
            base.Game.GraphicsDevice.RenderState.CullMode = CullMode.None;
        }

        /// <summary>
        /// Restores only back-face culling and depth writes; alpha blending and the blend factors
        /// stay as FireSetup left them.
        /// </summary>
        public void FireRevert()
        {
            base.Game.GraphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
            base.Game.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
        }

        /// <summary>
        /// Binds the declaration, vertex buffer and index buffer, then draws all partCount quads
        /// (two triangles each) in every pass of the current technique. The world matrix applies
        /// scale, then rotation, then translation. View, projection and eye position are read from
        /// Main.Camera on each call.
        /// </summary>
        public void CustomDraw(GameTime gameTime)
        {
            base.Game.GraphicsDevice.VertexDeclaration = m_vDec;
            base.Game.GraphicsDevice.Vertices[0].SetSource(vb, 0,
              ParticleVertex.SizeInBytes);
            base.Game.GraphicsDevice.Indices = ib;

            Matrix world = Matrix.CreateScale(myScale) *
                Matrix.CreateFromQuaternion(myRotation) *
                Matrix.CreateTranslation(myPosition);
            Matrix viewprojection = Main.Camera.ViewMatrix *
                Main.Camera.ProjectionMatrix;

            effect.Parameters["world"].SetValue(world);
            effect.Parameters["vp"].SetValue(viewprojection);
            effect.Parameters["EyePosition"].SetValue(Main.Camera.Position);
            effect.Parameters["noiseFreq"].SetValue(noiseFrequency);

            effect.Begin();
            for (int i = 0; i < effect.CurrentTechnique.Passes.Count; i++)
            {
                effect.CurrentTechnique.Passes[i].Begin();
                base.Game.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList,
                  0, 0, 4 * partCount, 0, partCount * 2);
                effect.CurrentTechnique.Passes[i].End();
            }
            effect.End();
        }

        public override void Draw(GameTime gameTime)
        {

        }

        /// <summary>
        /// axis is given in the emitter's local frame and is turned into world space by the current
        /// rotation before being combined. Normalising keeps the quaternion at unit length as small
        /// errors build up.
        /// </summary>
        public void Rotate(Vector3 axis, float angle)
        {
            axis = Vector3.Transform(axis,
            Matrix.CreateFromQuaternion(
            myRotation));

            myRotation = Quaternion.Normalize(
              Quaternion.CreateFromAxisAngle(axis, angle) *
              myRotation);

        }

        /// <summary>
        /// distance is in the emitter's local frame, so the move follows the emitter's current
        /// rotation.
        /// </summary>
        public void Translate(Vector3 distance)
        {

            myPosition += Vector3.Transform(distance,
              Matrix.CreateFromQuaternion(myRotation));
        }

        /// <summary>
        /// Turns the emitter by angle about its local axis. It then swings myPosition around target
        /// about that same axis, expressed with the updated rotation, so the emitter orbits while
        /// it turns.
        /// </summary>
        public void Revolve(Vector3 target, Vector3 axis, float angle)
        {
            Rotate(axis, angle);

            Vector3 globalAxis = Vector3.Transform(axis,
              Matrix.CreateFromQuaternion(myRotation));
            Quaternion q = Quaternion.CreateFromAxisAngle(
              globalAxis, angle);

            myPosition = target + Vector3.Transform(myPosition - target,
              Matrix.CreateFromQuaternion(q));
        }
    }

}
