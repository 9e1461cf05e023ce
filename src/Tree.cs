/*
 * Draws the Christmas tree model plus optional tinsel and a tree topper, as chosen by
 * Settings.Tree. The constructor loads all four models. Draw always draws the tree, then the
 * tinsel in one of four tints and then an angel or a star. Each piece goes through DrawMyModel,
 * which lights the model with BasicEffect and places it using the entity's Scale, Rotation and
 * Position.
 */
#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace myChristmas
{
    class Tree : LGSE.Entities.Entity
    {
        Model tinsel;
        Model star;
        Model angel;

        public Tree(Game game) : base(LGSE.RenderTechnique.Chrome)
        {
            model = game.Content.Load<Model>("Room/Tree/Tree");
            tinsel = game.Content.Load<Model>("Room/Tree/White_Tinsle");
            star = game.Content.Load<Model>("Room/Tree/Star1");
            angel = game.Content.Load<Model>("Room/Tree/angel1");
        }

        public void Draw(GameTime gameTime)
        {
            DrawMyModel(model, Color.White);

            // Values 1 to 4 pick silver, gold, red or light green tinsel; any other value, such as
            // 0, draws no tinsel.
            switch (Settings.Tree.Tinsel)
            {
                case 1:
                    DrawMyModel(tinsel, Color.Silver);
                    break;
                case 2:
                    DrawMyModel(tinsel, Color.Gold);
                    break;
                case 3:
                    DrawMyModel(tinsel, Color.Red);
                    break;
                case 4:
                    DrawMyModel(tinsel, Color.LightGreen);
                    break;
            }

            // A value of 1 draws the angel and 2 draws the star; any other value leaves the top
            // bare.
            switch (Settings.Tree.TreeTop)
            {
                case 1 : 
                    DrawMyModel(angel, Color.White);
                    break;
                case 2:
                    DrawMyModel(star, Color.White);
                    break;
            }
        }

        /// <summary>
        /// Sets the effect parameters by name, so it needs an effect that exposes World, View,
        /// Projection and AmbientColor.
        /// </summary>
        private void DrawChrome(Model model, Color color)
        {
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    Matrix world = Matrix.CreateScale(Scale) *
                                Matrix.CreateFromYawPitchRoll(Rotation.Y, Rotation.X, Rotation.Z) *
                                transforms[mesh.ParentBone.Index] *
                                Matrix.CreateTranslation(Position);

                    effect.Parameters["World"].SetValue(world);
                    effect.Parameters["View"].SetValue(Main.Camera.ViewMatrix);
                    effect.Parameters["Projection"].SetValue(Main.Camera.ProjectionMatrix);
                    effect.Parameters["AmbientColor"].SetValue(color.ToVector3() * MyGlobals.GlobalLight);
                }
                mesh.Draw();
            }
        }

        public void DrawMyModel(Model model, Color color)
        {
            // Copy any parent transforms.
            Matrix[] transforms = new Matrix[model.Bones.Count];
            // Absolute bone transforms place each mesh relative to the model root before the
            // entity's own transform is applied.
            model.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in model.Meshes)
            {

                // The typed foreach casts each effect, so every mesh must use BasicEffect or the
                // cast throws InvalidCastException.
                foreach (BasicEffect effect in mesh.Effects)
                {

                    effect.LightingEnabled = true; // turn on the lighting subsystem.

                    // The tint scaled by the global light becomes the ambient light; for example,
                    // Gold, about (1, 0.84, 0), gives a gold-tinted ambient scaled by
                    // MyGlobals.GlobalLight.
                    effect.AmbientLightColor = color.ToVector3() * MyGlobals.GlobalLight;
                    effect.DiffuseColor = new Vector3(1f);


                    effect.View = Main.Camera.ViewMatrix;
                    effect.Projection = Main.Camera.ProjectionMatrix;
                    // Vertices are scaled, rotated (Y yaw, X pitch, Z roll), put through their
                    // bone transform and then translated to Position.
                    effect.World = Matrix.CreateScale(Scale) *
                                    Matrix.CreateFromYawPitchRoll(Rotation.Y, Rotation.X, Rotation.Z) *
                                    transforms[mesh.ParentBone.Index] *
                                    Matrix.CreateTranslation(Position);
                }
                mesh.Draw();
            }
        }

        
    }
}
