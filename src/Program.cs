/*
 * Entry point: creates the Main game, runs its loop until it exits, and disposes it afterwards
 * through the using block.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using LGSE;
using LGSE.Helpers;
using LGSE.Screens;
using LGSE.Particles;

namespace myChristmas
{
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
