/*
 * Runs the networked singing scene: six avatar singer slots, a door model with its sounds, and
 * gamertag labels. Update runs each frame. It watches the network session state, rebuilds the
 * singers whenever that state changes, and handles the lobby and playing phases. It also fills the
 * singer slots from the session's gamers, updates every avatar, and then runs HouseScene and Door.
 * HouseScene handles the house machine's doorbell, the delayed start of the singing screen,
 * ready-up and teardown, and drives random facial expressions. Door turns the shared
 * Main.isDoorOpen flag into sounds and a 0–2 second progress value, which Draw uses for the door
 * angle and to decide when labels appear.
 */
using System;
using LGSE;
using LGSE.ScreenManager;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;
using LGSE.Helpers;

namespace myChristmas
{
    class Singing
    {
        /// <summary>
        /// Loads the door model, three door sounds and the label font once, then fills every slot
        /// with an enabled singer wearing a happy mouth. Only slot 0 is given a rotation.
        /// </summary>
        public Singing(Game game)
        {
            door = game.Content.Load<Model>("Room/Main/Avatar_Door");

            sfxDoorbell = game.Content.Load<SoundEffect>("DoorBell");
            sfxDoorOpen = game.Content.Load<SoundEffect>("Open_Door");
            sfxDoorClose = game.Content.Load<SoundEffect>("Door");

            gamerTagFont = game.Content.Load<SpriteFont>("Menu/Fonts/Tahoma16");

            for (int i = 0; i < avatars.Length; i++)
            {
                avatars[i] = new AvatarSingers(game);
                avatars[i].isEnabled = true;

                avatars[i].CustomExpression = default(AvatarExpression);
                avatars[i].CustomExpression.Mouth = AvatarMouth.Happy;
            }
            
            avatars[0].Position = new Vector3(4f, 0f, 3.4f);
            avatars[0].Rotation = 235f;

            avatars[1].Position = new Vector3(6.25f, 0f, 4.05f);
            avatars[2].Position = new Vector3(6.5f, 0f, 3.3f);
            avatars[3].Position = new Vector3(6.5f, 0f, 4.7f);
            avatars[4].Position = new Vector3(7f, 0f, 3.6f);
            avatars[5].Position = new Vector3(7f, 0f, 4.4f);
                

                

        }

        /// <summary>
        /// Rebuilds all six singers at their fixed positions and clears the expression timer,
        /// sendOnce and sessionStarted. Update calls this on every session state change, so loaded
        /// gamer avatars and tags are dropped and the description is sent again in the next Playing
        /// phase.
        /// </summary>
        void Initialize(Game game)
        {
            expressionTimer = 0;
            sendOnce = false;
            sessionStarted = false;

            for (int i = 0; i < avatars.Length; i++)
            {
                avatars[i] = new AvatarSingers(game);
                avatars[i].isEnabled = true;

                avatars[i].CustomExpression = default(AvatarExpression);
                avatars[i].CustomExpression.Mouth = AvatarMouth.Happy;
            }

            avatars[0].Position = new Vector3(4f, 0f, 3.4f);
            avatars[0].Rotation = 235f;

            avatars[1].Position = new Vector3(6.25f, 0f, 4.05f);
            avatars[2].Position = new Vector3(6.5f, 0f, 3.3f);
            avatars[3].Position = new Vector3(6.5f, 0f, 4.7f);
            avatars[4].Position = new Vector3(7f, 0f, 3.6f);
            avatars[5].Position = new Vector3(7f, 0f, 4.4f);



        }





        /// <summary>
        /// Slot 0 belongs to the house gamer; slots 1 to 5 are filled in AllGamers order with the
        /// other gamers.
        /// </summary>
        AvatarSingers[] avatars = new AvatarSingers[6];
        Model door;
        SoundEffect sfxDoorbell, sfxDoorClose, sfxDoorOpen;
        SpriteFont gamerTagFont;
       
        /// <summary>
        /// Session state seen on the previous Update. It is set to Lobby while there is no session,
        /// so a new session that starts in the lobby does not count as a change.
        /// </summary>
        NetworkSessionState lastState;
        bool sessionStarted;

        /// <summary>
        /// The last value of Main.isDoorOpen that Door acted on, so each door sound plays once per
        /// change rather than every frame.
        /// </summary>
        bool previousDoorState = false;
        /// <summary>
        /// Seconds the door has been opening, clamped to 0..2; Draw maps it to a swing of 0–98
        /// degrees.
        /// </summary>
        float doorOpenProgress = 0;

