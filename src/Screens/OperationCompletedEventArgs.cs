using System;

namespace myChristmas.Screens
{
    /// <summary>
    /// Event data for a finished network operation.
    /// </summary>
    public class OperationCompletedEventArgs : EventArgs
    {
        public OperationCompletedEventArgs(IAsyncResult asyncResult)
        {
            AsyncResult = asyncResult;
        }

        /// <summary>
        /// Hand this to the matching End call (NetworkSession.EndCreate, EndFind, EndJoin...).
        /// </summary>
        public IAsyncResult AsyncResult { get; private set; }
    }
}
