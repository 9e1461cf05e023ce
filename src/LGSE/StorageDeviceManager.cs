using System;
using LGSE.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace LGSE
{
    /// <summary>
    /// Asks the player for a storage device through the Guide and keeps the one chosen.
    /// </summary>
    public class StorageDeviceManager : GameComponent
    {
        bool promptPending;
        bool selectorOpen;

        public StorageDeviceManager(Game game)
            : base(game)
        {
        }

        public StorageDevice Device { get; private set; }

        /// <summary>
        /// Raised each time a device is chosen.
        /// </summary>
        public event EventHandler DeviceSelected;

        /// <summary>
        /// Shows the device selector for the controlling player (any player when none) once the
        /// Guide is free. Ignored while the selector is already open.
        /// </summary>
        public void PromptForDevice()
        {
            if (!selectorOpen)
                promptPending = true;
        }

        public override void Update(GameTime gameTime)
        {
            if (promptPending && !Guide.IsVisible)
            {
                promptPending = false;
                selectorOpen = true;
                if (GameHelper.ControllingPlayer.HasValue)
                    Guide.BeginShowStorageDeviceSelector(GameHelper.ControllingPlayer.Value, DeviceChosen, null);
                else
                    Guide.BeginShowStorageDeviceSelector(DeviceChosen, null);
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// A cancelled selector keeps the previous device and raises nothing.
        /// </summary>
        void DeviceChosen(IAsyncResult result)
        {
            StorageDevice device = Guide.EndShowStorageDeviceSelector(result);
            selectorOpen = false;
            if (device == null)
                return;

            Device = device;
            if (DeviceSelected != null)
                DeviceSelected(this, EventArgs.Empty);
        }
    }
}
