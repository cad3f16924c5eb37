using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
namespace GameStateManagement
{
    public static class PlayerIndexExtensions
    {
        /// <summary>
        /// Purchase is allowed only for a profile signed in on this controller whose privileges
        /// permit buying content.
        /// </summary>
        public static bool CanBuyGame(this PlayerIndex player)
        {
            SignedInGamer playerWrapper = Gamer.SignedInGamers[player];
            if (playerWrapper == null)
            {
                // nobody is signed in to this controller, so we'll just return false 
                // it doesn't seem right, but the game guidelines require unlocking to be
                // tied to a specific user
                return false;
            }

            // see whether the currently signed in player is allowed to purchase
            return playerWrapper.Privileges.AllowPurchaseContent;
        }
    }
}
