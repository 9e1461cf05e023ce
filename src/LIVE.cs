/*
 * Wraps an XNA network session: it creates, finds, joins and leaves sessions, exchanges a small
 * per-gamer packet, and tracks which gamer is the house. Each Begin call is wrapped in a
 * ThreadSession and kept in the threads list. Update polls that list every frame and runs the
 * matching completion handler, which may queue the next step, as when a find with no results leads
 * to a create. Update also sends each local gamer's state, reads incoming packets and lets the
 * host publish in session property 0 whether a house is present. The networkSession field is the
 * shared state: completion handlers set it, and KillSession disposes and clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using myChristmas.Screens;
using LGSE;
using LGSE.Screens;
using LGSE.ScreenManager;
using LGSE.Helpers;
using System.Diagnostics;

namespace myChristmas
{
    public class LIVE
    {
        /// <summary>
        /// Caps passed to BeginCreate for the whole session and to ChooseGamers for profiles on
        /// this console.
        /// </summary>
        const int maxGamers = 6;
        const int maxLocalGamers = 4;        

        /// <summary>
        /// Null whenever no session exists, and Update skips all session work while it is null.
        /// </summary>
        NetworkSession networkSession;

        /// <summary>
        /// Pending async operations. Update polls each one every frame, and its completion handler
        /// runs from that poll on the game thread; a completed one is then dropped.
        /// </summary>
        List<ThreadSession> threads;

        public NetworkSession NetworkSession
        {
            get { return networkSession; }
            set { networkSession = value; }
        }

        /// <summary>
        /// Overwritten by ReadIncomingPackets with the state of each remote packet it reads.
        /// </summary>
        public networkState NetworkState { get; set; }        
        /// <summary>
        /// One writer and one reader are reused for every send and receive.
        /// </summary>
        public PacketWriter PacketWriter { get; set; }
        public PacketReader PacketReader { get; set; }
        public NetworkSessionType NetworkSessionType { get; set; }

        /// <summary>
        /// Result of the last find; FindSessionOperationCompleted disposes the previous collection
        /// before replacing it.
        /// </summary>
        public AvailableNetworkSessionCollection AvailableSessions { get; set; }
        public int MaxGamers
        {
            get { return maxGamers; }
        }
        public string DebugNetworkMessage { get; set; }

        /// <summary>
        /// Constructor.
        /// Creates the network component.
        /// </summary>
        public LIVE(Game game, NetworkSessionType networkSessionType)
        {
            NetworkSessionType = networkSessionType;
            threads = new List<ThreadSession>();
            DebugNetworkMessage = "Initialized";
            PacketWriter = new PacketWriter();
            PacketReader = new PacketReader();  
            NetworkState = networkState.None;
        }

        /// <summary>
        /// Local and SystemLink count as offline, PlayerMatch and Ranked as online, and any other
        /// session type throws NotSupportedException.
        /// </summary>
        public bool IsOnlineSessionType(NetworkSessionType sessionType)
        {
            switch (sessionType)
            {
                case NetworkSessionType.Local:
                case NetworkSessionType.SystemLink:
                    return false;

                case NetworkSessionType.PlayerMatch:
                case NetworkSessionType.Ranked:
                    return true;

                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Update the network session.
        /// </summary>
        public void Update(Game game, GameTime gameTime)
        {
            // The outer catch logs whatever the inner one does not handle, so a network failure
            // never leaves Update and the queued operations below are still polled.
            try
            {
                if (Gamer.SignedInGamers.Count > 0 && networkSession != null)
                {
                    try
                    {
                        UpdateLocalGamer();
                        networkSession.Update();
                        // A session whose state reads Ended is disposed here; the SessionEnded
                        // handler only records the message that LeaveSession shows.
                        if (networkSession.SessionState == NetworkSessionState.Ended)
                        {
                            KillSession();
                        }
                    }
                    catch
                    {                        
                        // Any failure while sending or updating is recorded as a generic network
                        // error for LeaveSession to show.
                        sessionEndMessage = Resources.ErrorNetwork;
                        KillSession();
                    }

                    foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                    {
                        ReadIncomingPackets(gamer);
                    }
                }
            }
            catch(Exception e)
            {
                Trace.WriteLine("LIVE Update Error: "+ e);
            }
            
            if (threads.Count > 0)
            {
                // Count is read again on each pass, so an operation that a completion handler
                // queues during this loop is also polled in the same frame.
                for (int i = 0; i < threads.Count; i++)
                {
                    threads[i].Update(game);
                }
                // Only operations whose handler has run are dropped; pending ones stay for the
                // next frame.
                threads.RemoveAll(thread => thread.Raised);
            }
        }

        /// <summary>
        /// Each frame, every local gamer tagged as a LivePlayer broadcasts a packet holding state
        /// None and then its isHouse flag, the layout ReadIncomingPackets expects for that state.
        /// Then the host sets session property 0 to 1 while any gamer in the session is tagged as
        /// house, and to 0 otherwise. House searches require property 0 to be 0, so a session that
        /// already has a house does not match them.
        /// </summary>
        void UpdateLocalGamer()
        {
            foreach (LocalNetworkGamer localGamer in networkSession.LocalGamers)
            {
                if (localGamer.Tag is LivePlayer)
                {
                    PacketWriter.Write((int)networkState.None);
                    PacketWriter.Write((localGamer.Tag as LivePlayer).isHouse);
                    localGamer.SendData(PacketWriter, SendDataOptions.InOrder);
                }
            }


            bool houseExists = false;
            foreach (NetworkGamer gamer in networkSession.AllGamers)
            {
                // A gamer whose Tag is not yet a LivePlayer (GamerJoined has not run for it, as
                // before the session's first Update) is not a house.
                if (gamer.Tag is LivePlayer && (gamer.Tag as LivePlayer).isHouse)
                {
                    houseExists = true;
                    break;
                }                
            }

            // Only the host writes the session property; on other consoles both branches change
            // nothing.
            if (houseExists)
            {
                if (Main.Live.NetworkSession.IsHost)
                {
                    networkSession.SessionProperties[0] = 1;
                }
            }
            else
            {
                if (Main.Live.NetworkSession.IsHost)
                {
                    networkSession.SessionProperties[0] = 0;
                }
            }
        }

        /// <summary>
        /// Drains every packet queued for this local gamer. Each packet starts with an int32
        /// networkState, and what follows depends on it: a bool isHouse for None, 1021 bytes of
        /// avatar description for AvatarDescription, and nothing for DoorOpen. Packets from local
        /// gamers are received but not read.
        /// </summary>
        void ReadIncomingPackets(LocalNetworkGamer gamer)
        {            
            while (gamer.IsDataAvailable)
            {
                NetworkGamer remoteGamer;
                gamer.ReceiveData(PacketReader, out remoteGamer);                
                if (!remoteGamer.IsLocal)
                {
                    NetworkState = (networkState)PacketReader.ReadInt32();
                    
                    LivePlayer remotePlayer = remoteGamer.Tag as LivePlayer;

                    switch (NetworkState)
                    {
                        case networkState.None:
                            remotePlayer.isHouse = PacketReader.ReadBoolean();
                            // While the session is still in the lobby, this local gamer stops
                            // sending voice to a remote gamer that reports itself as house.
                            if (networkSession.SessionState == NetworkSessionState.Lobby && remotePlayer.isHouse)
                            {
                                gamer.EnableSendVoice(remoteGamer, false);
                            }
                            break;
                        case networkState.AvatarDescription:
                            remotePlayer.AvatarDescription = PacketReader.ReadBytes(1021);
                            break;
                        // DoorOpen carries no payload; it only sets the shared flag.
                        case networkState.DoorOpen:
                            Main.isDoorOpen = true;
                            break;
                    }

                }
            }
        }

        /// <summary>
        /// Safe to call repeatedly. It does nothing once the session is gone, and it leaves
        /// sessionEndMessage in place for LeaveSession, which shows it once.
        /// </summary>
        public void KillSession()
        {
            if (networkSession != null)
            {
                networkSession.Dispose();
                networkSession = null;
                DebugNetworkMessage = "Session Killed";
                System.Diagnostics.Trace.WriteLine("Session Killed");
            }
        }

        string sessionEndMessage;
        

        /// <summary>
        /// Ends the session, exits every screen above the first DoorScreen on the stack, and then
        /// shows any pending end message on top. The message is cleared as soon as it is taken, so
        /// it is shown at most once. If no DoorScreen is on the stack, no screen is exited and the
        /// taken message is not shown.
        /// </summary>
        public void LeaveSession()
        {
            KillSession();

            MessageBoxScreen messageBox = null;

            if (!string.IsNullOrEmpty(sessionEndMessage))
            {
                messageBox = new MessageBoxScreen(sessionEndMessage, false);
                sessionEndMessage = null;
            }

            GameScreen[] screens =  Main.ScreenManager.GetScreens();
            for (int i=0;i<screens.Length;i++)
            {
                if (screens[i] is DoorScreen)
                {
                    for (int x = i + 1; x < screens.Length; x++)
                    {
                        screens[x].ExitScreen();
                    }
                    if (messageBox != null)
                    {
                        Main.ScreenManager.AddScreen(messageBox, GameHelper.ControllingPlayer);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// The host sees the end-session text and other gamers the leave text. Accepting kills the
        /// session and pushes a new DoorScreen, while declining changes nothing.
        /// </summary>
        public void ConfirmLeaveSession()
        {
            if (networkSession == null) { return; }

            string message;

            if (networkSession.IsHost) { message = Resources.ConfirmEndSession; }
            else { message = Resources.ConfirmLeaveSession; }

         
            MessageBoxScreen confirmMessageBox = new MessageBoxScreen(message);
            confirmMessageBox.Accepted += (s, e) =>
            {
                KillSession();
                Main.ScreenManager.AddScreen(new DoorScreen(), GameHelper.ControllingPlayer);
            };

            Main.ScreenManager.AddScreen(confirmMessageBox, GameHelper.ControllingPlayer);
        }

        /// <summary>
        /// Starts hosting and returns the pending result without queuing it; the caller must wrap
        /// it in a ThreadSession with CreateSessionComplete, as FindSessionOperationCompleted does.
        /// Property 0 starts at 0, meaning no house yet, and property 1 holds the private flag. A
        /// private session also reserves 4 of the 6 slots as private. Any failure, such as
        /// ChooseGamers throwing, is logged and returns null.
        /// </summary>
        public IAsyncResult CreateSession(PlayerIndex playerIndex, bool isPrivate)
        {
            try
            {
                IEnumerable<SignedInGamer> gamers = ChooseGamers(NetworkSessionType, playerIndex, maxLocalGamers);


                NetworkSessionProperties props = new NetworkSessionProperties();
                props[0] = 0;

                if (isPrivate) { props[1] = 1; }
                else { props[1] = 0; }

                DebugNetworkMessage = "Setting up LIVE session...";

                int privateSlots = 0;
                if (isPrivate) { privateSlots = 4; }

                IAsyncResult res;

                res = NetworkSession.BeginCreate(NetworkSessionType, gamers, maxGamers, privateSlots, props, null, null);


                Trace.WriteLine("Initializing to HOST a session");
                Main.House = false;
                return res;
            }
            catch (Exception e)
            {
                Console.WriteLine("CreateSessionMenuEntrySelected: "+e);
                return null;
            }
        }

        /// <summary>
        /// Finishes a create that CreateSession started. On success the session refuses joins once
        /// play has begun, lets another gamer take over as host, and gets the same four handlers
        /// the join paths attach. On failure the partial session is disposed, Main.House becomes
        /// true, and every screen above the first DoorScreen is exited. Main.isMenuActive is
        /// cleared only when no DoorScreen is found.
        /// </summary>
        public void CreateSessionComplete(object sender, OperationCompletedEventArgs e)
        {
            try
            {   
                networkSession = NetworkSession.EndCreate(e.AsyncResult);
                networkSession.AllowJoinInProgress = false;
                networkSession.AllowHostMigration = true;

                networkSession.GamerJoined += NetworkSession_GamerJoined;
                networkSession.GamerLeft += NetworkSession_GamerLeft;
                networkSession.SessionEnded += NetworkSession_SessionEnded;
                networkSession.HostChanged += NetworkSession_HostChanged;

                DebugNetworkMessage = "HOSTING - Ready";
                Trace.WriteLine("Hosting a Session");
                Main.House = false;
            }
            catch (Exception ex)
            {
                if (networkSession != null)
                {
                    networkSession.Dispose();
                    networkSession = null;
                }
                Main.House = true;
                Trace.WriteLine("CreateSessionOperationCompleted: "+ex);
                
                
                GameScreen[] screens = Main.ScreenManager.GetScreens();
                for (int i = 0; i < screens.Length; i++)
                {
                    if (screens[i] is DoorScreen)
                    {
                        for (int x = i + 1; x < screens.Length; x++)
                        {
                            screens[x].ExitScreen();
                        }                        
                        return;
                    }
                }

                Main.isMenuActive = false;
            }
        }
        

        /// <summary>
        /// Only records why the session ended. A sign-out leaves no message, so LeaveSession then
        /// shows nothing.
        /// </summary>
        void NetworkSession_SessionEnded(object sender, NetworkSessionEndedEventArgs e)
        {
            switch (e.EndReason)
            {
                case NetworkSessionEndReason.ClientSignedOut:
                    sessionEndMessage = null;
                    break;

                case NetworkSessionEndReason.HostEndedSession:
                    sessionEndMessage = Resources.ErrorHostEndedSession;
                    break;

                case NetworkSessionEndReason.RemovedByHost:
                    sessionEndMessage = Resources.ErrorRemovedByHost;
                    break;

                default:
                    sessionEndMessage = Resources.ErrorDisconnected;
                    break;
            }

            DebugNetworkMessage = "Network Session Ended " + e.EndReason;
        }

        void NetworkSession_GamerLeft(object sender, GamerLeftEventArgs e)
        {
            DebugNetworkMessage = "Gamer Left "+e.Gamer.Gamertag;
        }

        /// <summary>
        /// Every joining gamer gets a non-house LivePlayer tag. The tag becomes a house tag only
        /// when Main.House is true and the gamertag matches the controlling player's signed-in
        /// profile. The isHouse flags of remote gamers are later updated from their None packets.
        /// </summary>
        void NetworkSession_GamerJoined(object sender, GamerJoinedEventArgs e)
        {
            DebugNetworkMessage = "Gamer Joined "+e.Gamer.Gamertag;
            e.Gamer.Tag = new LivePlayer(false);            
            if(e.Gamer.Gamertag == Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag && Main.House == true) { 
                e.Gamer.Tag = new LivePlayer(true); }            
        }        
        
        /// <summary>
        /// Kills any current session and starts a find, returning the pending result unqueued, or
        /// null after logging a failure. A house searches with only its primary profile and
        /// requires property 0 to be 0. Property 1 ends up as the privateFind flag, so only
        /// sessions created with the same privacy match.
        /// </summary>
        public IAsyncResult FindSessionOrCreate(PlayerIndex playerIndex, bool isHouse, bool privateFind)
        {            
            try
            {
                DebugNetworkMessage = "Finding session";
                if (networkSession != null) { KillSession(); }

                IEnumerable<SignedInGamer> joiningGamers;

                if (isHouse) { joiningGamers = ChooseGamers(NetworkSessionType, playerIndex, 1); }
                else { joiningGamers = ChooseGamers(NetworkSessionType, playerIndex, maxLocalGamers); }

                NetworkSessionProperties searchProperties = new NetworkSessionProperties();

                if (isHouse)
                {
                    searchProperties[0] = 0;
                    searchProperties[1] = 1;
                }

                if (privateFind) { searchProperties[1] = 1; }
                else { searchProperties[1] = 0; }

                // Search for sessions.
                return NetworkSession.BeginFind(NetworkSessionType, joiningGamers,
                    searchProperties, null, null);
            }
            catch (Exception e)
            {
                Trace.WriteLine("FindSessionsMenuEntrySelected: " + e);
                return null;
            }
        }

        /// <summary>
        /// Works like FindSessionOrCreate but queues the find itself, with
        /// FindSessionOperationCompleted as its handler. Property 1 is left unset and does not
        /// narrow the search; property 0 is required to be 0 only for a house.
        /// </summary>
        public void FindSessions(PlayerIndex playerIndex, bool isHouse)
        {

            try
            {
                DebugNetworkMessage = "Finding session";
                if (networkSession != null) { KillSession(); }

                IEnumerable<SignedInGamer> joiningGamers;

                if(isHouse) { joiningGamers = ChooseGamers(NetworkSessionType, playerIndex, 1); }
                else { joiningGamers = ChooseGamers(NetworkSessionType, playerIndex, maxLocalGamers); }                
                
                NetworkSessionProperties searchProperties = new NetworkSessionProperties();
                if (isHouse) { searchProperties[0] = 0; }

                // Search for sessions.
                IAsyncResult result = NetworkSession.BeginFind(NetworkSessionType, joiningGamers,
                    searchProperties, null, null);


                ThreadSession thread = new ThreadSession(result);
                thread.OperationCompleted += FindSessionOperationCompleted;
                threads.Add(thread);               
            }
            catch (Exception e)
            {
                Trace.WriteLine("FindSessionsMenuEntrySelected: "+e);
            }
        }

        /// <summary>
        /// Handles a finished find. With no results, a non-house console falls back to hosting a
        /// public session and queues CreateSessionComplete, while a house only updates the debug
        /// message and queues nothing. With results, a join is queued for the first session whose
        /// BeginJoin does not throw; a session that throws is logged and the next one is tried.
        /// </summary>
        public void FindSessionOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            try
            {
                if (AvailableSessions != null) { AvailableSessions.Dispose(); }
                AvailableSessions = NetworkSession.EndFind(e.AsyncResult);

                if (AvailableSessions.Count == 0)
                {
                    if (Main.House == false)
                    {
                        DebugNetworkMessage = "No session found, attempting to create a session";
                        AvailableSessions.Dispose();
                        // The create is queued like the other operations, and CreateSessionComplete
                        // finishes it.
                        IAsyncResult result = CreateSession(GameHelper.ControllingPlayer.Value, false);
                        if (result != null)
                        {
                            ThreadSession thread = new ThreadSession(result);
                            thread.OperationCompleted += CreateSessionComplete;
                            threads.Add(thread);
                        }
                    }
                    else
                    {
                        DebugNetworkMessage = "No session found... will try again later";
                    }
                }

                else
                {
                    DebugNetworkMessage = "Joining session";
                    foreach (AvailableNetworkSession session in AvailableSessions)
                    {
                        try
                        {
                            DebugNetworkMessage = "Joining session - " + session.HostGamertag;
                            IAsyncResult result = NetworkSession.BeginJoin(session, null, null);
                            ThreadSession thread = new ThreadSession(result);
                            thread.OperationCompleted += JoinOperationCompleted;
                            threads.Add(thread);                            
                            break; //Well... only try to join in the first available session
                        }
                        catch(Exception exp)
                        {
                            Trace.WriteLine("Error "+exp);
                        }
                    }
                }

            }
            catch (Exception exp)
            {
                Console.WriteLine("Error: " +exp);
            }

        }

        /// <summary>
        /// Stores the joined session and attaches the same handlers as the create path. It then
        /// drains packets already waiting for the local gamers and runs one session update at once
        /// rather than at the next frame. If EndJoin throws, networkSession keeps its earlier
        /// value.
        /// </summary>
        public void JoinOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            try
            {
                networkSession = NetworkSession.EndJoin(e.AsyncResult);
                networkSession.GamerJoined += NetworkSession_GamerJoined;
                networkSession.GamerLeft += NetworkSession_GamerLeft;
                networkSession.SessionEnded += NetworkSession_SessionEnded;
                networkSession.HostChanged += NetworkSession_HostChanged;
                DebugNetworkMessage = "Joined";
                foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                {
                    ReadIncomingPackets(gamer);
                }
                networkSession.Update();
            }
            catch (Exception exception)
            {
                Console.WriteLine("Join Operation Completed Error: "+exception);
            }
        }

        public void InviteAccepted(Game game, InviteAcceptedEventArgs e)
        {
            // Keeps the event arguments in inviteArgs and starts the join at once.
            inviteArgs = e;
            AcceptInvite(game, e);            
        }

        InviteAcceptedEventArgs inviteArgs;
        /// <summary>
        /// Exits any singing screens, clears the menu flags, points the camera at the door, and
        /// then replaces any current session with the invited one. Main.House is reset so the
        /// joining console is not a house. GameHelper.ControllingPlayer changes only after
        /// ChooseGamers succeeds, so if that call throws, the error is logged and the controlling
        /// player stays as it was.
        /// </summary>
        void AcceptInvite(Game game, InviteAcceptedEventArgs e)
        {
            GameScreen[] screens = Main.ScreenManager.GetScreens();
            for (int i = 0; i < screens.Length; i++)
            {
                if (screens[i] is SingingScreen)
                {
                    screens[i].ExitScreen();
                }                
            }

            Main.isShowingStartMenu = false;
            Main.isMenuActive = false;
            Main.isSinging = false;

            Main.mainScene.ResetMenus();
            Main.mainScene.highlightedFeature = Feature.Door;
            Main.mainScene.SetTargetForCameraMovement(Feature.Door);
            Main.mainScene.SetSelectedFeature();

            if (networkSession != null)
            {
                KillSession();
            }

            try
            {
                Main.House = false;
                IEnumerable<SignedInGamer> gamers = ChooseGamers(NetworkSessionType, e.Gamer.PlayerIndex, maxLocalGamers);
                GameHelper.ControllingPlayer = e.Gamer.PlayerIndex;
                IAsyncResult result = NetworkSession.BeginJoinInvited(gamers, null, null);

                ThreadSession thread = new ThreadSession(result);
                thread.OperationCompleted += JoinInviteOperationCompleted;
                threads.Add(thread);
            }
            catch(Exception exception)
            {
                Trace.WriteLine("Error: "+exception);
            }
        }

        /// <summary>
        /// Finishes an invited join the same way JoinOperationCompleted does, then rebuilds the UI.
        /// It exits singing screens, resets the menus and pushes DoorScreen, LiveSelectionScreen
        /// and LobbyScreen in that order, so the lobby ends on top.
        /// </summary>
        void JoinInviteOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            try
            {
                networkSession = NetworkSession.EndJoinInvited(e.AsyncResult);                
                networkSession.GamerJoined += NetworkSession_GamerJoined;
                networkSession.GamerLeft += NetworkSession_GamerLeft;
                networkSession.SessionEnded += NetworkSession_SessionEnded;
                networkSession.HostChanged += NetworkSession_HostChanged;

                foreach(LocalNetworkGamer gamer in networkSession.LocalGamers)
                {
                    ReadIncomingPackets(gamer);                    
                }
                networkSession.Update();
                Trace.WriteLine("Join Invite Completed");

                GameScreen[] screens = Main.ScreenManager.GetScreens();
                for (int i = 0; i < screens.Length; i++)
                {
                    if (screens[i] is SingingScreen)
                    {
                        screens[i].ExitScreen();
                    }
                }

                Main.isShowingStartMenu = false;
                Main.isMenuActive = false;
               
                Main.mainScene.ResetMenus();
                Main.mainScene.highlightedFeature = Feature.None;
                Main.mainScene.SetTargetForCameraMovement(Feature.Door);
                Main.mainScene.SetSelectedFeature();

                Main.ScreenManager.AddScreen(new DoorScreen(), GameHelper.ControllingPlayer);
                Main.ScreenManager.AddScreen(new LiveSelectionScreen(), GameHelper.ControllingPlayer);
                Main.ScreenManager.AddScreen(new Screens.LobbyScreen(), GameHelper.ControllingPlayer);
                
            }
            catch(Exception exception)
            {
                Trace.WriteLine("Error: " + exception);
            }
        }

        void NetworkSession_HostChanged(object sender, HostChangedEventArgs e)
        {
            DebugNetworkMessage = "Host changed from " + e.OldHost +" to " + e.NewHost;
            Trace.WriteLine("Host changed from " + e.OldHost + " to " + e.NewHost);
        }

        /// <summary>
        /// Builds the list of local profiles that enter a session, at most maximumLocalGamers long,
        /// with the others in enumeration order. For PlayerMatch only, profiles not signed in to
        /// LIVE or lacking online privileges are skipped. Example: with a maximum of 1, as a house
        /// passes, the list holds just the primary and the loop stops at its first check.
        /// </summary>
        public IEnumerable<SignedInGamer> ChooseGamers(NetworkSessionType sessionType,
                                               PlayerIndex playerIndex,
                                               int maximumLocalGamers)
        {
            List<SignedInGamer> gamers = new List<SignedInGamer>();
            SignedInGamer primaryGamer = Gamer.SignedInGamers[playerIndex];

            // Make sure we were able to find the requested signed in gamer.
            if (primaryGamer == null)
            {
                // An empty slot at playerIndex is reported as a privilege failure, which
                // NetworkErrorScreen maps to a privilege or trial-mode message.
                throw new GamerPrivilegeException();
            }

            // Put the primary gamer first in the list.
            gamers.Add(primaryGamer);

            // Start filling up any remaining slots with other local gamers.
            foreach (SignedInGamer gamer in SignedInGamer.SignedInGamers)
            {
                // Have we filled up all the available slots?
                if (gamers.Count >= maximumLocalGamers)
                {
                    break;
                }

                // Is this gamer insufficiently privileged?
                if (gamer != primaryGamer)
                {
                    if ((sessionType == NetworkSessionType.PlayerMatch) &&
                        (!gamer.IsSignedInToLive ||
                         !gamer.Privileges.AllowOnlineSessions))
                    {
                        continue;
                    }

                    // Put guests at the end of the list.
                    if (primaryGamer.IsGuest && !gamer.IsGuest && gamers[0] == primaryGamer)
                    {
                        gamers.Insert(0, gamer);
                    }
                    else
                    {
                        gamers.Add(gamer);
                    }
                }
            }

            return gamers;
        }
    }
}
