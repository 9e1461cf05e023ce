/*
 * Turns a network exception into a message box: the exception is logged and mapped to one resource
 * string, which becomes the box's text.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using LGSE.Screens;
using System.Diagnostics;


namespace myChristmas.Screens
{
    class NetworkErrorScreen : MessageBoxScreen
    {
        /// <summary>
        /// A static method computes the text because it must exist before the base constructor
        /// runs.
        /// </summary>
        public NetworkErrorScreen(Exception exception)
            : base(GetErrorMessage(exception), false)
        {
        }

        /// <summary>
        /// Checks run in order and the first match returns. A privilege failure reports trial mode
        /// when the game is in trial. A join failure maps SessionFull, SessionNotFound and
        /// SessionNotJoinable to their texts, and any other join error falls through to the later
        /// checks. Anything unmatched gets the unknown-error text.
        /// </summary>
        static string GetErrorMessage(Exception exception)
        {
            Trace.WriteLine("Network operation threw " + exception);

            if (exception is GamerPrivilegeException)
            {
                if (Guide.IsTrialMode)
                {
                    return Resources.ErrorTrialMode;
                }
                else
                {
                    return Resources.ErrorGamerPrivilege;
                }
            }

            NetworkSessionJoinException joinException = exception as NetworkSessionJoinException;

            if (joinException != null)
            {
                switch (joinException.JoinError)
                {
                    case NetworkSessionJoinError.SessionFull:
                        return Resources.ErrorSessionFull;

                    case NetworkSessionJoinError.SessionNotFound:
                        return Resources.ErrorSessionNotFound;

                    case NetworkSessionJoinError.SessionNotJoinable:
                        return Resources.ErrorSessionNotJoinable;
                }
            }

            if (exception is NetworkNotAvailableException)
            {
                return Resources.ErrorNetworkNotAvailable;
            }

            if (exception is NetworkException)
            {
                return Resources.ErrorNetwork;
            }

            return Resources.ErrorUnknown;
        }
    }
}
