/*
 * Builds and draws a festive living-room scene: a room model lit through a projected shadow map,
 * props that change with a Santa flag, a tree with three strands of coloured point-sprite bulbs, a
 * fireplace, a record player, an outdoor view and translucent glass. The constructor loads every
 * model and copies the room's original textures before swapping its effects for a
 * shadow-projection effect, then finds bulb meshes on the tree-lights model and places a sprite at
 * each one. Each Draw renders the room twice through DrawScene, first into a float render target
 * as a shadow map, then to the screen sampling that map. It then draws the props, animates ambient
 * flicker and bulb brightness, and draws additive sprites and alpha-blended glass last. Timers for
 * pulsing, on/off blinking and strand alternation live in fields shared between Draw and
 * LightBrightness.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using LGSE;
using LGSE.Helpers;
using LGSE.Particles;
using LGSE.Entities;

namespace myChristmas
{
    /// <summary>
    /// Passes the environment-mapping technique to the Entity base; Update overrides the base,
    /// while Draw is a separate public method that takes the frame time.
    /// </summary>
    class Room : Entity
    {
        /// <summary>
        /// Handed by reference to GameHelper.ObjectPlacement on every DrawModel call, so input
        /// handling may change it at run time.
        /// </summary>
        private Vector3 position = new Vector3(0.191f, 1.0f, -3.45f);
        private RecordPlayer recordPlayer;
        private Model presents, netting, treeLights, fullMilk, emptyMilk, glass,
            fullPlateBiscuits, eatenBiscuits, frostedGlass, backLight;
        private Effect pointSpritesEffect;
        /// <summary>
        /// Bulb sprites for the three tree strands, with 64, 64 and 63 points; each vertex's colour
        /// alpha carries that bulb's current brightness.
        /// </summary>
        private VertexPositionColor[] spriteArrayLights1, spriteArrayLights2, spriteArrayLights3;
        /// <summary>
        /// Per-bulb blink timers, one for each sprite at the same index, read only by the
        /// Color_cycle light type.
        /// </summary>
        private LightTime[] lights1, lights2, lights3;
        private VertexDeclaration vertexPosColDecl;
        private System.Random rand;
        private Fireplace fireplace;
        private Tree tree;
        private Effect projectedEffect;
        private Outdoor outdoor;
        private RenderTarget2D renderTarget;
        private Texture2D shadowMap;
        /// <summary>
        /// Textures copied from the room model's original BasicEffects in mesh-then-effect order;
        /// DrawModel reads them back in that same order.
        /// </summary>
        private Texture2D[] textures;
        private Model fireRack;
        private Matrix lightsViewProjectionMatrix;
        /// <summary>
        /// Running count of bulb meshes found in the constructor; it picks the strand and slot for
        /// each bulb and is never reset afterwards.
        /// </summary>
        private int iR = 0;
        /// <summary>
        /// Upper bound in seconds for the shared pulse timer, set by LightBrightness to 6, 3 or 1
        /// for the pulse types; the other types leave it unchanged.
        /// </summary>
        private float lTime;
        private float offset;
        /// <summary>
        /// True while the pulse timer counts up, false while it counts down.
        /// </summary>
        private bool lightFadeIn;

        /// <summary>
        /// Seconds into the three-second alternation cycle; LightsAlternating wraps it back to
        /// zero.
        /// </summary>
        private float intervals;
        private bool lights1On, lights2On, lights3On;
        private bool isOn;
        /// <summary>
        /// timeOn drives the On_off blink and time drives the pulse types; every bulb shares both.
        /// </summary>
        private float timeOn, time;

        public Room(Game game)
            : base(RenderTechnique.EnvironmentMapping)
        {
            model = game.Content.Load<Model>("Room/Main/TestRoom");
            projectedEffect = game.Content.Load<Effect>("Effects/ShadowProjectiveTexture");

            // The array holds 26 textures, so the room model must have at most 26 effects across
            // its meshes or the copy below goes out of range.
            textures = new Texture2D[26];
            int textureIndex = 0;
            // Textures are copied before the effects are replaced below, because the replacements
            // are not BasicEffects and this typed foreach would then throw.
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    textures[textureIndex++] = effect.Texture;
                }
            }

            foreach (ModelMesh mesh in model.Meshes)
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    // Each part gets its own clone so it can keep its own texture and matrices;
                    // with one shared effect, the last values set before mesh.Draw would apply to
                    // every part of a mesh.
                    part.Effect = projectedEffect.Clone(game.GraphicsDevice);
                }

            fireRack = game.Content.Load<Model>("Fireplace/Fire_Rack");
            presents = game.Content.Load<Model>("Room/Main/presents1");
            netting = game.Content.Load<Model>("Room/Main/AlphaObjects");
            fullPlateBiscuits = game.Content.Load<Model>("Room/Santa/Full_Plate_Biscuts");
            fullMilk = game.Content.Load<Model>("Room/Santa/Full_Milk");
            emptyMilk = game.Content.Load<Model>("Room/Santa/Empty_milk");
            glass = game.Content.Load<Model>("Room/Santa/Alpha_Glass");
            frostedGlass = game.Content.Load<Model>("Room/Main/Frosted_Glass");
            eatenBiscuits = game.Content.Load<Model>("Room/Santa/Eaten_Biscuts");

            //  Set up a general purpose RenderTarget
            renderTarget = new RenderTarget2D(Main.Graphics.GraphicsDevice, 1280, 720, 1, SurfaceFormat.Single);

            backLight = game.Content.Load<Model>("Room/Main/Back_Light_Planes");

            fireplace = new Fireplace(game);
            tree = new Tree(game);
            treeLights = game.Content.Load<Model>("Room/Tree/Lights");

            pointSpritesEffect = game.Content.Load<Effect>("Effects/PointSprites");

            recordPlayer = new RecordPlayer(game);

            pointSpritesEffect.Parameters["SpriteTexture"]
                .SetValue(game.Content.Load<Texture2D>("Chrona"));

            // The strands hold 64 + 64 + 63 = 191 bulbs, and the mesh scan below fills them in
            // that order.
            spriteArrayLights1 = new VertexPositionColor[64];
            spriteArrayLights2 = new VertexPositionColor[64];
            spriteArrayLights3 = new VertexPositionColor[63];

            lights1 = new LightTime[64];
            lights2 = new LightTime[64];
            lights3 = new LightTime[63];
            // One loop fills all three timer arrays, and the i < 63 guard keeps the shorter third
            // array in range; each bulb gets a random on-time in [0.2, 1.2) seconds.
            for (int i = 0; i < lights1.Length; i++)
            {
                lights1[i] = new LightTime();
                lights2[i] = new LightTime();
                lights1[i].time = 0;
                lights1[i].rndOnTime = (0.2f + (float)GameHelper.Random.NextDouble());
                lights2[i].time = 0;
                lights2[i].rndOnTime = (0.2f + (float)GameHelper.Random.NextDouble());
                if (i < 63)
                {
                    lights3[i] = new LightTime();
                    lights3[i].time = 0;
                    lights3[i].rndOnTime = (0.2f + (float)GameHelper.Random.NextDouble());
                }
            }

            // Vertex layout that DrawPointSprites sets on the device before drawing the sprites.
            vertexPosColDecl = new VertexDeclaration(Main.Graphics.GraphicsDevice,
                            VertexPositionColor.VertexElements);

            rand = new Random();

            // Every sprite starts red at (1000, 100, 1000); any slot that no bulb mesh fills keeps
            // that far-off position.
            for (int i = 0; i < spriteArrayLights1.Length; i++)
            {
                spriteArrayLights1[i].Position = new Vector3(1000, 100, 1000);
                spriteArrayLights1[i].Color = Color.Red;
            }
            for (int i = 0; i < spriteArrayLights2.Length; i++)
            {
                spriteArrayLights2[i].Position = new Vector3(1000, 100, 1000);
                spriteArrayLights2[i].Color = Color.Red;
            }
            for (int i = 0; i < spriteArrayLights3.Length; i++)
            {
                spriteArrayLights3[i].Position = new Vector3(1000, 100, 1000);
                spriteArrayLights3[i].Color = Color.Red;
            }

            // A bulb's position is its parent bone's absolute transform followed by a move to the
            // mesh's bounding-sphere centre; the translation of that product becomes the sprite
            // position.
            Matrix[] transforms = new Matrix[treeLights.Bones.Count];
            treeLights.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in treeLights.Meshes)
            {
                // Only meshes whose lower-cased name starts with mesh_bb count as bulbs, and only
                // these advance iR.
                if (mesh.Name.ToLower().StartsWith("mesh_bb"))
                {
                    Matrix pos = transforms[mesh.ParentBone.Index] *
                                    Matrix.CreateTranslation(mesh.BoundingSphere.Center);

                    // iR 0–63 fills strand one, 64–127 fills strand two at iR − 64, and 128 onward
                    // fills strand three at iR − 128. For example, iR 129 lands in slot 1 of
                    // strand three. More than 191 bulb meshes would overrun the third array. Draw
                    // overwrites these colours every frame.
                    if (iR < 64)
                    {
                        spriteArrayLights1[iR].Position = pos.Translation;
                        spriteArrayLights1[iR].Color = Color.Red;
                    }
                    if (iR >= 64 && iR < 128)
                    {
                        spriteArrayLights2[iR - 64].Position = pos.Translation;
                        spriteArrayLights2[iR - 64].Color = Color.Blue;
                    }
                    if (iR > 127)
                    {
                        spriteArrayLights3[iR - 128].Position = pos.Translation;
                        spriteArrayLights3[iR - 128].Color = Color.Green;
                    }
                    iR++;
                }
            }

            outdoor = new Outdoor(game);
        }

        #region Draw/Update

        /// <summary>
        /// Draw for game
        /// </summary>
        /// <param name="gameTime"></param>
        public void Draw(GameTime gameTime)
        {
            GameHelper.Enable3DDrawing(Main.Graphics.GraphicsDevice);

            // The target is rebuilt when it is missing or the device reports its content lost, at
            // the same 1280×720 single-float size as in the constructor.
            if (renderTarget == null || renderTarget.IsContentLost)
            {
                //  Initialize (or reinitialize) the render target
                renderTarget = new RenderTarget2D(Main.Graphics.GraphicsDevice, 1280, 720, 1, SurfaceFormat.Single);
            }

            //  Draw shadow map to renderTarget
            Main.Graphics.GraphicsDevice.SetRenderTarget(0, renderTarget);
            // The shadow-map pass clears to black with depth 1 before DrawScene renders with the
            // ShadowMap technique.
            Main.Graphics.GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.Black, 1.0f, 0);
            DrawScene("ShadowMap");

            //  Resolve the render target
            Main.Graphics.GraphicsDevice.SetRenderTarget(0, null);
            // The texture is taken after the target is unset. DrawModel reads this field, so the
            // shadowed pass below gets this frame's map, while the ShadowMap pass above was handed
            // the previous one.
            shadowMap = renderTarget.GetTexture();

            //  Draw shadowed scene
            Main.Graphics.GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.Black, 1.0f, 0);
            DrawScene("ShadowedScene");

            // Until the flag is set, the full plate and milk are shown; afterwards the empty milk,
            // presents and eaten biscuits replace them.
            if (!MyGlobals.hasSantaBeen)
            {
                DrawMesh(fullPlateBiscuits, Main.Camera);
                DrawMesh(fullMilk, Main.Camera);
            }
            else
            {
                DrawMesh(emptyMilk, Main.Camera);
                DrawMesh(presents, Main.Camera);
                DrawMesh(eatenBiscuits, Main.Camera);
            }

            tree.Draw(gameTime);

            fireplace.Draw(gameTime);

            // Ambient flicker adds the same random step to all three channels, scaled by frame
            // time and 1.2; a random draw of 0.5 at 60 fps moves it by about 0.01. The clamp to
            // [0.7, 1] tests only X.
            Main.RoomAmbientColor += new Vector3(GameHelper.RandomNumberBetween(-0.5f, 0.5f) * (float)gameTime.ElapsedGameTime.TotalSeconds * 1.2f);
            if (Main.RoomAmbientColor.X > 1)
                Main.RoomAmbientColor = new Vector3(1);
            if (Main.RoomAmbientColor.X < 0.7f)
                Main.RoomAmbientColor = new Vector3(0.7f);
            // The scaling comes after the clamp and is stored back, so the stored value can fall
            // below 0.7. At 0.8 with GlobalLight 0.5 it becomes 0.4; the next frame the clamp
            // lifts it to 0.7, and scaling brings it to about 0.35 again.
            Main.RoomAmbientColor *= MyGlobals.GlobalLight;

            recordPlayer.Draw(gameTime);

            // The pulse timer bounces between 0 and lTime. Because lTime is set later, inside
            // LightBrightness, a new pulse speed takes effect on the next frame.
            if (lightFadeIn)
                time += (float)gameTime.ElapsedGameTime.TotalSeconds;
            else
                time -= (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (time > lTime)
            {
                time = lTime;
                lightFadeIn = false;
            }

            if (time < 0)
            {
                time = 0;
                lightFadeIn = true;
            }

            Color light1Color = Color.White;
            Color light2Color = Color.White;
            Color light3Color = Color.White;

            // Both shared timers advance once per frame here, before any bulb is evaluated, so
            // every bulb reads the same shared state.
            LightsOnOff(gameTime);

            LightsAlternating(gameTime);

            // Each bulb takes its RGB from its strand's colour setting and its alpha from
            // LightBrightness; under Color_cycle each call also advances that bulb's own timer.
            for (int i = 0; i < spriteArrayLights1.Length; i++)
            {
                light1Color = ChangeLights(Settings.Tree.LightColor1);

                spriteArrayLights1[i].Color = new Color(
                        light1Color.R / 255f,
                        light1Color.G / 255f,
                        light1Color.B / 255f,
                        LightBrightness(Settings.Tree.LightTypes, 1, lights1[i], gameTime));
            }
            for (int i = 0; i < spriteArrayLights2.Length; i++)
            {
                light2Color = ChangeLights(Settings.Tree.LightColor2);

                spriteArrayLights2[i].Color = new Color(
                        light2Color.R / 255f,
                        light2Color.G / 255f,
                        light2Color.B / 255f,
                        LightBrightness(Settings.Tree.LightTypes, 2, lights2[i], gameTime));
            }
            for (int i = 0; i < spriteArrayLights3.Length; i++)
            {
                light3Color = ChangeLights(Settings.Tree.LightColor3);

                spriteArrayLights3[i].Color = new Color(
                        light3Color.R / 255f,
                        light3Color.G / 255f,
                        light3Color.B / 255f,
                        LightBrightness(Settings.Tree.LightTypes, 3, lights3[i], gameTime));
            }

            DrawPointSprites();

            GameHelper.Enable3DDrawing(Main.Graphics.GraphicsDevice);

            outdoor.Draw(gameTime);

            // Glass, frosted glass and netting come last with standard alpha blending, so whatever
            // lies behind them is already in the frame buffer.
            Main.Graphics.GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            Main.Graphics.GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
            Main.Graphics.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            DrawMesh(glass, Main.Camera);
            DrawMesh(frostedGlass, Main.Camera);
            DrawMesh(netting, Main.Camera);

            light1Color = new Color(ChangeLights(Settings.Tree.LightColor1).ToVector3());
            // The backlight follows only the first light of strand one, taking the brightness that
            // bulb got above, so its Color_cycle timer advances once a frame.
            DrawBacklight(backLight, spriteArrayLights1[0].Color.A / 255f, light1Color);

            // Alpha blending is turned off again for whatever is drawn next.
            Main.Graphics.GraphicsDevice.RenderState.AlphaBlendEnable = false;
        }

        /// <summary>
        /// Cycles through three one-second windows with one strand lit in each; at intervals 2.5
        /// only strand three is on. When the count reaches 3 it resets to 0, and no strand is lit
        /// for that frame.
        /// </summary>
        private void LightsAlternating(GameTime gameTime)
        {
            intervals += (float)gameTime.ElapsedGameTime.TotalSeconds;

            lights1On = false;
            lights2On = false;
            lights3On = false;

            if (intervals < 1.0f)
                lights1On = true;
            if (intervals >= 1.0f & intervals < 2.0f)
                lights2On = true;
            if (intervals >= 2.0f & intervals < 3.0f)
                lights3On = true;
            if (intervals >= 3.0f)
                intervals = 0;
        }

        /// <summary>
        /// Moves timeOn up or down by the frame time. The bounce at 0 and 1 and the flip of isOn
        /// happen in the On_off branch of LightBrightness, so outside that mode timeOn is not
        /// clamped.
        /// </summary>
        private void LightsOnOff(GameTime gameTime)
        {
            if (isOn)
                timeOn += (float)gameTime.ElapsedGameTime.TotalSeconds;
            else
                timeOn -= (float)gameTime.ElapsedGameTime.TotalSeconds;
        }

        /// <summary>
        /// Returns a 0–1 brightness for one bulb. The pulse types share the global time and give a
        /// SmoothStep ramp; for example, Medium_pulse at time 1.5 gives SmoothStep of 0.5, which is
        /// 0.5. On_off and Alternating also read shared state, and only Color_cycle uses the bulb's
        /// own LightTime.
        /// </summary>
        private float LightBrightness(LightTypes lightType, int lightNum, LightTime myTime, GameTime gameTime)
        {
            switch (lightType)
            {
                case LightTypes.Slow_pulse:
                    lTime = 6.0f;
                    return MathHelper.SmoothStep(0.0f, 1.0f, time / 6.0f);

                case LightTypes.Medium_pulse:
                    lTime = 3.0f;
                    return MathHelper.SmoothStep(0.0f, 1.0f, time / 3.0f);

                case LightTypes.Fast_pulse:
                    lTime = 1.0f;
                    return MathHelper.SmoothStep(0.0f, 1.0f, time / 1.0f);


                // timeOn climbs from 0 to 1 while on and falls back while off, so all bulbs are
                // lit for one second and dark for one second. The clamp runs for every bulb in a
                // frame but acts only on the first.
                case LightTypes.On_off:
                    if (timeOn > 1)
                    {
                        timeOn = 1;
                        isOn = false;
                    }
                    if (timeOn < 0)
                    {
                        timeOn = 0;
                        isOn = true;
                    }

                    if (isOn)
                        return 1;
                    else
                        return 0;

                // A strand number outside 1 to 3 breaks out of the switch and returns 0.
                case LightTypes.Alternating:
                    switch (lightNum)
                    {
                        case 1:
                            if (lights1On)
                                return 1.0f;
                            else
                                return 0;

                        case 2:
                            if (lights2On)
                                return 1.0f;
                            else
                                return 0;

                        case 3:
                            if (lights3On)
                                return 1.0f;
                            else
                                return 0;
                    }
                    break;

                // Each bulb's timer climbs to its own rndOnTime and falls back to 0, lit while
                // rising and dark while falling. A bulb with rndOnTime 0.7 is on for 0.7 s and
                // then off for 0.7 s, so the bulbs blink out of step with each other.
                case LightTypes.Color_cycle:

                    if (myTime.isOn)
                        myTime.time += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    else
                        myTime.time -= (float)gameTime.ElapsedGameTime.TotalSeconds;

                    if (myTime.time > myTime.rndOnTime)
                    {
                        myTime.time = myTime.rndOnTime;
                        myTime.isOn = false;
                    }
                    if (myTime.time < 0)
                    {
                        myTime.time = 0;
                        myTime.isOn = true;
                    }

                    if (myTime.isOn)
                        return 1;
                    return 0;

                case LightTypes.Off:
                    return 0;
            }
            return 0;

        }

        /// <summary>
        /// Maps the colour setting to an XNA colour; any value not listed returns Black.
        /// </summary>
        private Color ChangeLights(LightColor lightColor)
        {
            switch (lightColor)
            {
                case LightColor.White:
                    return Color.White;
                case LightColor.Red:
                    return Color.Red;
                case LightColor.Orange:
                    return Color.Orange;
                case LightColor.Blue:
                    return Color.Blue;
                case LightColor.Light_blue:
                    return Color.LightBlue;
                case LightColor.Yellow:
                    return Color.Yellow;
                case LightColor.Green:
                    return Color.Green;
            }

            return Color.Black;
        }

        /// <summary>
        /// Draws all 191 bulbs as 16-pixel point sprites with additive blending (source alpha,
        /// one), so a bulb with alpha 0 adds nothing and overlapping bulbs brighten. Depth writes
        /// are off during the draw so the glows don't hide each other. Afterwards depth writes and
        /// the normal alpha blend factors are restored, and AlphaBlendEnable stays on.
        /// </summary>
        public void DrawPointSprites()
        {
            Main.Graphics.GraphicsDevice.RenderState.PointSpriteEnable = true;
            Main.Graphics.GraphicsDevice.RenderState.PointSize = 16;
            Main.Graphics.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            Main.Graphics.GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            Main.Graphics.GraphicsDevice.RenderState.DestinationBlend = Blend.One;
            Main.Graphics.GraphicsDevice.RenderState.DepthBufferWriteEnable = false;
            Main.Graphics.GraphicsDevice.VertexDeclaration = vertexPosColDecl;

            // Bulb positions were stored in world space by the constructor, so the world matrix is
            // identity.
            Matrix wvp = Matrix.Identity * Main.Camera.ViewMatrix
                * Main.Camera.ProjectionMatrix;

            pointSpritesEffect.Parameters["WVPMatrix"].SetValue(wvp);
            pointSpritesEffect.Begin();

            foreach (EffectPass pass in pointSpritesEffect.CurrentTechnique.Passes)
            {
                pass.Begin();

                Main.Graphics.GraphicsDevice.DrawUserPrimitives
                    (PrimitiveType.PointList, spriteArrayLights1, 0, spriteArrayLights1.Length);

                Main.Graphics.GraphicsDevice.DrawUserPrimitives
                    (PrimitiveType.PointList, spriteArrayLights2, 0, spriteArrayLights2.Length);

                Main.Graphics.GraphicsDevice.DrawUserPrimitives
                    (PrimitiveType.PointList, spriteArrayLights3, 0, spriteArrayLights3.Length);

                pass.End();
            }

            pointSpritesEffect.End();

            Main.Graphics.GraphicsDevice.RenderState.PointSpriteEnable = false;
            Main.Graphics.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
            Main.Graphics.GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            Main.Graphics.GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
        }

        /// <summary>
        /// Update for the room
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            recordPlayer.Update(gameTime);

            outdoor.Update(gameTime);

            base.Update(gameTime);
        }

        #endregion

        #region Mesh Stuff

        /// <summary>
        /// Custom mesh drawing method
        /// </summary>
        /// <param name="model">Model to draw</param>
        /// <param name="camera">Which camera to use</param>
        public void DrawMesh(Model model, Camera camera)
        {
            // Every effect on the model must be a BasicEffect, or the typed foreach throws.
            // Diffuse follows the flickering room ambient colour, while the ambient light is fixed
            // at BurlyWood.
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.PreferPerPixelLighting = true;
                    effect.LightingEnabled = true;
                    effect.DiffuseColor = Main.RoomAmbientColor;
                    effect.AmbientLightColor = Color.BurlyWood.ToVector3();
                    effect.View = camera.ViewMatrix;
                    effect.Projection = camera.ProjectionMatrix;
                    effect.World = transforms[mesh.ParentBone.Index];
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Draws the back-light planes tinted by lightColor, with alpha from the bulb brightness
        /// halved whenever GlobalLight is above 0. Brightness 1 with GlobalLight 0.8 gives alpha
        /// 0.5; with GlobalLight 0 the alpha stays 1.
        /// </summary>
        public void DrawBacklight(Model model, float brightness, Color lightColor)
        {
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.PreferPerPixelLighting = true;
                    effect.LightingEnabled = true;
                    effect.DiffuseColor = new Vector3(1);
                    effect.AmbientLightColor = lightColor.ToVector3();
                    if (MyGlobals.GlobalLight <= 0)
                    {
                        effect.Alpha = brightness;
                    }
                    else
                    {
                        effect.Alpha = brightness / 2;
                    }
                    effect.View = Main.Camera.ViewMatrix;
                    effect.Projection = Main.Camera.ProjectionMatrix;
                    effect.World = transforms[mesh.ParentBone.Index];
                }

                mesh.Draw();
            }
        }
        #endregion

        #region Scene
        /// <summary>
        /// Rebuilds the light's view-projection on each call, then draws the room with the named
        /// technique; the fire rack is drawn only in the shadow-map pass, with BasicEffect and the
        /// light's matrices.
        /// </summary>
        private void DrawScene(string technique)
        {
            offset = (float)GameHelper.Random.NextDouble();
            // The light eye is jittered by up to 0.01 on X and Y each call, so the two passes in a
            // frame, and successive frames, use slightly different light views. The projection is
            // a 90° square frustum from 0.1 to 10 units.
            Matrix lightsViewMatrix = Matrix.CreateLookAt(
                new Vector3(0.15f + ((float)GameHelper.Random.NextDouble() / 100.0f), 0.6f + ((float)GameHelper.Random.NextDouble() / 100.0f), -3.22f),
                new Vector3(0.161f, -1.242f, -1.141f),
                new Vector3(0, 1, 0));
            Matrix lightsProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(
                MathHelper.PiOver2, 1, 0.1f, 10);
            lightsViewProjectionMatrix = lightsViewMatrix * lightsProjectionMatrix;

            DrawModel(model, Matrix.Identity, technique);

            if (technique == "ShadowMap")
            {
                DrawMesh(fireRack, lightsViewMatrix, lightsProjectionMatrix);
            }
        }

        /// <summary>
        /// Works like the camera overload, but takes explicit view and projection matrices so the
        /// light's matrices can be used.
        /// </summary>
        public void DrawMesh(Model model, Matrix view, Matrix projection)
        {
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.PreferPerPixelLighting = true;
                    effect.LightingEnabled = true;
                    effect.DiffuseColor = Main.RoomAmbientColor;
                    effect.AmbientLightColor = Color.BurlyWood.ToVector3();
                    effect.View = view;
                    effect.Projection = projection;
                    effect.World = transforms[mesh.ParentBone.Index];
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Sets the shadow effect's parameters for each room mesh, so the technique name must exist
        /// in every effect. Textures are picked by a running index in mesh-then-effect order, which
        /// matches the order the constructor copied them in.
        /// </summary>
        private void DrawModel(Model model, Matrix wMatrix, String technique)
        {
            Matrix[] modelTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(modelTransforms);
            int i = 0;

            // Called once per DrawModel, which means twice each frame.
            GameHelper.ObjectPlacement(Main.InputState, ref position, 1);
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    // xWorldViewProjection uses the camera, while xLightsWorldViewProjection pairs
                    // the same world matrix with the light's matrices from DrawScene. The light
                    // sits at a fixed point with power 0.25, and the ambient term takes only the X
                    // channel of the room colour.
                    Matrix world = modelTransforms[mesh.ParentBone.Index] * wMatrix;
                    effect.CurrentTechnique = effect.Techniques[technique];
                    effect.Parameters["xWorldViewProjection"].SetValue(world *
                        Main.Camera.ViewMatrix * Main.Camera.ProjectionMatrix);
                    effect.Parameters["xTexture"].SetValue(textures[i++]);
                    effect.Parameters["xWorld"].SetValue(world);
                    effect.Parameters["xLightPos"].SetValue(new Vector3(0.162f, 0.64f, -3.12f));
                    effect.Parameters["xLightPower"].SetValue(0.25f);
                    effect.Parameters["xAmbient"].SetValue(Main.RoomAmbientColor.X);
                    effect.Parameters["xLightsWorldViewProjection"].SetValue(world * lightsViewProjectionMatrix);
                    effect.Parameters["xShadowMap"].SetValue(shadowMap);
                }
                mesh.Draw();
            }
        }
        #endregion
    }
}
