/*
 * Runs the tree-decorating screen. The player first picks one of twelve ornaments from a box, then
 * aims the camera at spots on the tree and stores the choice in Settings.Tree.Decorations. Update
 * switches between browsing the box and placing, using placingDecor. Draw3D renders the box in the
 * plain pass, and the spots plus a preview ornament in the bloom pass. Picking happens during
 * drawing: DrawAlphaMesh casts a ray each frame and sets isSelected, iSelectedId and
 * posSelectedDecor, which the next Update reads when A is pressed. OnCancel steps back from
 * placing to browsing, or closes the screen and starts the fade-out.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using LGSE;
using LGSE.Screens;
using LGSE.Helpers;

namespace myChristmas
{
    class DecorationsScreen : MenuScreen
    {
        /// <summary>
        /// World position of the decoration box; DrawMesh and DrawDecorationsInBox both build their
        /// placement matrix from this and decorationBoxRotation, so the box and its contents move
        /// together.
        /// </summary>
        Vector3 decorationBoxPosition = new Vector3(1.2f, 1.599f, -0.75f);
        /// <summary>
        /// Passed to CreateFromYawPitchRoll as yaw from Y, pitch from X and roll from Z, in
        /// radians.
        /// </summary>
        Vector3 decorationBoxRotation = new Vector3(0.23f, 0.289f, -0.05f);
        Model decorBox;
        Model boxDecorations;
        Model locations;
        /// <summary>
        /// Placement points taken from the BallPlacement model; slots beyond the number of matching
        /// meshes stay Vector3.Zero.
        /// </summary>
        Vector3[] BallPositions;
        Vector3 Rotation = new Vector3(0.23f, 0.289f, -0.05f);
        /// <summary>
        /// Point of the spot the ray last hit; the zero vector means nothing has been picked, which
        /// Draw3D tests for.
        /// </summary>
        Vector3 posSelectedDecor = new Vector3();
        /// <summary>
        /// Spin angle in radians shared by the lifted ornament in the box and the preview on the
        /// tree; it grows only while turn is true.
        /// </summary>
        float rotationY = 0;
        bool turn = true;
        bool placingDecor = false;
        /// <summary>
        /// Index into BallPositions of the spot the camera is aimed at while placing.
        /// </summary>
        int targetDecor = 0;
        /// <summary>
        /// Index into Settings.Tree.Decorations of the spot under the ray, equal to that mesh's
        /// index in the locations model.
        /// </summary>
        int iSelectedId = 0;
        /// <summary>
        /// Chosen ornament, 0 to 11, indexing both balls and the meshes of the box model.
        /// </summary>
        int selectedDecor = 0;
        public Ray rayPosition;
        bool isSelected = false;
        /// <summary>
        /// Fade level from 0 to 1.5; it is divided by 1.5 and smoothed into the alpha of the box
        /// and its ornaments.
        /// </summary>
        float fadeAmnt = 0f;
        bool fadeIn = true;
        Model[] balls;
        SoundEffect sfxPlace;
        SoundEffect sfxPlace2;

        public DecorationsScreen() :
            base("Decorations")
        {
            ContentManager content = Main.ScreenManager.Game.Content;
            decorBox = content.Load<Model>("Room/Tree/Decorations/decoration_box");
            boxDecorations = content.Load<Model>("Room/Tree/Decorations/Box_Decorations");
            locations = content.Load<Model>("Room/Tree/Decorations/BallPlacement");

            sfxPlace = content.Load<SoundEffect>("Decoration_Place1");
            sfxPlace2 = content.Load<SoundEffect>("Decoration_Place2");
            

            // A new array with one slot per placement mesh is made only when no decorations exist
            // yet; an existing array keeps its length.
            if (Settings.Tree.Decorations == null)
            {
                Settings.Tree.Decorations = new Decoration[locations.Meshes.Count];
            }

            for (int i = 0; i < Settings.Tree.Decorations.Length; i++)
            {
                // Empty slots get Model -1, which DrawAlphaMesh reads as a free spot worth
                // drawing.
                if (Settings.Tree.Decorations[i] == null)
                {
                    Settings.Tree.Decorations[i] = new Decoration();
                    Settings.Tree.Decorations[i].Model = -1;
                    Settings.Tree.Decorations[i].isSelected = false;
                }
            }

            // balls[i] holds file Balls_(i + 1), so indices 0 to 11 match the clamp on
            // selectedDecor in Update.
            balls = new Model[12];

            for (int i = 0; i < balls.Length; i++)
            {
                balls[i] = content.Load<Model>("Room/Tree/Decorations/Balls_" + (i + 1).ToString());
            }
            // Must run after locations is loaded, since it reads that model's meshes and bones.
            LoadBallPositions();
            placingDecor = false;
            fadeIn = true;
            turn = true;
            fadeAmnt = 0f;
        }


        public override void Update(GameTime gameTime, bool otherScreenHasFocus,  bool coveredByOtherScreen)
        {
            // Fading in takes 1.5 s to reach the cap; fading out runs three times faster, so from
            // 1.5 it reaches 0 in 0.5 s.
            if (fadeIn)
                fadeAmnt += (float)gameTime.ElapsedGameTime.TotalSeconds;
            else
                fadeAmnt -= (float)gameTime.ElapsedGameTime.TotalSeconds * 3;

            if (fadeAmnt < 0)
                fadeAmnt = 0;
            if (fadeAmnt > 1.5f)
                fadeAmnt = 1.5f;

            // Browsing moves through the ornaments as a grid four wide and three tall.
            if (!placingDecor)
            {
                turn = true;
                // Left and right step by one and can cross row ends, e.g. right from 3 goes to 4
                // on the next row.
                if (Main.InputState.IsNewButtonPress(Buttons.DPadRight, GameHelper.ControllingPlayer.Value) || Main.InputState.IsNewButtonPress(Buttons.LeftThumbstickRight, GameHelper.ControllingPlayer.Value))
                {
                    menuSwoosh.Play();
                    selectedDecor++;
                }

                if (Main.InputState.IsNewButtonPress(Buttons.DPadLeft, GameHelper.ControllingPlayer.Value) || Main.InputState.IsNewButtonPress(Buttons.LeftThumbstickLeft, GameHelper.ControllingPlayer.Value))
                {
                    menuSwoosh.Play();
                    selectedDecor--;
                }
                // Down adds four only from 0 to 7 and up subtracts four only from 4 upward, so
                // neither leaves the range; the clamp below catches left and right going past 0 or
                // 11.
                if (selectedDecor < 8)
                {
                    if (Main.InputState.IsNewButtonPress(Buttons.DPadDown, GameHelper.ControllingPlayer.Value) || Main.InputState.IsNewButtonPress(Buttons.LeftThumbstickDown, GameHelper.ControllingPlayer.Value))
                    {
                        selectedDecor += 4;
                        menuSwoosh.Play();
                    }
                }

                if (selectedDecor > 3)
                {
                    if (Main.InputState.IsNewButtonPress(Buttons.DPadUp, GameHelper.ControllingPlayer.Value) || Main.InputState.IsNewButtonPress(Buttons.LeftThumbstickUp, GameHelper.ControllingPlayer.Value))
                    {
                        selectedDecor -= 4;
                        menuSwoosh.Play();
                    }
                }

                if (selectedDecor < 0)
                    selectedDecor = 0;
                if (selectedDecor > 11)
                    selectedDecor = 11;
                
                if (!Guide.IsVisible)
                {
                    if (Main.InputState.IsNewButtonPress(Buttons.A, GameHelper.ControllingPlayer.Value) && base.TransitionAlpha > 45)
                    {
                        // In trial mode only ornaments 0 to 5 can be placed; choosing 6 to 11
                        // starts a purchase instead.
                        if (Guide.IsTrialMode && selectedDecor > 5)
                            GameHelper.Purchase();
                        else
                        {
                            placingDecor = true;
                            MyGlobals.isLookingAt = true;
                            // Adding Position turns LookAt from an offset into a point while
                            // isLookingAt is set; OnCancel subtracts Position again, so entering
                            // and leaving placing must stay paired.
                            Main.Camera.LookAt = Main.Camera.Position + Main.Camera.LookAt;
                            // The camera sits at a fixed X and Z, at the height of the target
                            // spot, and looks at it; targetDecor keeps its last value, so placing
                            // resumes at the previous spot.
                            Main.Camera.SetTarget(new Vector3(1.204f, BallPositions[targetDecor].Y, 0.074f), BallPositions[targetDecor]);
                        }
                    }
                }
            }
            else
            {
                // isSelected and iSelectedId come from the last Draw3D, so A acts on the spot the
                // ray hit in the previous frame.
                if (Main.InputState.IsNewButtonPress(Buttons.A, GameHelper.ControllingPlayer.Value) && isSelected)
                {
                    // Placement writes into the slot that the centre ray picks in DrawAlphaMesh,
                    // and only while it is over a spot; pressing A again over the same spot
                    // replaces the ornament there.
                    Settings.Tree.Decorations[iSelectedId].Model = selectedDecor;
                    Settings.Tree.Decorations[iSelectedId].Position = posSelectedDecor;
                    Settings.Tree.Decorations[iSelectedId].RotationY = rotationY;
                    // Stops the preview spinning after a placement; it spins again once the player
                    // moves left or right.
                    turn = false;

                    // Next(2) returns 0 or 1, so each sound plays about half the time.
                    if (GameHelper.Random.Next(2) > 0)
                        sfxPlace.Play();
                    else
                        sfxPlace2.Play();
                }
                if (Main.InputState.IsNewButtonPress(Buttons.DPadRight, GameHelper.ControllingPlayer.Value) || Main.InputState.IsNewButtonPress(Buttons.LeftThumbstickRight, GameHelper.ControllingPlayer.Value))
                {
                    turn = true;
                    targetDecor++;
                    // Clamped rather than wrapped, so pressing right at the last spot keeps the
                    // camera there.
                    if (targetDecor > (BallPositions.Length - 1))
                        targetDecor = (BallPositions.Length - 1);

                    Main.Camera.SetTarget(new Vector3(1.204f, BallPositions[targetDecor].Y, 0.074f), BallPositions[targetDecor], 0.25f);
                }

                if (Main.InputState.IsNewButtonPress(Buttons.DPadLeft, GameHelper.ControllingPlayer.Value) || Main.InputState.IsNewButtonPress(Buttons.LeftThumbstickLeft, GameHelper.ControllingPlayer.Value))
                {
                    turn = true;
                    targetDecor--;
                    if (targetDecor < 0)
                        targetDecor = 0;
                    
                    Main.Camera.SetTarget(new Vector3(1.204f, BallPositions[targetDecor].Y, 0.074f), BallPositions[targetDecor], 0.25f);
                }
            }

            // While browsing, turn is reset to true every frame, so the lifted ornament always
            // spins; at 0.6 rad/s a full turn takes about 10.5 s.
            if (turn)
            {
                rotationY += ((float)gameTime.ElapsedGameTime.TotalSeconds * 0.6f);
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw3D(GameTime gameTime, bool withBloom)
        {
            // The plain pass draws the box and its contents with blending, so the fade alpha
            // shows.
            if (!withBloom)
            {
                Main.Graphics.GraphicsDevice.RenderState.AlphaBlendEnable = true;
                DrawMesh(decorBox);
                DrawDecorationsInBox(boxDecorations);

                Main.Graphics.GraphicsDevice.RenderState.AlphaBlendEnable = false;
            }
            else
            {
                // Besides drawing the spots, this call refreshes the ray pick that the rest of
                // this branch and the next Update rely on.
                Main.Graphics.GraphicsDevice.RenderState.AlphaBlendEnable = true;
                DrawAlphaMesh(locations);
                Main.Graphics.GraphicsDevice.RenderState.AlphaBlendEnable = false;

                if (posSelectedDecor != new Vector3())
                {
                    if (placingDecor)
                    {
                        // Marks only decorations whose stored Position equals the picked point;
                        // exact equality holds because placed positions are copied from
                        // BallPositions.
                        foreach (Decoration deco in Settings.Tree.Decorations)
                        {
                            if (deco.Position == posSelectedDecor)
                                deco.isSelected = true;
                            else
                                deco.isSelected = false;
                        }
                    }
                    else
                    {
                        foreach (Decoration deco in Settings.Tree.Decorations)
                            deco.isSelected = false;
                    }

                    // Preview of the chosen ornament at the hovered spot, turning with rotationY.
                    if (placingDecor && isSelected)
                        DrawMyModel(balls[selectedDecor], posSelectedDecor);
                }
                else
                {
                    foreach (Decoration deco in Settings.Tree.Decorations)
                        deco.isSelected = false;
                }
            }
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // The first cancel only leaves placing and sends the camera back to the tree overview;
            // a second cancel closes the screen.
            if (placingDecor)
            {
                placingDecor = false;
                MyGlobals.isLookingAt = false;
                Main.Camera.LookAt = Main.Camera.LookAt - Main.Camera.Position;
                Main.Camera.SetTarget(new Vector3(1.204f, 2.07f, 0.074f), new Vector3(0.179f, -0.468f, -0.865f));
            }
            else
            {
                // When closing, the camera moves to another view, base.OnCancel runs, and fadeIn
                // false lets Update fade the box out.
                Main.isMenuActive = false;
                Main.Camera.SetTarget(new Vector3(0.255f, 1.957f, 1.048f), new Vector3(0.742f, -0.1f, -0.659f));
                 
                base.OnCancel(playerIndex);
                fadeIn = false;
            }
        }

        void LoadBallPositions()
        {
            Matrix[] absoluteBoneTransforms = new Matrix[locations.Bones.Count];
            locations.CopyAbsoluteBoneTransformsTo(absoluteBoneTransforms);

            // Sized to every mesh but filled only for matching names; iCount packs those in mesh
            // order with no gaps.
            BallPositions = new Vector3[locations.Meshes.Count];
            int iCount = 0;

            foreach (ModelMesh modelMesh in locations.Meshes)
            {
                // The match ignores case, because the name is lowered first.
                if (modelMesh.Name.ToLower().StartsWith("mesh_ballplacement"))
                {
                    // Multiplying the bone transform by a translation to the sphere centre yields
                    // a translation equal to the bone origin plus that centre. For example, bone
                    // (1,2,0) with centre (0,0.1,0) gives (1,2.1,0), and the next line drops Y by
                    // 0.15 to 1.95.
                    Matrix positionMatrix = absoluteBoneTransforms[modelMesh.ParentBone.Index] * Matrix.CreateTranslation(modelMesh.BoundingSphere.Center);
                    BallPositions[iCount] = new Vector3(positionMatrix.Translation.X, positionMatrix.Translation.Y - 0.15f, positionMatrix.Translation.Z);

                    iCount++;
                }
            }
        }

        public void DrawMyModel(Model model, Vector3 pos)
        {

            Matrix[] absoluteBoneTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(absoluteBoneTransforms);

            foreach (ModelMesh modelMesh in model.Meshes)
            {
                foreach (Effect currentEffect in modelMesh.Effects)
                {
                    // The cast requires every mesh of the model to use BasicEffect.
                    BasicEffect effect = (BasicEffect)currentEffect;
                    effect.PreferPerPixelLighting = true;
                    effect.LightingEnabled = true;
                    effect.AmbientLightColor = Color.White.ToVector3();
                    effect.SpecularPower = 20;
                    effect.DiffuseColor = new Vector3(0.7f);
                    effect.DirectionalLight0.Direction = new Vector3(0.1f, -0.5f, 0f);
                    effect.DirectionalLight0.Enabled = true;
                    effect.DirectionalLight0.SpecularColor = new Vector3(0.5f);
                    effect.DirectionalLight0.DiffuseColor = new Vector3(0.4f);

                    effect.View = Main.Camera.ViewMatrix;
                    effect.Projection = Main.Camera.ProjectionMatrix;

                    // Order matters: the model spins about its own Y, then takes its bone
                    // transform, then moves to pos.
                    effect.World = Matrix.CreateRotationY(rotationY) * absoluteBoneTransforms[modelMesh.ParentBone.Index] * Matrix.CreateTranslation(pos);
                }
                modelMesh.Draw();
            }
        }

        public void DrawAlphaMesh(Model model)
        {
            Matrix[] absoluteBoneTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(absoluteBoneTransforms);
            // The ray starts at the fixed screen point 640,360, the middle of a 1280×720 view, so
            // picking follows where the camera points.
            rayPosition = Utils.CalculateCursorRay(Main.Graphics.GraphicsDevice, Main.Camera.ProjectionMatrix, Main.Camera.ViewMatrix, new Vector2(640, 360));
            // Reset on every call, so at most one spot is picked per frame.
            isSelected = false;
            int i = 0;
            foreach (ModelMesh modelMesh in model.Meshes)
            {
                BoundingSphere bounds = modelMesh.BoundingSphere;
                // Moves the sphere into world space with the bone transform before the ray test.
                bounds = bounds.Transform(Matrix.Identity * absoluteBoneTransforms[modelMesh.ParentBone.Index]);
                foreach (Effect currentEffect in modelMesh.Effects)
                {
                    BasicEffect effect = (BasicEffect)currentEffect;
                    effect.PreferPerPixelLighting = true;
                    effect.LightingEnabled = true;

                    float? intersection = bounds.Intersects(rayPosition);
                    // The first intersecting mesh in model order wins, and only while placing;
                    // later hits stay unpicked.
                    if (intersection.HasValue && !isSelected && placingDecor)
                    {
                        isSelected = true;
                        // i counts every mesh, so the same index serves BallPositions and
                        // Settings.Tree.Decorations.
                        posSelectedDecor = BallPositions[i];
                        iSelectedId = i;
                        effect.DiffuseColor = Color.Red.ToVector3();
                        effect.AmbientLightColor = Color.Red.ToVector3();
                    }
                    else
                    {
                        effect.Alpha = 0.25f;
                        effect.DiffuseColor = Color.White.ToVector3();
                        effect.AmbientLightColor = Color.White.ToVector3();
                    }

                    effect.View = Main.Camera.ViewMatrix;
                    effect.Projection = Main.Camera.ProjectionMatrix;
                    effect.World = Matrix.Identity * absoluteBoneTransforms[modelMesh.ParentBone.Index];
                }
                // A spot is drawn only while placing, when the ray misses it and its slot is empty
                // (-1). The hovered spot is left to the preview ornament, and filled spots are not
                // drawn.
                if (!bounds.Intersects(rayPosition).HasValue && placingDecor && Settings.Tree.Decorations[i].Model == -1)
                {
                    modelMesh.Draw();
                }
                i++;
            }
        }

        public void DrawMesh(Model model)
        {
            Matrix[] absoluteBoneTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(absoluteBoneTransforms);
            // Box placement: scale 1, then yaw, pitch and roll, then a move to
            // decorationBoxPosition; it is applied after each bone transform.
            Matrix Translation = Matrix.CreateScale(1f) * Matrix.CreateFromYawPitchRoll(decorationBoxRotation.Y, decorationBoxRotation.X, decorationBoxRotation.Z) * Matrix.CreateTranslation(decorationBoxPosition) * Matrix.Identity;
            foreach (ModelMesh modelMesh in model.Meshes)
            {
                foreach (Effect currentEffect in modelMesh.Effects)
                {
                    BasicEffect effect = (BasicEffect)currentEffect;
                    effect.PreferPerPixelLighting = true;
                    effect.LightingEnabled = true;
                    effect.DiffuseColor = Color.White.ToVector3();
                    effect.AmbientLightColor = Color.White.ToVector3() * MyGlobals.GlobalLight;
                    // Alpha follows fadeAmnt: 0.75 gives 0.5 into SmoothStep and so alpha 0.5; 1.5
                    // gives full opacity.
                    effect.Alpha = MathHelper.SmoothStep(0f, 1f, fadeAmnt / 1.5f);

                    effect.View = Main.Camera.ViewMatrix;
                    effect.Projection = Main.Camera.ProjectionMatrix;

                    effect.World = absoluteBoneTransforms[modelMesh.ParentBone.Index] * Translation;
                }
                modelMesh.Draw();
            }
        }


        public void DrawDecorationsInBox(Model model)
        {
            Matrix[] absoluteBoneTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(absoluteBoneTransforms);
            Matrix Translation = Matrix.CreateScale(1f) * Matrix.CreateFromYawPitchRoll(decorationBoxRotation.Y, decorationBoxRotation.X, decorationBoxRotation.Z) * Matrix.CreateTranslation(decorationBoxPosition) * Matrix.Identity;
            int i = 0;
            foreach (ModelMesh modelMesh in model.Meshes)
            {
                Matrix matrix;

                // The mesh index is compared with selectedDecor, so mesh order in Box_Decorations
                // must follow the ornament order of balls.
                if (i == selectedDecor)
                {
                    // The selected mesh spins about its own Y before the bone and box transforms,
                    // then lifts 0.09 along world Y out of the box.
                    matrix = Matrix.CreateRotationY(rotationY) * absoluteBoneTransforms[modelMesh.ParentBone.Index] * Translation * Matrix.CreateTranslation(0, 0.09f, 0);
                }
                else
                {
                    matrix = absoluteBoneTransforms[modelMesh.ParentBone.Index] * Translation;
                }

                foreach (Effect currentEffect in modelMesh.Effects)
                {
                    BasicEffect effect = (BasicEffect)currentEffect;
                    effect.PreferPerPixelLighting = true;
                    effect.LightingEnabled = true;
                    effect.DiffuseColor = Color.White.ToVector3();
                    effect.AmbientLightColor = Color.White.ToVector3() * MyGlobals.GlobalLight;
                    effect.SpecularPower = 39;
                    effect.Alpha = MathHelper.SmoothStep(0f, 1f, fadeAmnt / 1.5f);
                    effect.DirectionalLight0.Enabled = true;
                    effect.DirectionalLight0.DiffuseColor = new Vector3(0.5f);
                    effect.DirectionalLight0.SpecularColor = new Vector3(0.6f);
                    effect.DirectionalLight0.Direction = new Vector3(0.01f, -0.01f, 0f);

                    effect.View = Main.Camera.ViewMatrix;
                    effect.Projection = Main.Camera.ProjectionMatrix;

                    effect.World = matrix;
                }

                // i advances after this mesh's effects are set, so the matrix chosen above still
                // belongs to it.
                i++;

                modelMesh.Draw();
            }
        }
    }
}
