using Microsoft.Xna.Framework.GamerServices;

namespace GameStateManagement
{
    /// <summary>
    /// Shown instead of the exit confirmation in trial mode: A opens the marketplace for a player
    /// allowed to buy, B leaves the game.
    /// </summary>
    class BuyNowScreen : TipScreen
    {
        public BuyNowScreen()
            : base("Unlock every level with the full game!\nA button = buy\nB button = exit", false)
        {
            Accepted += BuyNowScreenAccepted;
            Cancelled += BuyNowScreenCancelled;
        }

        void BuyNowScreenAccepted(object sender, PlayerIndexEventArgs e)
        {
            if (e.PlayerIndex.CanBuyGame())
                Guide.ShowMarketplace(e.PlayerIndex);
        }

        void BuyNowScreenCancelled(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.Game.Exit();
        }
    }
}
