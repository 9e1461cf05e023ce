using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using LGSE.UI;
using LGSE;
using LGSE.Helpers;
using LGSE.Cameras;
using LGSE.Compression;
using LGSE.Debugging;
using LGSE.Drawing;
using LGSE.Gamepads;
using LGSE.Models;
using LGSE.Screens;
using LGSE.Screens.Menu;
using LGSE.Screens.Titles;
using LGSE.Tweeners;
using LGSE.Sounds;
using LGSE.Particles;
using LGSE.Keyboards;
using LGSE.Trails;
using LGSE.AnimatedTexture;
using LGSE.Avatars;
using LGSE.GameStates;
using LGSE.NetworkEngine.Messages;
using LGSE.NetworkEngine.Sessions;
using LGSE.NetworkEngine.Streaming;
using LGSE.Texters;
using LGSE.Networking;

namespace myChristmas
{
    /// <summary>
    /// Entry point. The using block disposes the game, with its graphics device and loaded content,
    /// once Run returns after the game loop exits.
    /// </summary>
    static class Program
    {
        static void Main( string[] args )
        {
            using ( Main game = new Main() )
            {
                game.Run();
            }
        }
    }
}
