// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Net): Xbox LIVE sessions held in this process; a NetworkSession is one machine's view.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public static class NetworkMachine
    {
        internal static SignedInGamer Current;

        public static IDisposable Use(string gamertag)
        {
            return new Scope(gamertag);
        }

        sealed class Scope : IDisposable
        {
            readonly SignedInGamer previous = Current;

            public Scope(string gamertag)
            {
                Current = new SignedInGamer(gamertag, PlayerIndex.One);
            }

            public void Dispose()
            {
                Current = previous;
            }
        }
    }

    internal sealed class HostedSession
    {
        public NetworkSessionType Type;
        public int MaxGamers, PrivateGamerSlots;
        public NetworkSessionProperties Properties;
        public NetworkSessionState State;
        public bool AllowJoinInProgress, AllowHostMigration;
        public GamerEntry Host;
        public byte NextId;
        public readonly List<GamerEntry> Gamers = new List<GamerEntry>();
        public readonly List<NetworkSession> Views = new List<NetworkSession>();

        public int OpenPublicGamerSlots
        {
            get { return Math.Max(0, Math.Min(MaxGamers - Gamers.Count, MaxGamers - PrivateGamerSlots - Gamers.Count(g => g.Public))); }
        }
    }

    internal sealed class GamerEntry
    {
        public byte Id;
        public string Machine;
        public bool Public, IsReady;
        public SignedInGamer Profile;
    }

    public sealed class NetworkSession : IDisposable
    {
        static readonly List<HostedSession> sessions = new List<HostedSession>();
        static HostedSession invite;

        readonly HostedSession hosted;
        readonly string machine;
        readonly List<NetworkGamer> all = new List<NetworkGamer>();
        readonly List<NetworkGamer> remote = new List<NetworkGamer>();
        readonly List<LocalNetworkGamer> local = new List<LocalNetworkGamer>();
        readonly List<Action> pending = new List<Action>();

        public static event EventHandler<InviteAcceptedEventArgs> InviteAccepted;
        public event EventHandler<GamerJoinedEventArgs> GamerJoined;
        public event EventHandler<GamerLeftEventArgs> GamerLeft;
        public event EventHandler<HostChangedEventArgs> HostChanged;
        public event EventHandler<NetworkSessionEndedEventArgs> SessionEnded;

        NetworkSession(HostedSession hosted, string machine, IEnumerable<SignedInGamer> gamers, bool isPublic)
        {
            this.hosted = hosted;
            this.machine = machine;
            AllGamers = new GamerCollection<NetworkGamer>(all);
            RemoteGamers = new GamerCollection<NetworkGamer>(remote);
            LocalGamers = new GamerCollection<LocalNetworkGamer>(local);
            hosted.Views.Add(this);
            foreach (GamerEntry entry in hosted.Gamers)
            {
                Joined(entry);
            }
            foreach (SignedInGamer gamer in gamers)
            {
                GamerEntry entry = new GamerEntry { Id = hosted.NextId++, Machine = machine, Public = isPublic, Profile = gamer };
                hosted.Gamers.Add(entry);
                if (hosted.Host == null)
                {
                    hosted.Host = entry;
                }
                foreach (NetworkSession view in hosted.Views)
                {
                    view.Joined(entry);
                }
            }
        }

        public GamerCollection<NetworkGamer> AllGamers { get; private set; }
        public GamerCollection<NetworkGamer> RemoteGamers { get; private set; }
        public GamerCollection<LocalNetworkGamer> LocalGamers { get; private set; }
        internal HostedSession Hosted { get { return hosted; } }
        public NetworkSessionType SessionType { get { return hosted.Type; } }
        public NetworkSessionState SessionState { get { return hosted.State; } }
        public NetworkSessionProperties SessionProperties { get { return hosted.Properties; } }
        public bool IsHost { get { return hosted.Host.Machine == machine; } }
        public bool IsEveryoneReady { get { return hosted.Gamers.All(g => g.IsReady); } }
        public bool AllowJoinInProgress { get { return hosted.AllowJoinInProgress; } set { hosted.AllowJoinInProgress = value; } }
        public bool AllowHostMigration { get { return hosted.AllowHostMigration; } set { hosted.AllowHostMigration = value; } }

        // The machine making the call: null is this Xbox, else the gamertag given to NetworkMachine.Use.
        static string Machine(NetworkSessionType type)
        {
            if (NetworkMachine.Current == null && Guide.IsTrialMode && (type == NetworkSessionType.PlayerMatch || type == NetworkSessionType.Ranked))
            {
                throw new GamerPrivilegeException();
            }
            return NetworkMachine.Current == null ? null : NetworkMachine.Current.Gamertag;
        }

        static IEnumerable<SignedInGamer> Gamers(IEnumerable<SignedInGamer> given, int maxLocalGamers)
        {
            if (NetworkMachine.Current != null)
            {
                return new[] { NetworkMachine.Current };
            }
            return (given ?? Gamer.SignedInGamers).Take(maxLocalGamers).ToList();
        }

        public static NetworkSession Create(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers, int privateGamerSlots,
            NetworkSessionProperties sessionProperties)
        {
            // Any maxLocalGamers is taken as given, with no range check: zero gives a session with
            // no local gamers. XNA accepts only 1 to 4 and throws ArgumentOutOfRangeException for
            // other values.
            return Create(sessionType, Gamers(null, maxLocalGamers), maxGamers, privateGamerSlots, sessionProperties);
        }

        public static NetworkSession Create(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers, int maxGamers,
            int privateGamerSlots, NetworkSessionProperties sessionProperties)
        {
            // Any maxGamers and privateGamerSlots are stored as given, with no range check. XNA
            // limits maxGamers to 2 through 31 and throws ArgumentOutOfRangeException outside that
            // range.
            HostedSession hosted = new HostedSession
            {
                Type = sessionType,
                MaxGamers = maxGamers,
                PrivateGamerSlots = privateGamerSlots,
                Properties = sessionProperties ?? new NetworkSessionProperties()
            };
            string creator = Machine(sessionType);
            sessions.Add(hosted);
            return new NetworkSession(hosted, creator, Gamers(localGamers, 4), false);
        }

        public static IAsyncResult BeginCreate(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers, int maxGamers,
            int privateGamerSlots, NetworkSessionProperties sessionProperties, AsyncCallback callback, object asyncState)
        {
            return AsyncOperation.Run(callback, asyncState, () => Create(sessionType, localGamers, maxGamers, privateGamerSlots, sessionProperties));
        }

        public static NetworkSession EndCreate(IAsyncResult result)
        {
            return (NetworkSession)((AsyncOperation)result).End();
        }

        public static AvailableNetworkSessionCollection Find(NetworkSessionType sessionType, int maxLocalGamers,
            NetworkSessionProperties searchProperties)
        {
            return Find(sessionType, Gamers(null, maxLocalGamers), searchProperties);
        }

        static AvailableNetworkSessionCollection Find(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers,
            NetworkSessionProperties searchProperties)
        {
            string searcher = Machine(sessionType);
            List<SignedInGamer> gamers = Gamers(localGamers, 4).ToList();
            return new AvailableNetworkSessionCollection(sessions
                .Where(s => s.Type == sessionType && !s.Gamers.Any(g => g.Machine == searcher) && JoinError(s, gamers.Count, true) == null &&
                    s.Properties.Matches(searchProperties))
                .Select(s => new AvailableNetworkSession(s, searcher, gamers)).ToList());
        }

        public static IAsyncResult BeginFind(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers,
            NetworkSessionProperties searchProperties, AsyncCallback callback, object asyncState)
        {
            return AsyncOperation.Run(callback, asyncState, () => Find(sessionType, localGamers, searchProperties));
        }

        public static AvailableNetworkSessionCollection EndFind(IAsyncResult result)
        {
            return (AvailableNetworkSessionCollection)((AsyncOperation)result).End();
        }

        static NetworkSessionJoinError? JoinError(HostedSession s, int count, bool isPublic)
        {
            if (!sessions.Contains(s) || s.State == NetworkSessionState.Ended)
            {
                return NetworkSessionJoinError.SessionNotFound;
            }
            if (s.State == NetworkSessionState.Playing && !s.AllowJoinInProgress)
            {
                return NetworkSessionJoinError.SessionNotJoinable;
            }
            if ((isPublic ? s.OpenPublicGamerSlots : s.MaxGamers - s.Gamers.Count) < count)
            {
                return NetworkSessionJoinError.SessionFull;
            }
            return null;
        }

        static NetworkSession Join(HostedSession s, string joiner, IList<SignedInGamer> gamers, bool isPublic)
        {
            NetworkSessionJoinError? error = JoinError(s, gamers.Count, isPublic);
            if (error != null)
            {
                throw new NetworkSessionJoinException(error.Value);
            }
            return new NetworkSession(s, joiner, gamers, isPublic);
        }

        public static NetworkSession Join(AvailableNetworkSession availableSession)
        {
            Machine(availableSession.Session.Type);
            return Join(availableSession.Session, availableSession.Machine, availableSession.Gamers, true);
        }

        public static IAsyncResult BeginJoin(AvailableNetworkSession availableSession, AsyncCallback callback, object asyncState)
        {
            return AsyncOperation.Run(callback, asyncState, () => Join(availableSession));
        }

        public static NetworkSession EndJoin(IAsyncResult result)
        {
            return (NetworkSession)((AsyncOperation)result).End();
        }

        public static IAsyncResult BeginJoinInvited(IEnumerable<SignedInGamer> localGamers, AsyncCallback callback, object asyncState)
        {
            HostedSession s = NetworkMachine.Current == null ? invite : null;
            if (s == null)
            {
                throw new InvalidOperationException("No game invite has been accepted.");
            }
            invite = null;
            return AsyncOperation.Run(callback, asyncState, () => Join(s, Machine(s.Type), Gamers(localGamers, 4).ToList(), false));
        }

        public static NetworkSession EndJoinInvited(IAsyncResult result)
        {
            return (NetworkSession)((AsyncOperation)result).End();
        }

        // Guide.ShowGameInvite called inside NetworkMachine.Use: that machine invites pad One of this Xbox to its session.
        internal static void Invite()
        {
            string from = NetworkMachine.Current.Gamertag;
            HostedSession s = sessions.LastOrDefault(h => h.Gamers.Any(g => g.Machine == from));
            if (s == null)
            {
                throw new InvalidOperationException("The inviting machine is in no session.");
            }
            Guide.Show("Game Invite", from + " invites you to join a game", new[] { "Accept", "Decline" }, 0, choice =>
            {
                if (choice == 0)
                {
                    invite = s;
                    GamerServicesComponent.Post(() =>
                    {
                        EventHandler<InviteAcceptedEventArgs> handler = InviteAccepted;
                        if (handler != null)
                        {
                            handler(null, new InviteAcceptedEventArgs(Gamer.SignedInGamers[PlayerIndex.One]));
                        }
                    });
                }
            });
        }

        void Joined(GamerEntry entry)
        {
            pending.Add(() =>
            {
                NetworkGamer gamer;
                if (entry.Machine == machine)
                {
                    LocalNetworkGamer localGamer = new LocalNetworkGamer(this, entry);
                    local.Add(localGamer);
                    gamer = localGamer;
                }
                else
                {
                    gamer = new NetworkGamer(this, entry);
                    remote.Add(gamer);
                }
                all.Add(gamer);
                if (GamerJoined != null)
                {
                    GamerJoined(this, new GamerJoinedEventArgs(gamer));
                }
            });
        }

        void Left(GamerEntry entry)
        {
            pending.Add(() =>
            {
                NetworkGamer gamer = all.Find(g => g.Entry == entry);
                all.Remove(gamer);
                remote.Remove(gamer);
                local.Remove(gamer as LocalNetworkGamer);
                if (GamerLeft != null)
                {
                    GamerLeft(this, new GamerLeftEventArgs(gamer));
                }
            });
        }

        internal void Deliver(GamerEntry from, byte[] data)
        {
            pending.Add(() =>
            {
                NetworkGamer sender = all.Find(g => g.Entry == from);
                if (sender != null)
                {
                    foreach (LocalNetworkGamer gamer in local)
                    {
                        gamer.Inbox.Enqueue(new KeyValuePair<byte[], NetworkGamer>(data, sender));
                    }
                }
            });
        }

        public void Update()
        {
            Action[] actions = pending.ToArray();
            pending.Clear();
            foreach (Action action in actions)
            {
                action();
            }
        }

        public void StartGame()
        {
            hosted.State = NetworkSessionState.Playing;
        }

        public void EndGame()
        {
            hosted.State = NetworkSessionState.Lobby;
            foreach (GamerEntry entry in hosted.Gamers)
            {
                entry.IsReady = false;
            }
        }

        public void Dispose()
        {
            if (!hosted.Views.Remove(this))
            {
                return;
            }
            bool wasHost = IsHost;
            GamerEntry oldHost = hosted.Host;
            List<GamerEntry> leaving = hosted.Gamers.Where(g => g.Machine == machine).ToList();
            hosted.Gamers.RemoveAll(leaving.Contains);
            if (wasHost && hosted.AllowHostMigration && hosted.Gamers.Count > 0 && hosted.State != NetworkSessionState.Ended)
            {
                hosted.Host = hosted.Gamers[0];
                foreach (NetworkSession view in hosted.Views)
                {
                    view.pending.Add(() =>
                    {
                        if (view.HostChanged != null)
                        {
                            view.HostChanged(view, new HostChangedEventArgs
                            {
                                OldHost = view.all.Find(g => g.Entry == oldHost),
                                NewHost = view.all.Find(g => g.Entry == view.hosted.Host)
                            });
                        }
                    });
                }
            }
            foreach (GamerEntry entry in leaving)
            {
                foreach (NetworkSession view in hosted.Views)
                {
                    view.Left(entry);
                }
            }
            if (wasHost && hosted.Host == oldHost && hosted.State != NetworkSessionState.Ended)
            {
                hosted.State = NetworkSessionState.Ended;
                foreach (NetworkSession view in hosted.Views)
                {
                    view.pending.Add(() =>
                    {
                        if (view.SessionEnded != null)
                        {
                            view.SessionEnded(view, new NetworkSessionEndedEventArgs(NetworkSessionEndReason.HostEndedSession));
                        }
                    });
                }
            }
            if (hosted.State == NetworkSessionState.Ended || hosted.Views.Count == 0)
            {
                sessions.Remove(hosted);
            }
        }
    }
}
