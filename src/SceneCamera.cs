/*
 * A camera with two modes. In manual mode the gamepad sticks turn and fly it freely. Otherwise it
 * eases Position and LookAt from where SetTarget last found them to the target over the transition
 * time, with the right stick adding a small look offset. Both modes then build the view matrix,
 * treating LookAt as a direction or, when MyGlobals.isLookingAt is set, as a point, and rebuild
 * the projection from the viewport's aspect ratio every frame.
 */
#region Using Directives

using System;

using LGSE;
using LGSE.Helpers;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace myChristmas
{
    public class SceneCamera : Camera
    {
        const float transitionTime = 2.0f;
        
        //Main Position
        public Vector3 DefaultPosition { get; set; }
        public Vector3 DefaultLookAt { get; set; }

        Vector3 previousPosition;
        Vector3 previousLookAtPosition;
        public Vector3 TargetPosition { get; set; }
        public Vector3 TargetLookAtPosition { get; set; }
        public bool isTransitionComplete { get; set; }

        float cameraTime;
        /// <summary>
        /// Duration of the current transition; SetTarget overwrites it on every call, even in
        /// manual mode.
        /// </summary>
        float customTransitionTime = transitionTime;
        public bool ManualControl { get; set; }

        public SceneCamera()
        {
            nearClip = .1f;
            farClip = 50;
            DefaultPosition = new Vector3(.353f, 1.987f, 5.000f);
            DefaultLookAt = new Vector3(.01f, -.166f, -.985f);

            Position = DefaultPosition;
            LookAt = DefaultLookAt;
            isTransitionComplete = false;

            // Start and target both equal the default view, so until SetTarget is called the eased
            // camera stays still.
            previousLookAtPosition = LookAt;
            previousPosition = Position;
            TargetPosition = Position;
            TargetLookAtPosition = LookAt;

            ManualControl = false;
        }

        public override void UpdateCamera(GameTime gameTime, GraphicsDevice graphics)
        {
            if (ManualControl)
            {
                // In milliseconds; scaled by .001 below, a fully deflected right stick turns one
                // radian per second, for example 0.016 rad over a 16 ms frame.
                float frameTime = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                float pitch = -Main.InputState.CurrentGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Right.Y * frameTime * .001f;
                float yaw = -Main.InputState.CurrentGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Right.X * frameTime * .001f;

                // Up x LookAt points to the camera's left (for LookAt (0,0,-1) it is (-1,0,0));
                // flatFront is the level forward direction.
                Vector3 right = Vector3.Cross(Vector3.Up, LookAt);
                Vector3 flatFront = Vector3.Cross(right, Vector3.Up);
                Matrix pitchMatrix = Matrix.CreateFromAxisAngle(Vector3.Normalize(right), pitch);
                Matrix yawMatrix = Matrix.CreateFromAxisAngle(Vector3.Up, yaw);

                Vector3 combined = Vector3.TransformNormal(LookAt, pitchMatrix * yawMatrix);


                // Rejects a turn that would tip LookAt past straight up or down, where its level
                // forward part would reverse.
                if (Vector3.Dot(combined, flatFront) > .001f)
                    LookAt = Vector3.Normalize(combined);

                // Left stick Y moves along LookAt at .01 units per millisecond at full tilt; X
                // moves against the left vector, so a positive stick moves right.
                Position += LookAt * (Main.InputState.CurrentGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Left.Y * frameTime * .01f);
                Position -= right * (Main.InputState.CurrentGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Left.X * frameTime * .01f);

                Main.DebugString = "Position: " + Position + "   -   LookAt: " + LookAt;

            }
            else
            {
                //-------CAMERA HOP-------//
                cameraTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                // The clamp and the completion flag use the transition time that SetTarget was
                // given (two seconds before any), so the ratio reaches 1 exactly at the target.
                if (cameraTime > customTransitionTime)
                {
                    cameraTime = customTransitionTime;
                    isTransitionComplete = true;
                }

                // SmoothStep eases both ends; at 1 s into a 2 s transition each component is
                // midway between start and target.
                Position = new Vector3(
                    MathHelper.SmoothStep(previousPosition.X, TargetPosition.X, cameraTime / customTransitionTime),
                    MathHelper.SmoothStep(previousPosition.Y, TargetPosition.Y, cameraTime / customTransitionTime),
                    MathHelper.SmoothStep(previousPosition.Z, TargetPosition.Z, cameraTime / customTransitionTime));
                 
                LookAt = new Vector3(
                    MathHelper.SmoothStep(previousLookAtPosition.X, TargetLookAtPosition.X, cameraTime / customTransitionTime),
                    MathHelper.SmoothStep(previousLookAtPosition.Y, TargetLookAtPosition.Y, cameraTime / customTransitionTime),
                    MathHelper.SmoothStep(previousLookAtPosition.Z, TargetLookAtPosition.Z, cameraTime / customTransitionTime));
                //Lookup Right Stick - gamepad
                if (!Main.isShowingStartMenu)
                {
                    // The offset is added to the freshly eased LookAt each frame, so it does not
                    // build up; it reaches at most 0.4 on X and Y.
                    if (GameHelper.ControllingPlayer != null)
                    {
                        LookAt += new Vector3(Main.InputState.CurrentGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Right.X * .4f,
                                     Main.InputState.CurrentGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Right.Y * .4f, 0.0f);
                    }
                }
            }

            // By default LookAt is a direction from Position; with isLookingAt set it is passed as
            // the point to look at.
            if (!MyGlobals.isLookingAt)
                ViewMatrix = Matrix.CreateLookAt(Position, Position + LookAt, Vector3.Up);
            else
            {
                  ViewMatrix = Matrix.CreateLookAt(Position, LookAt, Vector3.Up);
            }

            Viewport viewport = graphics.Viewport;
            float aspectRatio = (float)viewport.Width / (float)viewport.Height;
            ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(viewAngle, aspectRatio, nearClip, farClip);

        }
        /// <summary>
        /// Sets camera to track to a specific point
        /// </summary>
        /// <param name="targetPos">Camera target position</param>
        /// <param name="targetLookAt">Camera target look-at vector</param>
        /// <param name="transTime">Duration of the transition in seconds</param>
        public void SetTarget(Vector3 targetPos, Vector3 targetLookAt, float transTime)
        {
            customTransitionTime = transTime;
            if (!ManualControl)
            {
                // Restarting from the camera's current state means a new target set mid-transition
                // continues from where the camera is, without a jump.
                cameraTime = 0;
                previousPosition = Position;
                previousLookAtPosition = LookAt;
                TargetPosition = targetPos;
                TargetLookAtPosition = targetLookAt;
                if (isTransitionComplete)
                    isTransitionComplete = false;
            }
        }

        public void SetTarget(Vector3 targetPos, Vector3 targetLookAt)
        {
            // The default duration is two seconds.
            SetTarget(targetPos, targetLookAt, transitionTime);
        }
    }
}
