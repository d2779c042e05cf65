using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace LGSE.Helpers
{
    /// <summary>
    /// Carries the storage device that was disconnected.
    /// </summary>
    public class StorageDeviceEventArgs : EventArgs
    {
        /// <summary>
        /// The device that was lost.
        /// </summary>
        public StorageDevice Device { get; private set; }

        public StorageDeviceEventArgs(StorageDevice device)
        {
            Device = device;
        }
    }

    /// <summary>
    /// Asks a player to choose a storage device through the Guide and watches the chosen device.
    /// Both events are raised on the game thread.
    /// </summary>
    public class StorageDeviceManager : GameComponent
    {
        bool isPromptPending;

        /// <summary>
        /// Raised when the player has chosen a device; Device holds it.
        /// </summary>
        public event EventHandler DeviceSelected;

        /// <summary>
        /// Raised when the chosen device is removed; Device is null from then on.
        /// </summary>
        public event EventHandler<StorageDeviceEventArgs> DeviceDisconnected;

        /// <summary>
        /// The pad whose player is asked for the device.
        /// </summary>
        public PlayerIndex Player { get; set; }

        /// <summary>
        /// The chosen device, or null before a choice and after a disconnection.
        /// </summary>
        public StorageDevice Device { get; private set; }

        public StorageDeviceManager(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Shows the Guide's device selector for Player. While the Guide is already open the
        /// prompt waits for a later Update.
        /// </summary>
        public void PromptForDevice()
        {
            isPromptPending = true;
            TryPrompt();
        }

        public override void Update(GameTime gameTime)
        {
            if (isPromptPending)
            {
                TryPrompt();
            }
            if (Device != null && !Device.IsConnected)
            {
                StorageDevice lost = Device;
                Device = null;
                if (DeviceDisconnected != null)
                {
                    DeviceDisconnected(this, new StorageDeviceEventArgs(lost));
                }
            }
            base.Update(gameTime);
        }

        void TryPrompt()
        {
            if (!Guide.IsVisible)
            {
                isPromptPending = false;
                Guide.BeginShowStorageDeviceSelector(Player, DeviceChosen, null);
            }
        }

        /// <summary>
        /// Completes the selector. A cancelled selector leaves Device as it was and raises nothing.
        /// </summary>
        void DeviceChosen(IAsyncResult result)
        {
            StorageDevice device = Guide.EndShowStorageDeviceSelector(result);
            if (device != null)
            {
                Device = device;
                if (DeviceSelected != null)
                {
                    DeviceSelected(this, EventArgs.Empty);
                }
            }
        }
    }
}
