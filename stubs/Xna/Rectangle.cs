// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): Rectangle.
using System;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct Rectangle
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public Rectangle(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
    }
}
