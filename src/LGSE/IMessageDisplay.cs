// LGSE engine: a message overlay that a game may register as a service.
using Microsoft.Xna.Framework;

namespace LGSE
{
    public interface IMessageDisplay
    {
        void Update(GameTime gameTime);
        void Draw(GameTime gameTime);
    }
}
