/*
 * Draws a music-source menu into an 800x597 off-screen texture and drives it from gamepad input,
 * but only while the game is in custom-music mode. Update and Draw both switch on currentCover.
 * DeviceSelection lists the available media sources and, on A, hands the chosen one to Main.Music
 * and moves to Loading. The next Update then moves from Loading to Songs, which shows the selected
 * device. When only one source exists, Draw picks it itself without waiting for input. Callers
 * read the finished image from Texture after each Draw, and pressing B clears isVisible.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using LGSE.Helpers;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
namespace myChristmas
{
    public class AlbumCover
    {
        // Graphics
        SpriteFont fontNames;
        SpriteFont fontTime;
        SpriteFont fontSongName;
        SpriteFont fontItalic;

        Texture2D albumBack;
        Texture2D controls;
        Texture2D controls2;
        /// <summary>
        /// Off-screen surface the menu is composed on; Draw recreates it if its contents are lost.
        /// </summary>
        RenderTarget2D renderTarget;

        /// <summary>
        /// Image for callers to display: albumBack until the first Draw in custom-music mode, then
        /// the render target's latest contents.
        /// </summary>
        public Texture2D Texture { get; set; }

        /// <summary>
        /// Index into MediaSource.GetAvailableMediaSources(). The wrap checks in Update keep it in
        /// range, and Draw resets it to 0 when it selects the only source itself.
        /// </summary>
        int iSelectedListId = 0;
        const int offsetX = 100;
        const int offsetTimeX = 550;

        public bool isVisible { get; set; }

        const int min = 49;
        const int max = 500;
        const int drawMaxY = 500;
        const int drawMinY = 50;

        /// <summary>
        /// Current menu page. Update changes it on input, and Draw changes it in the single-source
        /// case.
        /// </summary>
        public Interface currentCover;

        /// <summary>
        /// About and ChristmasCarols have no case in either switch, so in those states Draw shows
        /// only the background and Update ignores input.
        /// </summary>
        public enum Interface
        {
            About = 0,
            Loading = 1,
            DeviceSelection = 2,
            Songs = 3,
            ChristmasCarols = 4
        }

        /// <summary>
        /// Loads every font and texture up front from the game's content manager and starts on
        /// DeviceSelection, so the device list is the first page shown.
        /// </summary>
        public AlbumCover( Game game )
        {

            fontNames = game.Content.Load<SpriteFont>( @"Fonts/HelpFont" );
            fontSongName = game.Content.Load<SpriteFont>( @"Menu/Fonts/Playlist16" );
            fontTime = game.Content.Load<SpriteFont>( @"Menu/Fonts/Playlist12" );
            fontItalic = game.Content.Load<SpriteFont>( @"Menu/Fonts/PlaylistItalic" );

            albumBack = game.Content.Load<Texture2D>( @"Menu/Music/AlbumBack" );
            controls = game.Content.Load<Texture2D>( @"Menu/Music/Controls" );
            controls2 = game.Content.Load<Texture2D>( @"Menu/Music/Controls1" );

            currentCover = Interface.DeviceSelection;
            // The target is 800x597 with a single mip level and colour format; Draw recreates it
            // with the same arguments.
            renderTarget = new RenderTarget2D( game.GraphicsDevice, 800, 597, 1, SurfaceFormat.Color );

            Texture = albumBack;

        }

        public void Update( GameTime gameTime )
        {

            // Input is ignored unless custom music is active, which matches the guard in Draw.
            if ( Main.MusicState == MusicState.CustomMusic )
            {

                switch ( currentCover )
                {
                    case Interface.DeviceSelection:

                        try
                        {
                            if ( Main.InputState.IsNewButtonPress( Buttons.DPadUp, GameHelper.ControllingPlayer ) | Main.InputState.IsNewButtonPress( Buttons.LeftThumbstickUp, GameHelper.ControllingPlayer.Value ) )
                                iSelectedListId--;

                            if ( Main.InputState.IsNewButtonPress( Buttons.DPadDown, GameHelper.ControllingPlayer.Value ) | Main.InputState.IsNewButtonPress( Buttons.LeftThumbstickDown, GameHelper.ControllingPlayer.Value ) )
                                iSelectedListId++;

                            //Overflow
                            if ( iSelectedListId < 0 )
                                iSelectedListId = MediaSource.GetAvailableMediaSources().Count - 1;

                            // With three sources the index runs from 0 to 2. Pressing up at 0
                            // gives -1, which the check above turns into 2; pressing down at 2
                            // gives 3, which this check turns back into 0.
                            if ( iSelectedListId > ( MediaSource.GetAvailableMediaSources().Count - 1 ) )
                                iSelectedListId = 0;

                            // A commits the highlighted source: Main.Music receives it,
                            // playingMyMusic is set, and the state becomes Loading, so the next
                            // Update moves on to Songs.
                            if ( Main.InputState.IsNewButtonPress( Buttons.A, GameHelper.ControllingPlayer.Value ) )
                            {
                                Main.playingMyMusic = true;

                                Main.Music.MediaSource = MediaSource.GetAvailableMediaSources()[iSelectedListId];
                                currentCover = Interface.Loading;
                            }


                            // B only clears isVisible. currentCover stays DeviceSelection, so the
                            // menu reopens on the same list and highlight.
                            if ( Main.InputState.IsNewButtonPress( Buttons.B, GameHelper.ControllingPlayer.Value ) )
                            {
                                isVisible = false;
                            }
                        }
                        catch { }

                        break;

                    case Interface.Songs:

                        // Y returns to the device list only when there is more than one source to
                        // choose from. With a single source the Songs page stays put, which
                        // matches the controls2 image Draw shows in that case.
                        if ( Main.InputState.IsNewButtonPress( Buttons.Y, GameHelper.ControllingPlayer.Value ) )
                            if ( MediaSource.GetAvailableMediaSources().Count > 1 )
                                currentCover = Interface.DeviceSelection;


                        break;

                    // Loading lasts exactly one Update. Whether A or Draw's single-source path set
                    // it, it becomes Songs on the following frame.
                    case Interface.Loading:
                        currentCover = Interface.Songs;
                        break;

                }
            }
        }

        /// <summary>
        /// Drops characters from the end one at a time until the measured width fits within Width
        /// minus pixelBuffer on each side, then appends "..." if anything was removed. For example,
        /// Width 300 and pixelBuffer 10 give a 280-pixel limit, and text already within that limit
        /// comes back unchanged with no ellipsis. Each step re-measures the whole prefix, so every
        /// dropped character costs one MeasureString call.
        /// </summary>
        public string ClipText( SpriteFont font, string text, int Width, int pixelBuffer )
        {
            int clipLength = text.Length;
            string clippedText = text.Substring( 0, clipLength );

            Vector2 size = font.MeasureString( clippedText );

            bool clipped = false;

            while ( size.X > Width - ( pixelBuffer * 2 ) )
            {

                clipLength--;
                clippedText = text.Substring( 0, clipLength );
                size = font.MeasureString( clippedText );

                clipped = true;
            }

            if ( clipped )
                return clippedText + "...";
            else
                return clippedText;


        }

        /// <summary>
        /// Does nothing outside custom-music mode, so Texture keeps its last image. Otherwise it
        /// redirects drawing to renderTarget and composes the background plus the panel for
        /// currentCover. It then restores the back buffer and publishes the result through Texture.
        /// </summary>
        public void Draw( GameTime gameTime, SpriteBatch spriteBatch )
        {

            if ( Main.MusicState == MusicState.CustomMusic )
            {
                // Row counter for the device list. It follows the enumeration order of
                // GetAvailableMediaSources, so row i is highlighted when i equals iSelectedListId.
                int i = 0;

                if ( renderTarget == null || renderTarget.IsContentLost )
                    renderTarget = new RenderTarget2D( Main.Graphics.GraphicsDevice, 800, 597, 1, SurfaceFormat.Color );


                // Everything drawn between here and SetRenderTarget(0, null) lands in renderTarget
                // rather than on screen.
                Main.Graphics.GraphicsDevice.SetRenderTarget( 0, renderTarget );
                Main.Graphics.GraphicsDevice.Clear( Color.White );


                spriteBatch.Begin();

                spriteBatch.Draw( albumBack, new Vector2( 0, 0 ), Color.White );


                switch ( currentCover )
                {
                    case Interface.Loading:

                         spriteBatch.DrawString( fontSongName, "Loading...", new Vector2( drawMinY, drawMaxY + 30 ), Color.White ); 

                        break;

                    case Interface.DeviceSelection:

                        try
                        {
                            // The list appears only when there is a real choice. With exactly one
                            // source the branch below selects it at once, and with none only the
                            // background is drawn.
                            if ( MediaSource.GetAvailableMediaSources().Count > 1 )
                            {


                                spriteBatch.DrawString( fontNames, "Select a Device", new Vector2( 300, 120 ), Color.White );

                                foreach ( MediaSource source in MediaSource.GetAvailableMediaSources() )
                                {

                                    string line = source.MediaSourceType + " - " + source.Name;

                                    // Each source gets one row, starting at y 150, with each row
                                    // LineSpacing pixels below the previous one; the highlighted
                                    // row is yellow and prefixed with "> ".
                                    if ( i == iSelectedListId )
                                        spriteBatch.DrawString( fontNames, "> " + line, new Vector2( 100, 150 + fontNames.LineSpacing * i ), Color.Yellow );
                                    else
                                        spriteBatch.DrawString( fontNames, line, new Vector2( 100, 150 + fontNames.LineSpacing * i ), Color.White );

                                    i++;
                                }

                                spriteBatch.DrawString( fontNames, "Note: If you lose connection to a Media Server or PC the game", new Vector2( 100, 400 ), Color.LightGray );
                                spriteBatch.DrawString( fontNames, "may freeze for a few seconds whilst trying to reconnect", new Vector2( 100, 400 + fontNames.LineSpacing ), Color.LightGray );

                            }
                            else if ( MediaSource.GetAvailableMediaSources().Count > 0 )
                            {
                                Main.playingMyMusic = true;

                                Main.Music.MediaSource = MediaSource.GetAvailableMediaSources()[0];
                                currentCover = Interface.Loading;
                                iSelectedListId = 0;
                            }
                        }
                        catch { }

                        break;

                    case Interface.Songs:

                        try
                        {
                            if ( Main.Music.isLoading )
                                        spriteBatch.DrawString( fontSongName, "Loading...", new Vector2( drawMinY, drawMaxY + 30 ), Color.White ); 

                            // The device name is read from the source list at iSelectedListId on
                            // every frame. Any exception in this block is written to the trace
                            // output, and the frame carries on.
                            string selectedDevice = MediaSource.GetAvailableMediaSources()[iSelectedListId].MediaSourceType + " - " + MediaSource.GetAvailableMediaSources()[iSelectedListId].Name;

                            // Both lines are centred on x 394 by subtracting half their measured
                            // width; for example, a 200-pixel-wide name starts at x 294.
                            spriteBatch.DrawString( fontSongName, "Selected Device", new Vector2( 394 - fontSongName.MeasureString( "Selected Device" ).X / 2, 235 ), Color.LightGray );
                            spriteBatch.DrawString( fontSongName, selectedDevice, new Vector2( 394 - fontSongName.MeasureString( selectedDevice ).X / 2, 235 + 25 ), Color.White);

                            // controls is shown when more than one source exists, which matches
                            // the rule that Y switches devices in Update; otherwise controls2 is
                            // shown.
                            if ( MediaSource.GetAvailableMediaSources().Count > 1 )
                                spriteBatch.Draw( controls, new Vector2( 50, 300 ), Color.White );
                            else
                                spriteBatch.Draw( controls2, new Vector2( 50, 300 ), Color.White );
                        }
                        catch ( Exception e )
                        {

                            System.Diagnostics.Trace.WriteLine( "Error: " + e );
                        }

                        break;

                }

                spriteBatch.End();



                // The render target is unset before GetTexture, so its contents are read only
                // after drawing to it has finished.
                Main.Graphics.GraphicsDevice.SetRenderTarget( 0, null );

                Texture = renderTarget.GetTexture();
            }
        }
    }
}
