// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.GamerServices): one profile signed in on pad One, signed in to Xbox LIVE.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum GamerPresenceMode
    {
        None,
        StartingGame
    }

    public abstract class Gamer
    {
        /// <summary>
        /// Exactly one gamer is always signed in, on pad One, named from XNA_GAMERTAG or "Player",
        /// whereas XNA lists the profiles actually signed in, and its list can be empty.
        /// </summary>
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection(new List<SignedInGamer>
        {
            new SignedInGamer(Environment.GetEnvironmentVariable("XNA_GAMERTAG") is string tag && tag.Length > 0 ? tag : "Player", PlayerIndex.One)
        });

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }

        public string Gamertag { get; internal set; }
        public object Tag { get; set; }

        public override string ToString()
        {
            return Gamertag;
        }
    }

    public sealed class SignedInGamer : Gamer
    {
        internal SignedInGamer(string gamertag, PlayerIndex playerIndex)
        {
            Gamertag = gamertag;
            PlayerIndex = playerIndex;
            Privileges = new GamerPrivileges();
            Presence = new GamerPresence();
            Avatar = AvatarDescription.CreateRandom();
        }

        public PlayerIndex PlayerIndex { get; private set; }
        public bool IsGuest { get; private set; }
        public bool IsSignedInToLive { get; private set; } = true;
        public GamerPrivileges Privileges { get; private set; }
        public GamerPresence Presence { get; private set; }
        public AvatarDescription Avatar { get; private set; }

        public FriendCollection GetFriends()
        {
            // This list is always empty, while XNA returns the profile's friends.
            return new FriendCollection(new List<FriendGamer>());
        }
    }

    public sealed class FriendGamer : Gamer
    {
    }

    public class GamerCollection<T> : ReadOnlyCollection<T> where T : Gamer
    {
        internal GamerCollection(IList<T> gamers) : base(gamers) { }
    }

    public sealed class SignedInGamerCollection : GamerCollection<SignedInGamer>
    {
        internal SignedInGamerCollection(IList<SignedInGamer> gamers) : base(gamers) { }

        public SignedInGamer this[PlayerIndex index]
        {
            get { return this.FirstOrDefault(g => g.PlayerIndex == index); }
        }
    }

    public sealed class FriendCollection : GamerCollection<FriendGamer>
    {
        internal FriendCollection(IList<FriendGamer> gamers) : base(gamers) { }
    }

    public sealed class GamerPrivileges
    {
        /// <summary>
        /// This is always true, where XNA reflects the profile's settings.
        /// </summary>
        public bool AllowOnlineSessions { get { return true; } }
    }

    public sealed class GamerPresence
    {
        public GamerPresenceMode PresenceMode { get; set; }
    }

    public class GamerPrivilegeException : Exception
    {
        public GamerPrivilegeException() : base("The gamer does not have the privilege to do this.") { }
    }

    public class GamerServicesComponent : GameComponent
    {
        static readonly List<Action> posted = new List<Action>();

        public GamerServicesComponent(Game game) : base(game) { }

        internal static void Post(Action action)
        {
            lock (posted)
            {
                posted.Add(action);
            }
        }

        public override void Update(GameTime gameTime)
        {
            Action[] actions;
            lock (posted)
            {
                actions = posted.ToArray();
                posted.Clear();
            }
            foreach (Action action in actions)
            {
                action();
            }
            base.Update(gameTime);
        }
    }
}
