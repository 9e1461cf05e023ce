/*
 * Tests LIVE caroling by running the game against a second machine's NetworkSession, with
 * NetworkMachine.Use scoping the calls made as that other Xbox, named House or Visitor. Frames
 * advances both sides together, at 60 game frames per second with an Update of the other session
 * after each frame. It returns the packet types that session received from this machine, while
 * Send writes packets field by field in order. Checks fall on the top screen's type name, screen
 * lines, session state and properties, and logged output. Each Fact runs in a fresh load through
 * Isolated.Run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LGSE.ScreenManager;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Xunit;

namespace myChristmas.Tests
{
    public class LiveTests
    {
        /// <summary>Room, Door, Go Christmas caroling: the LIVE menu (Search for singers, Create a private session).</summary>
        static void OpenLiveMenu(Play play)
        {
            play.Press(Buttons.DPadRight, Buttons.DPadRight, Buttons.DPadRight, Buttons.A, Buttons.A);
        }

        /// <summary>Sends one packet from the other machine's gamer, as the game writes them.</summary>
        static void Send(NetworkSession other, params object[] fields)
        {
            PacketWriter writer = new PacketWriter();
            foreach (object field in fields)
            {
                // Int fields go out as Int32 and bools as Boolean. Anything else is cast to
                // byte[], which throws for other types. Callers put the packet type first, as an
                // int.
                if (field is int) writer.Write((int)field);
                else if (field is bool) writer.Write((bool)field);
                else writer.Write((byte[])field);
            }
            // Sent reliably from the other machine's first local gamer.
            other.LocalGamers[0].SendData(writer, SendDataOptions.Reliable);
        }

        /// <summary>Runs the game and the other machine's view; returns the packet types that machine got from this Xbox.</summary>
        static List<int> Frames(Play play, NetworkSession other, double seconds)
        {
            List<int> types = new List<int>();
            PacketReader reader = new PacketReader();
            // Runs seconds * 60 frames, so 0.1 gives 6 frames and 1 gives 60.
            for (int i = 0; i < seconds * 60; i++)
            {
                play.Game.RunOneFrame();
                other.Update();
                NetworkGamer sender;
                // Every packet waiting on the other machine is read in each frame. Its own packets
                // are skipped, and from the rest only the leading Int32, the packet type, is kept.
                while (other.LocalGamers[0].IsDataAvailable)
                {
                    other.LocalGamers[0].ReceiveData(reader, out sender);
                    if (!sender.IsLocal)
                        types.Add(reader.ReadInt32());
                }
            }
            return types;
        }

        static bool Shows(Play play, string line)
        {
            // A line matches when it equals the text or continues from it with " [", the suffix
            // seen on some menu lines.
            return play.Screen.Split('\n').Any(l => l == line || l.StartsWith(line + " ["));
        }

        static NetworkSession JoinAsHouse(Play play)
        {
            NetworkSession house;
            using (NetworkMachine.Use("House"))
            {
                NetworkSessionProperties search = new NetworkSessionProperties();
                // Find matches sessions whose property 0 is 0, which HostStart shows turning to 1
                // once a house has joined. Single fails unless exactly one such session exists.
                search[0] = 0;
                house = NetworkSession.Join(NetworkSession.Find(NetworkSessionType.PlayerMatch, 1, search).Single());
            }
            // A tenth of a second of frames lets the join reach the game before the house sends
            // its None state and a zero-filled 1021-byte avatar description.
            Frames(play, house, 0.1);
            Send(house, (int)networkState.None, true);
            Send(house, (int)networkState.AvatarDescription, new byte[1021]);
            return house;
        }

        [Fact]
        public void GoCarollingWithAHouseThenEndTheSession() { Isolated.Run(GoCarolling); }

        static void GoCarolling()
        {
            Play play = new Play(fullVersion: true).Start();
            OpenLiveMenu(play);
            // The first LIVE item, Search for singers, leaves this machine hosting a session in
            // the lobby.
            play.Press(Buttons.A);
            Assert.Equal("LobbyScreen", play.Top.GetType().Name);
            Assert.True(Main.Live.NetworkSession.IsHost);

            NetworkSession house = JoinAsHouse(play);
            // With the house ready, a second of frames shows it in the lobby as "House (house)".
            house.LocalGamers[0].IsReady = true;
            Frames(play, house, 1);
            Assert.True(Shows(play, "House (house)"), play.Screen);
            // Y brings up the Guide's invite. B then closes it and A starts the game, with the
            // house session playing within three seconds.
            play.Press(Buttons.Y);
            Assert.Contains("Invite to Game", ConsoleController.Look());
            play.Press(Buttons.B, Buttons.A);
            Frames(play, house, 3);
            Assert.Equal(NetworkSessionState.Playing, house.SessionState);
            Assert.True(Shows(play, "End Session"), play.Screen);

            // A DoorMessage from the house opens the door and logs its cue.
            Send(house, (int)LGSE.NetworkHelpers.PacketType.DoorMessage);
            Frames(play, house, 1);
            Assert.True(Main.isDoorOpen);
            Assert.Contains("Open_Door", ConsoleController.Look());
            // Down and A show a list holding both gamers, Player and House.
            play.Press(Buttons.DPadDown, Buttons.A);
            Frames(play, house, 2);
            Assert.True(Shows(play, "Player") && Shows(play, "House"), play.Screen);

            // Up and A on End Session return the session to the lobby, with LobbyScreen on top
            // again.
            play.Press(Buttons.DPadUp, Buttons.A);
            Frames(play, house, 2);
            Assert.Equal(NetworkSessionState.Lobby, Main.Live.NetworkSession.SessionState);
            Assert.Equal("LobbyScreen", play.Top.GetType().Name);
            // B and A from the lobby leave the session entirely and go back to the door screen.
            play.Press(Buttons.B, Buttons.A);
            Assert.Null(Main.Live.NetworkSession);
            Assert.Equal("DoorScreen", play.Top.GetType().Name);
        }

        [Fact]
        public void CarollingInTrialOffersThePurchase() { Isolated.Run(CarollingInTrial); }

        static void CarollingInTrial()
        {
            // Without fullVersion the same item offers a purchase in the Guide instead of creating
            // a session. B dismisses the offer.
            Play play = new Play().Start();
            OpenLiveMenu(play);
            play.Press(Buttons.A);
            Assert.Contains("Marketplace", ConsoleController.Look());
            Assert.Null(Main.Live.NetworkSession);
            play.Press(Buttons.B);
        }

        /// <summary>A NetworkErrorScreen for the exception shows the message; A dismisses it.</summary>
        static void ShowError(Play play, Exception exception, string message)
        {
            // The screen type is found by name in the game's assembly and built with the exception
            // as its one constructor argument. A missing type makes CreateInstance throw.
            Type errorScreen = typeof(Main).Assembly.GetType("myChristmas.Screens.NetworkErrorScreen");
            Main.ScreenManager.AddScreen((GameScreen)Activator.CreateInstance(errorScreen, exception), PlayerIndex.One);
            // Half a second of play lets the screen appear before its text is checked.
            play.Seconds(0.5);
            Assert.Contains(message, play.Screen);
            play.Press(Buttons.A);
        }

        /// <summary>Another Xbox creates a public session with no house, as LIVE.CreateSession does.</summary>
        static NetworkSession Visitor()
        {
            using (NetworkMachine.Use("Visitor"))
            {
                NetworkSessionProperties properties = new NetworkSessionProperties();
                // Property 0 is 0, as for a session without a house. Property 1 is 0, where the
                // private session in HostStart has 1.
                properties[0] = 0;
                properties[1] = 0;
                // One local gamer, up to six gamers and no private slots.
                return NetworkSession.Create(NetworkSessionType.PlayerMatch, 1, 6, 0, properties);
            }
        }

        [Fact]
        public void AnInviteAcceptedInTheGuideJoinsItsLobby() { Isolated.Run(AcceptedInvite); }

        static void AcceptedInvite()
        {
            Play play = new Play(fullVersion: true).Start();
            NetworkSession visitor = Visitor();
            using (NetworkMachine.Use("Visitor"))
                Guide.ShowGameInvite(PlayerIndex.One, null);
            Assert.Contains("Game Invite: Visitor invites you", ConsoleController.Look());
            ConsoleController.Press(Buttons.A);
            Frames(play, visitor, 2);
            Assert.Equal("LobbyScreen", play.Top.GetType().Name);
            Assert.True(Shows(play, "Visitor (host)"), play.Screen);
        }

        [Fact]
        public void TheHouseReceivesCarollers() { Isolated.Run(HouseReceivesCarollers); }

        static void HouseReceivesCarollers()
        {
            Play play = new Play(fullVersion: true).Start();
            NetworkSession visitor = Visitor();
            // After 230 seconds of play the game has joined nothing. It must join the visitor's
            // public session within the next 20 seconds.
            play.Seconds(230);
            Assert.Null(Main.Live.NetworkSession);
            play.Until(() => Main.Live.NetworkSession != null, 20);

            // The join settles before the visitor marks itself ready. Once everyone is ready, the
            // visitor starts the game, which rings the doorbell and brings up SingingScreen.
            Frames(play, visitor, 0.1);
            visitor.LocalGamers[0].IsReady = true;
            Frames(play, visitor, 1);
            Assert.True(visitor.IsEveryoneReady);
            visitor.StartGame();
            Frames(play, visitor, 2);
            Assert.Contains("DoorBell", ConsoleController.Look());
            Assert.Equal("SingingScreen", play.Top.GetType().Name);

            // After the visitor's avatar description arrives, A answers the door. The game then
            // sends a DoorOpen packet, which is found among the types Frames returns.
            Send(visitor, (int)networkState.AvatarDescription, new byte[1021]);
            ConsoleController.Press(Buttons.A);
            Assert.Contains((int)networkState.DoorOpen, Frames(play, visitor, 1));
            play.Press(Buttons.DPadDown, Buttons.A);
            Frames(play, visitor, 2);
            Assert.True(Shows(play, "Player") && Shows(play, "Visitor"), play.Screen);

            // Leaving through the first menu item removes this gamer from the visitor's session,
            // clears the game's session and closes SingingScreen.
            play.Press(Buttons.DPadUp, Buttons.A);
            Frames(play, visitor, 1);
            Assert.Single(visitor.AllGamers);
            Assert.Null(Main.Live.NetworkSession);
            Assert.DoesNotContain(Main.ScreenManager.GetScreens(), s => s.GetType().Name == "SingingScreen");

            // A visitor's search that finds no session hosts one.
            visitor.Dispose();
            Main.House = false;
            // FindSessions runs for pad One. With the visitor's session disposed there is nothing
            // to find, and a tenth of a second of play leaves the game as host.
            Main.Live.FindSessions(PlayerIndex.One, false);
            play.Seconds(0.1);
            Assert.True(Main.Live.NetworkSession.IsHost);
        }

        [Fact]
        public void DoNotDisturbStopsTheSearchForSingers() { Isolated.Run(DoNotDisturb); }

        static void DoNotDisturb()
        {
            Play play = new Play(fullVersion: true).Start();
            // The door screen's second item turns Do not disturb on, and B leaves the screen.
            play.Press(Buttons.DPadRight, Buttons.DPadRight, Buttons.DPadRight, Buttons.A, Buttons.DPadDown, Buttons.A, Buttons.B);
            Assert.True(Settings.DoNotDisturb);
            // A public visitor session is open throughout. Even after 250 seconds, more than the
            // 230 plus 20 in which HouseReceivesCarollers joins one, the game still has no
            // session.
            Visitor();
            play.Seconds(250);
            Assert.Null(Main.Live.NetworkSession);
        }

        [Fact]
        public void TheHostStartsOnlyOnceAHouseIsPresent() { Isolated.Run(HostStart); }

        static void HostStart()
        {
            Play play = new Play(fullVersion: true).Start();
            OpenLiveMenu(play);
            // The second LIVE item creates the private session, which has property 1 set to 1.
            play.Press(Buttons.DPadDown, Buttons.A);
            Assert.Equal(1, Main.Live.NetworkSession.SessionProperties[1]);
            // Trying to start with nobody as the house shows a message, which A dismisses.
            play.Press(Buttons.A, Buttons.A);
            Assert.Contains("Nobody is playing the house", play.Screen);
            play.Press(Buttons.A);

            // Once the house joins, the session's property 0 becomes 1.
            NetworkSession house = JoinAsHouse(play);
            Frames(play, house, 1);
            Assert.Equal(1, Main.Live.NetworkSession.SessionProperties[0]);
            // After one A the house's session is still in the lobby, and only a second A starts
            // play.
            ConsoleController.Press(Buttons.A);
            Frames(play, house, 1);
            Assert.Equal(NetworkSessionState.Lobby, house.SessionState);
            ConsoleController.Press(Buttons.A);
            Frames(play, house, 1);
            Assert.Equal(NetworkSessionState.Playing, house.SessionState);
        }

        [Fact]
        public void NetworkErrorsShowTheirMessages() { Isolated.Run(NetworkErrors); }

        static void NetworkErrors()
        {
            Play play = new Play(fullVersion: true).Start();
            // Pad One's signed-in gamer comes back as Player. Asking for pad Two throws
            // GamerPrivilegeException, and that exception is reused as a row below.
            Assert.Equal("Player", Main.Live.ChooseGamers(NetworkSessionType.PlayerMatch, PlayerIndex.One, 4).Single().Gamertag);
            Exception privilege = Assert.Throws<GamerPrivilegeException>(() => Main.Live.ChooseGamers(NetworkSessionType.PlayerMatch, PlayerIndex.Two, 4));
            // Each exception is paired with a fragment of the message its screen must show, and a
            // plain InvalidOperationException is expected to give the unknown error text.
            var table = new Dictionary<Exception, string>
            {
                { privilege, "allowed to play online" },
                { new NetworkSessionJoinException(NetworkSessionJoinError.SessionFull), "already full" },
                { new NetworkSessionJoinException(NetworkSessionJoinError.SessionNotFound), "could not be found" },
                { new NetworkSessionJoinException(NetworkSessionJoinError.SessionNotJoinable), "no longer taking" },
                { new NetworkNotAvailableException(), "network is not available" },
                { new NetworkException("lost"), "error while accessing the network" },
                { new InvalidOperationException(), "unknown error" },
            };
            // ShowError dismisses each screen with A, so the rows run one after another in one
            // game.
            foreach (KeyValuePair<Exception, string> row in table)
                ShowError(play, row.Key, row.Value);
        }
    }
}
