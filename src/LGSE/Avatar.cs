using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace LGSE
{
    /// <summary>
    /// Avatar helpers.
    /// </summary>
    public static class Avatar
    {
        /// <summary>
        /// Makes a random avatar and a renderer for it, set to the given projection.
        /// </summary>
        public static void LoadRandomAvatar(ref AvatarRenderer renderer, ref AvatarDescription description, Matrix projection)
        {
            description = AvatarDescription.CreateRandom();
            renderer = new AvatarRenderer(description, true);
            renderer.Projection = projection;
        }
    }
}
