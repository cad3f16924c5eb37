/*
 * Event arguments that carry one PlayerIndex, set once by the constructor and exposed through a
 * getter-only property, so handlers cannot change it.
 */
namespace GameStateManagement
{
    using System;
    using Microsoft.Xna.Framework;

    public class PlayerIndexEventArgs : EventArgs
    {
        private PlayerIndex playerIndex;

        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }
    }
}
