using System;
using Microsoft.Xna.Framework;

namespace LGSE
{
    /// <summary>
    /// Event arguments that tell which player raised a menu or message box event.
    /// </summary>
    public class PlayerIndexEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments for the given player.
        /// </summary>
        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            PlayerIndex = playerIndex;
        }

        /// <summary>
        /// The player who raised the event.
        /// </summary>
        public PlayerIndex PlayerIndex { get; private set; }
    }
}
