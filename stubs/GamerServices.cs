// Stand-in for XNA's GamerServices (Xbox LIVE sign-in, the marketplace and the storage device
// selector), which MonoGame does not have and which is not rebuilt here. The local user is the
// only gamer, the game is never bought (trial mode stays on), and the storage selector always
// picks the local disk, completing on a later frame through GamerServicesComponent as XNA did.
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        static SelectorResult selector;

        /// <summary>True while the storage selector is open.</summary>
        public static bool IsVisible { get { return selector != null; } }

        /// <summary>The marketplace stand-in never sells the game; only a test may set this.</summary>
        public static bool IsTrialMode { get; internal set; } = true;

        /// <summary>Signs the local user in on the first controller.</summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            Gamer.SignedInGamers.gamers[PlayerIndex.One] = new SignedInGamer(Environment.UserName);
        }

        /// <summary>No purchase can be made: the game stays in trial mode.</summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("Marketplace stand-in: no purchase for " + player);
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            if (selector != null)
                throw new InvalidOperationException("The guide is already visible.");
            selector = new SelectorResult { AsyncState = state, callback = callback };
            return selector;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return new StorageDevice();
        }

        /// <summary>Completes an open storage selector; called once a frame by GamerServicesComponent.</summary>
        internal static void Update()
        {
            SelectorResult done = selector;
            if (done == null)
                return;
            selector = null;
            done.IsCompleted = true;
            if (done.callback != null)
                done.callback(done);
        }

        class SelectorResult : IAsyncResult
        {
            public AsyncCallback callback;
            public object AsyncState { get; set; }
            public bool IsCompleted { get; set; }
            public bool CompletedSynchronously { get { return false; } }
            public WaitHandle AsyncWaitHandle { get { return null; } }
        }
    }

    public class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
        public string Gamertag { get; internal set; }
    }

    public class SignedInGamer : Gamer
    {
        internal SignedInGamer(string gamertag)
        {
            Gamertag = gamertag;
        }

        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get { return true; } }
    }

    public class SignedInGamerCollection
    {
        internal readonly Dictionary<PlayerIndex, SignedInGamer> gamers = new Dictionary<PlayerIndex, SignedInGamer>();

        /// <summary>The gamer signed in on that controller, or null.</summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                SignedInGamer gamer;
                gamers.TryGetValue(index, out gamer);
                return gamer;
            }
        }
    }

    /// <summary>Runs the guide's pending work once a frame, as XNA required games to register.</summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }

        public override void Update(GameTime gameTime)
        {
            Guide.Update();
            base.Update(gameTime);
        }
    }
}
