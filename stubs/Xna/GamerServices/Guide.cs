// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.GamerServices): the Guide, whose boxes stay open until pad One answers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        Warning = 2,
        Alert
    }

    public class GuideAlreadyVisibleException : Exception
    {
        public GuideAlreadyVisibleException() : base("The Guide is already visible.") { }
    }

    public static class Guide
    {
        class Box
        {
            public string Title, Text;
            public string[] Buttons;
            public int Focus;
            public Action<int?> Closed;
        }

        static Box box;

        /// <summary>
        /// The default is true, so the game starts in trial mode, whereas XNA defaults this to
        /// false.
        /// </summary>
        public static bool SimulateTrialMode { get; set; } = true;
        public static bool IsTrialMode { get { return SimulateTrialMode; } }
        public static bool IsVisible { get { return box != null; } }
        public static bool IsScreenSaverEnabled { get; set; } = true;

        internal static void Show(string title, string text, string[] buttons, int focus, Action<int?> closed)
        {
            if (box != null)
            {
                throw new GuideAlreadyVisibleException();
            }
            box = new Box { Title = title, Text = text, Buttons = buttons, Focus = focus, Closed = closed };
        }

        internal static string Describe()
        {
            Box b = box;
            if (b == null)
            {
                return null;
            }
            return b.Title + ": " + b.Text + "\n  " +
                string.Join("  ", b.Buttons.Select((s, i) => i == b.Focus ? "[" + s + "]" : s)) + "   (D-pad moves, A picks, B cancels)";
        }

        internal static void Press(Buttons button)
        {
            Box b = box;
            if (b == null)
            {
                return;
            }
            if (button == Buttons.DPadUp || button == Buttons.DPadLeft)
            {
                b.Focus = Math.Max(0, b.Focus - 1);
            }
            else if (button == Buttons.DPadDown || button == Buttons.DPadRight)
            {
                b.Focus = Math.Min(b.Buttons.Length - 1, b.Focus + 1);
            }
            else if (button == Buttons.A || button == Buttons.B)
            {
                box = null;
                if (b.Closed != null)
                {
                    b.Closed(button == Buttons.A ? b.Focus : (int?)null);
                }
            }
        }

        /// <summary>
        /// The icon is ignored and any number of buttons is accepted, whereas XNA allows only one
        /// to three.
        /// </summary>
        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons, int focusButton,
            MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            AsyncOperation operation = new AsyncOperation(callback, state);
            Show(title, text, buttons.ToArray(), focusButton, choice => operation.Complete(choice, null));
            return operation;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return (int?)((AsyncOperation)result).End();
        }

        /// <summary>
        /// paneCount is not checked (XNA accepts only 1, 2 or 4), and no profile can be signed in
        /// through this box.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            Show("Sign In", paneCount + " pane(s)" + (onlineOnly ? ", Xbox LIVE profiles only" : "") + ". Signed in: " +
                string.Join(", ", Gamer.SignedInGamers.Select(g => g.Gamertag)), new[] { "Done" }, 0, null);
        }

        /// <summary>
        /// Choosing Send delivers nothing.
        /// </summary>
        public static void ShowComposeMessage(PlayerIndex player, string text, IEnumerable<Gamer> recipients)
        {
            string to = recipients == null ? "" : string.Join(", ", recipients.Select(g => g.Gamertag));
            Show("Compose Message", "To: " + (to.Length == 0 ? "(choose friends)" : to) + " - " + text, new[] { "Send", "Cancel" }, 0, null);
        }

        public static void ShowGameInvite(PlayerIndex player, IEnumerable<Gamer> recipients)
        {
            if (NetworkMachine.Current != null)
            {
                NetworkSession.Invite();
                return;
            }
            Show("Invite to Game", "Invite friends to join your game session", new[] { "Send", "Cancel" }, 0, null);
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Show("Marketplace", "Unlock the full version of this game. No purchase can be made on this machine.", new[] { "Back" }, 0, null);
        }

        /// <summary>
        /// The operation completes before returning, with a new device and no selector shown, so
        /// the callback runs on the calling thread inside this call.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            return AsyncOperation.Run(callback, state, () => new StorageDevice());
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return BeginShowStorageDeviceSelector(callback, state);
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return (StorageDevice)((AsyncOperation)result).End();
        }
    }

    internal sealed class AsyncOperation : IAsyncResult
    {
        readonly AsyncCallback callback;
        ManualResetEvent handle;
        object result;
        Exception error;

        public AsyncOperation(AsyncCallback callback, object state)
        {
            this.callback = callback;
            AsyncState = state;
        }

        public object AsyncState { get; private set; }
        public bool IsCompleted { get; private set; }
        public bool CompletedSynchronously { get; private set; }

        public WaitHandle AsyncWaitHandle
        {
            get { lock (this) { return handle ?? (handle = new ManualResetEvent(IsCompleted)); } }
        }

        public static AsyncOperation Run(AsyncCallback callback, object state, Func<object> work)
        {
            AsyncOperation operation = new AsyncOperation(callback, state) { CompletedSynchronously = true };
            object value = null;
            Exception failure = null;
            try
            {
                value = work();
            }
            catch (Exception e)
            {
                failure = e;
            }
            operation.Complete(value, failure);
            return operation;
        }

        public void Complete(object value, Exception failure)
        {
            result = value;
            error = failure;
            lock (this)
            {
                IsCompleted = true;
                if (handle != null)
                {
                    handle.Set();
                }
            }
            if (callback != null)
            {
                callback(this);
            }
        }

        public object End()
        {
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
            return result;
        }
    }
}