        /// <summary>
        /// waitTime counts seconds after the doorbell while startWait is set; at 1.25 s the singing
        /// screen opens.
        /// </summary>
        float waitTime = 0;
        bool startWait = false;

        
        /// <summary>
        /// Seconds since the last random expression change; it resets each time it passes 0.22 s.
        /// </summary>
        float expressionTimer = 0;


        bool sendOnce = false;


        public void Update(GameTime gameTime, MainScene mainScene, Game game)
        {
            if (Main.Live.NetworkSession == null)
            {
                Main.isSinging = false;
               
            }
            
            if (Main.Live.NetworkSession != null)
            {
                // In the lobby, every local house gamer stops sending voice to each remote gamer.
                // Any exception from these loops is caught and ignored, so the rest of Update
                // still runs.
                if (Main.Live.NetworkSession.SessionState == NetworkSessionState.Lobby)
                {
                    try
                    {
                        foreach (LocalNetworkGamer localGamer in Main.Live.NetworkSession.LocalGamers)
                        {
                            foreach (NetworkGamer gamer in Main.Live.NetworkSession.RemoteGamers)
                            {
                                if ((localGamer.Tag as LivePlayer).isHouse)
                                {
                                    localGamer.EnableSendVoice(gamer, false);
                                }
                            }
                        }
                    }
                    catch { }
                }

                //if players leaves session restart scens
                if (Main.Live.NetworkSession.SessionState != lastState)
                {
                    // Initialize runs on every state change in either direction, before lastState
                    // is updated, so singers are rebuilt both when play starts and when the
                    // session returns to the lobby.
                    Initialize(game);

                    lastState = Main.Live.NetworkSession.SessionState;
                    if (Main.Live.NetworkSession.SessionState == NetworkSessionState.Lobby)
                    {
                        // Back in the lobby, the house leaves the session and restores the room;
                        // guests are in the lobby menu, so the room must not take their input.
                        if (Main.House)
                        {
                            Main.Live.LeaveSession();

                            foreach (var gameScreen in Main.ScreenManager.GetScreens())
                            {
                                gameScreen.ExitScreen();
                            }

                            Main.mainScene.ResetMenus();
                            MediaPlayer.Resume();

                            Main.mainScene.SetTargetForCameraMovement(Feature.Fireplace);
                            Main.mainScene.SetSelectedFeature();
                            Main.isMenuActive = false;
                        }
                        else
                        {
                            Main.isMenuActive = true;
                        }
                    }
                }





                //start singing
                if (Main.Live.NetworkSession != null)
                {
                    if (Main.Live.NetworkSession.SessionState == NetworkSessionState.Playing)
                    {
                        foreach (LocalNetworkGamer localGamer in Main.Live.NetworkSession.LocalGamers)
                        {
                            //if door opens allow players to use headsets
                            if (Main.isDoorOpen)
                            {
                                // Voice to every remote gamer is switched on only while
                                // Main.isDoorOpen is set; this loop never switches it off.
                                foreach (NetworkGamer gamer in Main.Live.NetworkSession.RemoteGamers)
                                {
                                    localGamer.EnableSendVoice(gamer, true);
                                }   
                            }

                            // Runs once per session, sending this gamer's avatar description
                            // reliably to the others, with networkState.AvatarDescription written first.
                            if (!sendOnce)
                            {
                                // The local gamer's own signed-in profile is found by matching
                                // gamertags. The description is also stored on its LivePlayer tag,
                                // and the loop stops after the first match.
                                foreach (SignedInGamer gamer in SignedInGamer.SignedInGamers)
                                {
                                    if (localGamer.Tag is LivePlayer)
                                    {
                                        if (gamer.Gamertag == localGamer.Gamertag)
                                        {
                                            (localGamer.Tag as LivePlayer).AvatarDescription = gamer.Avatar.Description;

                                            Main.Live.PacketWriter.Write((int)networkState.AvatarDescription);
                                            Main.Live.PacketWriter.Write(gamer.Avatar.Description);
                                            localGamer.SendData(Main.Live.PacketWriter, SendDataOptions.Reliable);
                                            break;
                                        }
                                    }
                                }

                                // Music pauses in the same once-only step, even when no signed-in
                                // gamer matched.
                                MediaPlayer.Pause();

                                sendOnce = true;
                            }


                        }



                        //set avatarSingers - for all gamers on the network
                        for (int i = 0; i < avatars.Length; i++)
                        {
                            // All slots are disabled first and re-enabled below only for gamers
                            // present this frame, so a departed gamer's slot stays disabled and
                            // its gamertag is no longer drawn.
                            avatars[i].isEnabled = false;
                        }


                        //set network gamer avatarSingers
                        int j = 1;
                        // j starts at 1 because slot 0 is kept for the house gamer. With a house
                        // plus three guests, the guests land in slots 1, 2 and 3 in AllGamers
                        // order.
                        foreach (NetworkGamer gamer in Main.Live.NetworkSession.AllGamers)
                        {
                            //set house gamer avatar avatarSingers
                            if ((gamer.Tag as LivePlayer).isHouse)
                            {
                                avatars[0].isEnabled = true;

                                // A slot loads its gamer's avatar only once. The slot must already
                                // have a Description, GamerAvatarLoaded must still be false, and
                                // the gamer's LivePlayer must hold a received description; the new
                                // AvatarDescription is then built from that data.
                                if (avatars[0].Description != null && !avatars[0].GamerAvatarLoaded && (gamer.Tag as LivePlayer).AvatarDescription != null)
                                {
                                    avatars[0].GamerAvatarLoaded = true;
                                    avatars[0].Description = new AvatarDescription((gamer.Tag as LivePlayer).AvatarDescription);
                                    avatars[0].GamerTag = gamer.Gamertag;
                                }

                                // isTalking mirrors the gamer's IsTalking every frame; HouseScene
                                // reads it to choose mouth shapes.
                                if (gamer.IsTalking)
                                {
                                    avatars[0].isTalking = true;
                                }
                                else
                                {
                                    avatars[0].isTalking = false;
                                }
                            }
                            //set all other gamers avatar avatarSingers
                            else
                            {
                                //set other gamer avatars
                                avatars[j].isEnabled = true;

                                if (avatars[j].Description != null && !avatars[j].GamerAvatarLoaded && (gamer.Tag as LivePlayer).AvatarDescription != null)
                                {
                                    avatars[j].GamerAvatarLoaded = true;
                                    avatars[j].Description = new AvatarDescription((gamer.Tag as LivePlayer).AvatarDescription);

                                    // A remote gamer without a gamertag is labelled "guest"; the
                                    // house slot has no such fallback.
                                    if (gamer.Gamertag == null)
                                    {
                                        avatars[j].GamerTag = "guest";
                                    }
                                    else
                                    {
                                        avatars[j].GamerTag = gamer.Gamertag;
                                    }
                                }

                                if (gamer.IsTalking)
                                {
                                    avatars[j].isTalking = true;
                                }
                                else
                                {
                                    avatars[j].isTalking = false;
                                }

                                j++;
                            }
                        }



                        //if main player leaves the network end game
                        bool houseExists = false;
                        // The host ends the game only when no house gamer remains.
                        foreach (NetworkGamer gamer in Main.Live.NetworkSession.AllGamers)
                        {
                            if ((gamer.Tag as LivePlayer).isHouse)
                            {
                                houseExists = true;
                                break;
                            }
                        }

                        if (!houseExists)
                        {
                            foreach (LocalNetworkGamer localGamer in Main.Live.NetworkSession.LocalGamers)
                            {
                                if (localGamer.IsHost)
                                {
                                    Main.Live.NetworkSession.EndGame();
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                lastState = NetworkSessionState.Lobby;
            }

            //update avatars
            foreach (var avatar in avatars)
            {
                // Every slot is updated, enabled or not, with the current camera matrices.
                avatar.Update(gameTime, Main.Camera.ViewMatrix, Main.Camera.ProjectionMatrix);
            }
            
            
            
            //Update scene
            HouseScene(gameTime, mainScene);
            // Door runs after HouseScene, so a door change made in HouseScene is heard in the same
            // frame.
            Door(gameTime);
            
        }


        /// <summary>
        /// The session handling here runs only on the house machine; the expression update at the
        /// end runs for every player, with or without a session.
        /// </summary>
        void HouseScene(GameTime gameTime, MainScene mainScene)
        {
            if (Main.House && Main.Live.NetworkSession != null)
            {
                // sessionStarted makes the doorbell and the screen clearing happen once when play
                // begins; Initialize and the single-gamer teardown reset it.
                if (Main.Live.NetworkSession.SessionState == NetworkSessionState.Playing && !sessionStarted)
                {
                    sessionStarted = true;
                    sfxDoorbell.Play();

                    foreach (var gameScreen in Main.ScreenManager.GetScreens())
                    {
                        gameScreen.ExitScreen();
                    }



                    startWait = true;
                }

                if (startWait)
                {
                    waitTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    // At 60 frames per second about 0.0167 s is added per frame, so the singing
                    // screen opens after roughly 75 frames.
                    if (waitTime >= 1.25f)
                    {
                        startWait = false;
                        waitTime = 0;

                        Main.ScreenManager.AddScreen
                        (
                            new SingingScreen(),
                            GameHelper.ControllingPlayer
                        );

                        Main.SelectedFeature = Feature.LIVE;
                        mainScene.ResetMenus();
                        

                        // If the camera was in look-at mode, its LookAt is replaced by LookAt
                        // minus Position before the new target is set.
                        if(MyGlobals.isLookingAt)
                        {
                            MyGlobals.isLookingAt = false;
                            Main.Camera.LookAt = Main.Camera.LookAt - Main.Camera.Position;
                        }

                        Main.MusicState = MusicState.MusicMenu;
                        Main.Camera.SetTarget(new Vector3(1.882f, 1.871f, 4.285f), new Vector3(0.978f, -0.137f, -0.156f));


                        Main.isSinging = true;
                        MediaPlayer.Pause();
                    }

                }

                // In the lobby, the first local house gamer that is not yet ready is marked ready,
                // so at most one per frame.
                if (Main.Live.NetworkSession.SessionState == NetworkSessionState.Lobby)
                {
                    foreach (LocalNetworkGamer localGamer in Main.Live.NetworkSession.LocalGamers)
                    {
                        if ((localGamer.Tag as LivePlayer).isHouse && !localGamer.IsReady)
                        {
                            localGamer.IsReady = true;
                            break;
                        }
                    }
                }



                // When only one gamer is left, the house kills the session, closes the door and
                // exits any SingingScreen. Door then plays the close sound when it sees the flag
                // change.
                if (Main.Live.NetworkSession.AllGamers.Count == 1)
                {
                    Main.Live.KillSession();
                    Main.isSinging = false;
                    
                    sessionStarted = false;

                    Main.isDoorOpen = false;

                    foreach (var gameScreen in Main.ScreenManager.GetScreens())
                    {
                        if (gameScreen is SingingScreen)
                        {
                            gameScreen.ExitScreen();
                        }
                    }
                    MediaPlayer.Resume();

                    Main.mainScene.SetTargetForCameraMovement(Feature.Fireplace);
                    Main.mainScene.SetSelectedFeature();




                }

            }




            expressionTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Every 0.22 s each slot rolls new eyes and mouth, with a 1 in 12 chance of blinking
            // and happy eyes otherwise.
            if (expressionTimer > 0.22f)
            {
                expressionTimer = 0;
                for (int i = 0; i < avatars.Length; i++)
                {
                    int chooseMouthExpression = GameHelper.Random.Next(8);
                    int chooseEyeExpression = GameHelper.Random.Next(12);

                    if (chooseEyeExpression == 5)
                    {
                        avatars[i].CustomExpression.LeftEye = AvatarEye.Blink;
                        avatars[i].CustomExpression.RightEye = AvatarEye.Blink;
                    }
                    else
                    {
                        avatars[i].CustomExpression.LeftEye = AvatarEye.Happy;
                        avatars[i].CustomExpression.RightEye = AvatarEye.Happy;
                    }


                    if (avatars[i].isTalking)
                    {

                        // A talking singer's mouth roll of 0..7 maps 0–6 to seven phonetic shapes.
                        // A roll of 7 keeps the previous mouth, so about one roll in eight holds
                        // the current shape.
                        if (chooseMouthExpression == 0)
                        {
                            avatars[i].CustomExpression.Mouth = AvatarMouth.PhoneticDth;
                        }

                        if (chooseMouthExpression == 1)
                        {
                            avatars[i].CustomExpression.Mouth = AvatarMouth.PhoneticW;
                        }

                        if (chooseMouthExpression == 2)
                        {
                            avatars[i].CustomExpression.Mouth = AvatarMouth.PhoneticEe;
                        }

                        if (chooseMouthExpression == 3)
                        {
                            avatars[i].CustomExpression.Mouth = AvatarMouth.PhoneticFv;
                        }

                        if (chooseMouthExpression == 4)
                        {
                            avatars[i].CustomExpression.Mouth = AvatarMouth.PhoneticO;
                        }

                        if (chooseMouthExpression == 5)
                        {
                            avatars[i].CustomExpression.Mouth = AvatarMouth.PhoneticAi;
                        }

                        if (chooseMouthExpression == 6)
                        {
                            avatars[i].CustomExpression.Mouth = AvatarMouth.PhoneticL;
                        }
                    }
                    else
                    {
                        // Silent singers are reset to the happy mouth on every roll.
                        avatars[i].CustomExpression.Mouth = AvatarMouth.Happy;
                    }

                }
            }
        }

        void Door(GameTime gameTime)   
        {
            if (Main.Live.NetworkSession == null)
            {
                Main.isSinging = false;
                
            }



            if (previousDoorState != Main.isDoorOpen)
            {
                if (Main.isDoorOpen)
                {
                      sfxDoorOpen.Play();
                }
                else
                {
                    
                      sfxDoorClose.Play();
                }

                previousDoorState = Main.isDoorOpen;
            }

            // Progress moves at one unit per second, so a full open or close takes 2 s. For
            // example, a close started at 1.5 s reaches 0 after 1.5 s.
            if (Main.isDoorOpen)
            {
                doorOpenProgress += (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
            else
            {
                doorOpenProgress -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            }

            if (doorOpenProgress > 2)
            {
                doorOpenProgress = 2;
            }

            if (doorOpenProgress < 0)
            {
                doorOpenProgress = 0;
            }

            // With no session the door is forced shut. Because this comes after the sound check,
            // the close sound plays on the next frame.
            if (Main.Live.NetworkSession == null)
            {
                Main.isDoorOpen = false;
            }
        }


        /// <summary>
        /// Singers are drawn only in the Playing state. The door is always drawn, and labels need
        /// ShowGamerTags plus a doorOpenProgress above 1.5, which is three quarters of its travel.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (Main.Live.NetworkSession != null)
            {
                if (Main.Live.NetworkSession.SessionState == NetworkSessionState.Playing)
                {
                    foreach (var avatar in avatars)
                    {
                        avatar.Draw(gameTime);
                    }
                }
            }
            else
            {
                Main.ShowGamerTags = false;
            }


            // doorOpenProgress / 2 maps 0..2 s to 0..1, and SmoothStep eases that to 0..98
            // degrees; for example, 1 s gives 49 degrees. The result is converted to radians for
            // the Y rotation.
            DrawMesh(door, Main.Camera, MathHelper.ToRadians(MathHelper.SmoothStep(0f, 98f, doorOpenProgress / 2f)));

            //draw gamertags
            if (Main.ShowGamerTags)
            {
                if (doorOpenProgress > 1.5f)
                {
                    int i = 0;
                    Vector2 pos=new Vector2();
                    spriteBatch.Begin();
                    // Each slot index picks a fixed screen position. Each label is centred
                    // horizontally on it by subtracting half the measured text width; for example,
                    // a tag 100 pixels wide at X 413 starts at 363.
                    foreach (var avatar in avatars)
                    {
                        if (i == 0)
                        {
                            pos = new Vector2(413f, 597f);
                        }

                        if (i == 1)
                        {
                            pos = new Vector2(729f, 518f);
                        }

                        if (i == 2)
                        {
                            pos = new Vector2(597f, 463f);
                        }
                        if (i == 3)
                        {
                            pos = new Vector2(862f, 435f);
                        }

                        if (i == 4)
                        {
                            pos = new Vector2(662f, 207f);
                        }

                        if (i == 5)
                        {
                            pos = new Vector2(803f, 164f);
                        }

                        
                        if (avatar.GamerTag != null && avatar.isEnabled)
                        {
                            spriteBatch.DrawString(gamerTagFont, avatar.GamerTag, new Vector2(pos.X - gamerTagFont.MeasureString(avatar.GamerTag).X / 2, pos.Y), Color.White);
                        }

                        i++;
                    }
                    spriteBatch.End();
                }
            }

            
        }



        /// <summary>
        /// Rotation is in radians about Y and is applied before the bone transform. No translation
        /// is added, so the door stays where its bones place it.
        /// </summary>
        public void DrawMesh(Model model, Camera camera, float Rotation)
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
                    effect.AmbientLightColor =
                        Color.BurlyWood.ToVector3();
                    effect.View = camera.ViewMatrix;
                    effect.Projection = camera.ProjectionMatrix;

                    effect.World =
                        Matrix.CreateRotationY(Rotation)
                        *
                        transforms[mesh.ParentBone.Index];
                        
                }

                mesh.Draw();
            }
        }
    }


}
