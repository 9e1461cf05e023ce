using Microsoft.Xna.Framework;

namespace LGSE
{
    /// <summary>
    /// A message overlay that a game may register as a service.
    /// </summary>
    public interface IMessageDisplay
    {
        void Update(GameTime gameTime);
        void Draw(GameTime gameTime);
    }
}
