using System;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LGSE.Helpers
{
    /// <summary>
    /// Game-wide state and helpers (controlling player, random numbers, storage, purchase).
    /// </summary>
    public static class GameHelper
    {
        public static readonly Random Random = new Random();

        /// <summary>
        /// The pad that pressed Start; null until then.
        /// </summary>
        public static PlayerIndex? ControllingPlayer { get; set; }

        public static StorageDeviceManager StorageDeviceManager { get; set; }

        /// <summary>
        /// Shows the controlling player the offer to buy the full game, when that player is
        /// signed in and the Guide is free.
        /// </summary>
        public static void Purchase()
        {
            if (ControllingPlayer.HasValue && !Guide.IsVisible &&
                Gamer.SignedInGamers[ControllingPlayer.Value] != null)
            {
                Guide.ShowMarketplace(ControllingPlayer.Value);
            }
        }

        /// <summary>
        /// Puts back the render states that 3D drawing needs after sprites: depth test and
        /// writes on, blending and alpha test off, wrapping texture addresses.
        /// </summary>
        public static void Enable3DDrawing(GraphicsDevice device)
        {
            device.RenderState.DepthBufferEnable = true;
            device.RenderState.DepthBufferWriteEnable = true;
            device.RenderState.AlphaBlendEnable = false;
            device.RenderState.AlphaTestEnable = false;
            device.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
            device.SamplerStates[0].AddressV = TextureAddressMode.Wrap;
        }

        public static float RandomNumberBetween(float min, float max)
        {
            return min + (float)Random.NextDouble() * (max - min);
        }

        /// <summary>
        /// A developer aid for placing objects: while the controlling player holds the left
        /// trigger, the left stick moves the position across the floor and the right stick up
        /// and down, by speed / 100 a call at full tilt, and the new position is traced.
        /// </summary>
        public static void ObjectPlacement(InputState input, ref Vector3 position, float speed)
        {
            if (!ControllingPlayer.HasValue)
                return;

            GamePadState pad = input.CurrentGamePadStates[(int)ControllingPlayer.Value];
            if (!pad.IsButtonDown(Buttons.LeftTrigger))
                return;

            Vector3 move = new Vector3(pad.ThumbSticks.Left.X, pad.ThumbSticks.Right.Y, -pad.ThumbSticks.Left.Y) * speed * 0.01f;
            if (move == Vector3.Zero)
                return;

            position += move;
            Trace.WriteLine("ObjectPlacement: " + position);
        }
    }
}
