// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Net): gamers, packets, search results, enums, event args and exceptions.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionType
    {
        Local,
        SystemLink,
        PlayerMatch,
        Ranked
    }

    public enum NetworkSessionState
    {
        Lobby,
        Playing,
        Ended
    }

    public enum NetworkSessionEndReason
    {
        ClientSignedOut,
        HostEndedSession,
        RemovedByHost,
        Disconnected
    }

    public enum NetworkSessionJoinError
    {
        SessionNotFound,
        SessionNotJoinable,
        SessionFull
    }

    [Flags]
    public enum SendDataOptions
    {
        Reliable = 1,
        InOrder = 2
    }

    public class NetworkGamer : Gamer
    {
        internal readonly NetworkSession Session;
        internal readonly GamerEntry Entry;

        internal NetworkGamer(NetworkSession session, GamerEntry entry)
        {
            Session = session;
            Entry = entry;
            Gamertag = entry.Profile.Gamertag;
        }

        public bool IsLocal { get { return this is LocalNetworkGamer; } }
        public bool IsHost { get { return Entry == Session.Hosted.Host; } }
        public bool IsReady { get { return Entry.IsReady; } }
        /// <summary>
        /// IsTalking, HasVoice and IsMutedByLocalUser are fixed at false because this stub has no
        /// voice chat. XNA reports each gamer's actual voice state.
        /// </summary>
        public bool IsTalking { get { return false; } }
        public bool HasVoice { get { return false; } }
        public bool IsMutedByLocalUser { get { return false; } }
    }

    public sealed class LocalNetworkGamer : NetworkGamer
    {
        internal readonly Queue<KeyValuePair<byte[], NetworkGamer>> Inbox = new Queue<KeyValuePair<byte[], NetworkGamer>>();

        internal LocalNetworkGamer(NetworkSession session, GamerEntry entry) : base(session, entry) { }

        public SignedInGamer SignedInGamer { get { return Entry.Profile; } }
        public bool IsDataAvailable { get { return Inbox.Count > 0; } }

        public new bool IsReady
        {
            get { return Entry.IsReady; }
            set { Entry.IsReady = value; }
        }

        /// <summary>
        /// The options argument is ignored: every packet reaches each view, none is lost and all
        /// keep their order. XNA can drop or reorder packets sent without Reliable or InOrder.
        /// </summary>
        public void SendData(PacketWriter data, SendDataOptions options)
        {
            byte[] bytes = data.Take();
            foreach (NetworkSession view in Session.Hosted.Views)
            {
                view.Deliver(Entry, bytes);
            }
        }

        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            KeyValuePair<byte[], NetworkGamer> packet = Inbox.Dequeue();
            data.Load(packet.Key);
            sender = packet.Value;
            return packet.Key.Length;
        }

        /// <summary>
        /// Does nothing in this stub. XNA turns voice sent to that remote gamer on or off.
        /// </summary>
        public void EnableSendVoice(NetworkGamer remoteGamer, bool enable) { }
    }

    public class PacketWriter : BinaryWriter
    {
        public PacketWriter() : base(new MemoryStream()) { }

        internal byte[] Take()
        {
            Flush();
            MemoryStream stream = (MemoryStream)BaseStream;
            byte[] bytes = stream.ToArray();
            stream.SetLength(0);
            return bytes;
        }
    }

    public class PacketReader : BinaryReader
    {
        public PacketReader() : base(new MemoryStream()) { }

        internal void Load(byte[] bytes)
        {
            MemoryStream stream = (MemoryStream)BaseStream;
            stream.SetLength(0);
            stream.Write(bytes, 0, bytes.Length);
            stream.Position = 0;
        }
    }

    public class NetworkSessionProperties
    {
        readonly int?[] values = new int?[8];

        public int? this[int index]
        {
            get { return values[index]; }
            set { values[index] = value; }
        }

        internal bool Matches(NetworkSessionProperties search)
        {
            return search == null || Enumerable.Range(0, values.Length).All(i => search.values[i] == null || search.values[i] == values[i]);
        }
    }

    public sealed class AvailableNetworkSession
    {
        internal readonly HostedSession Session;
        internal readonly string Machine;
        internal readonly IList<SignedInGamer> Gamers;

        internal AvailableNetworkSession(HostedSession session, string machine, IList<SignedInGamer> gamers)
        {
            Session = session;
            Machine = machine;
            Gamers = gamers;
        }

        public string HostGamertag { get { return Session.Host.Profile.Gamertag; } }
        public int CurrentGamerCount { get { return Session.Gamers.Count; } }
    }

    public sealed class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>, IDisposable
    {
        internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> sessions) : base(sessions) { }

        public void Dispose() { }
    }

    public class GamerJoinedEventArgs : EventArgs
    {
        internal GamerJoinedEventArgs(NetworkGamer gamer)
        {
            Gamer = gamer;
        }

        public NetworkGamer Gamer { get; private set; }
    }

    public class GamerLeftEventArgs : EventArgs
    {
        internal GamerLeftEventArgs(NetworkGamer gamer)
        {
            Gamer = gamer;
        }

        public NetworkGamer Gamer { get; private set; }
    }

    public class HostChangedEventArgs : EventArgs
    {
        public NetworkGamer OldHost { get; internal set; }
        public NetworkGamer NewHost { get; internal set; }
    }

    public class NetworkSessionEndedEventArgs : EventArgs
    {
        internal NetworkSessionEndedEventArgs(NetworkSessionEndReason endReason)
        {
            EndReason = endReason;
        }

        public NetworkSessionEndReason EndReason { get; private set; }
    }

    public class InviteAcceptedEventArgs : EventArgs
    {
        internal InviteAcceptedEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    public class NetworkException : Exception
    {
        public NetworkException(string message) : base(message) { }
    }

    public class NetworkNotAvailableException : NetworkException
    {
        public NetworkNotAvailableException() : base("The network is not available.") { }
    }

    public class NetworkSessionJoinException : NetworkException
    {
        public NetworkSessionJoinException(NetworkSessionJoinError joinError) : base("Joining the session failed: " + joinError)
        {
            JoinError = joinError;
        }

        public NetworkSessionJoinError JoinError { get; private set; }
    }
}
