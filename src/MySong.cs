/*
 * Holds a song's name and its artist's name as two public, settable string properties, with no
 * other behavior.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;


namespace myChristmas
{
    public class MySong
    {
        public String SongName { get; set; }
        public String ArtistName { get; set; }
    }
}
