// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): IGraphicsDeviceManager.
namespace Microsoft.Xna.Framework
{
    public interface IGraphicsDeviceManager
    {
        void CreateDevice();
    }
}
