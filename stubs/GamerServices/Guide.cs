// Stand-in for the XNA 3.1 Guide (system UI): every call opens it and it closes on the next game-thread tick,
// completing its callback there (Game.Tick calls Pump). Trial mode answers SimulateTrialMode (default true:
// the billing stand-in answers "unpaid", and the marketplace never changes that). Leaves out any real UI:
// the message box just closes (no EndShowMessageBox: nothing reads the button), the storage selector picks the
// one device (only the overload with a PlayerIndex), sign-in changes nobody.
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>Icon of a Guide message box.</summary>
    public enum MessageBoxIcon
    {
        None,
        Error,
        Warning,
        Alert
    }

    /// <summary>Corner where Guide notifications show.</summary>
    public enum NotificationPosition
    {
        TopLeft,
        TopCenter,
        TopRight,
        CenterLeft,
        Center,
        CenterRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }

    /// <summary>System UI stand-in; see the file header.</summary>
    public static class Guide
    {
        private static readonly object sync = new object();
        private static GuideResult current;
        private static bool wasSignedIn;

        static Guide()
        {
            SimulateTrialMode = true;
        }

        /// <summary>Answer of IsTrialMode (default true; only a test's own call may change it).</summary>
        public static bool SimulateTrialMode { get; set; }

        public static bool IsTrialMode { get { return SimulateTrialMode; } }

        public static bool IsVisible { get { return current != null; } }

        public static NotificationPosition NotificationPosition { get; set; }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            Open(null, null, null);
        }

        /// <summary>Opens the marketplace; nothing is bought, so the game stays in trial mode.</summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            Open(null, null, null);
        }

        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons,
            int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            return Open(callback, state, null);
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return Open(callback, state, new StorageDevice());
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return (StorageDevice)((GuideResult)result).Result;
        }

        private static GuideResult Open(AsyncCallback callback, object state, object answer)
        {
            lock (sync)
            {
                if (current != null)
                {
                    throw new InvalidOperationException("The Guide is already visible.");
                }
                current = new GuideResult(callback, state, answer);
                return current;
            }
        }

        /// <summary>
        /// Called by Game.Tick before each Update: closes what was opened on an earlier tick and runs its callback.
        /// A profile signs out through the Guide, so the Guide shows for the tick in which pad One's sign-out is seen.
        /// </summary>
        internal static void Pump()
        {
            GuideResult done;
            bool signedIn = Gamer.SignedInGamers[PlayerIndex.One] != null;
            lock (sync)
            {
                done = current;
                current = wasSignedIn && !signedIn ? new GuideResult(null, null, null) : null;
                wasSignedIn = signedIn;
            }
            if (done != null)
            {
                done.IsCompleted = true;
                if (done.Callback != null)
                {
                    done.Callback(done);
                }
            }
        }

        private sealed class GuideResult : IAsyncResult
        {
            public readonly AsyncCallback Callback;
            public readonly object Result;

            public GuideResult(AsyncCallback callback, object state, object result)
            {
                Callback = callback;
                AsyncState = state;
                Result = result;
            }

            public object AsyncState { get; private set; }

            public bool IsCompleted { get; set; }

            public bool CompletedSynchronously { get { return false; } }

            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(IsCompleted); } }
        }
    }
}
