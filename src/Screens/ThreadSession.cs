using System;
using Microsoft.Xna.Framework;

namespace myChristmas.Screens
{
    /// <summary>
    /// A pending network operation that LIVE polls each frame.
    /// </summary>
    class ThreadSession
    {
        readonly IAsyncResult asyncResult;
        bool raised;

        public ThreadSession(IAsyncResult asyncResult)
        {
            this.asyncResult = asyncResult;
        }

        public event EventHandler<OperationCompletedEventArgs> OperationCompleted;

        /// <summary>
        /// True once OperationCompleted has been raised.
        /// </summary>
        public bool Raised { get { return raised; } }

        /// <summary>
        /// Raises OperationCompleted once, on the game thread, from the first call after the
        /// operation has completed.
        /// </summary>
        public void Update(Game game)
        {
            if (raised || !asyncResult.IsCompleted)
                return;

            raised = true;
            if (OperationCompleted != null)
                OperationCompleted(this, new OperationCompletedEventArgs(asyncResult));
        }
    }
}
