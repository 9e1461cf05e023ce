// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): the graphics device manager, giving the game a 1280x720 device that draws nothing.
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class GraphicsDeviceInformation
    {
        public PresentationParameters PresentationParameters { get; set; }
    }

    public class PreparingDeviceSettingsEventArgs : EventArgs
    {
        public PreparingDeviceSettingsEventArgs(GraphicsDeviceInformation information)
        {
            GraphicsDeviceInformation = information;
        }

        public GraphicsDeviceInformation GraphicsDeviceInformation { get; private set; }
    }

    public class GraphicsDeviceManager : IGraphicsDeviceService, IGraphicsDeviceManager, IDisposable
    {
        public GraphicsDeviceManager(Game game)
        {
            // XNA's defaults are 800x600.
            PreferredBackBufferWidth = 1280;
            PreferredBackBufferHeight = 720;
            game.Services.AddService(typeof(IGraphicsDeviceService), this);
            game.Services.AddService(typeof(IGraphicsDeviceManager), this);
        }

        public GraphicsDevice GraphicsDevice { get; private set; }
        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public bool PreferMultiSampling { get; set; }
        public bool SynchronizeWithVerticalRetrace { get; set; }

        /// <summary>
        /// Creates the device once and raises no PreparingDeviceSettings event, unlike XNA; later
        /// size changes never reach it.
        /// </summary>
        public void CreateDevice()
        {
            if (GraphicsDevice == null)
                GraphicsDevice = new GraphicsDevice(new PresentationParameters { BackBufferWidth = PreferredBackBufferWidth,
                    BackBufferHeight = PreferredBackBufferHeight, BackBufferFormat = SurfaceFormat.Color,
                    MultiSampleType = PreferMultiSampling ? MultiSampleType.FourSamples : MultiSampleType.None });
        }

        public void Dispose()
        {
            if (GraphicsDevice != null)
                GraphicsDevice.Dispose();
        }
    }
}
