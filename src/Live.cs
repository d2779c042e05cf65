using System;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;

namespace AC
{
    /// <summary>
    /// The network session in which players share their scores. TopScoreManager sends each new
    /// score as a type-1 packet (int 1, gamertag, distance, avatar description bytes up to the end
    /// of the packet), and Update puts each one received into Main.LeaderboardNetwork.
    /// </summary>
    public class Live
    {
        NetworkSessionType sessionType;
        PacketReader packetReader = new PacketReader();

        /// <summary>
        /// Null until SearchForSession has joined or created a session.
        /// </summary>
        public NetworkSession NetworkSession { get; private set; }

        /// <summary>
        /// Shared by the senders; SendData empties it after each packet.
        /// </summary>
        public PacketWriter PacketWriter { get; private set; }

        public Live(Game game, NetworkSessionType sessionType)
        {
            this.sessionType = sessionType;
            PacketWriter = new PacketWriter();
        }

        /// <summary>
        /// Called on each sign-in at the start screen: leaves any earlier session, then joins the
        /// first session of this type that is found, or creates one for up to 31 gamers. Without
        /// a signed-in profile, the privilege or a network it stays without a session.
        /// </summary>
        public void SearchForSession()
        {
            if (NetworkSession != null)
                NetworkSession.Dispose();
            NetworkSession = null;
            try
            {
                using (AvailableNetworkSessionCollection sessions = NetworkSession.Find(sessionType, 1, null))
                {
                    if (sessions.Count > 0)
                        NetworkSession = NetworkSession.Join(sessions[0]);
                    else
                        NetworkSession = NetworkSession.Create(sessionType, 1, 31);
                }
            }
            catch (GamerPrivilegeException e)
            {
                Trace.WriteLine("Live - no privilege for a session: " + e.Message);
            }
            catch (NetworkException e)
            {
                Trace.WriteLine("Live - network not available: " + e.Message);
            }
            catch (InvalidOperationException e)
            {
                Trace.WriteLine("Live - unable to find or create a session: " + e.Message);
            }
        }

        /// <summary>
        /// Pumps the session and reads every packet that has arrived for the local gamers.
        /// Packets of another type are skipped.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (NetworkSession == null)
                return;
            NetworkSession.Update();

            foreach (LocalNetworkGamer gamer in NetworkSession.LocalGamers)
            {
                while (gamer.IsDataAvailable)
                {
                    NetworkGamer sender;
                    gamer.ReceiveData(packetReader, out sender);
                    if (packetReader.ReadInt32() != 1)
                        continue;
                    string gamertag = packetReader.ReadString();
                    int distance = packetReader.ReadInt32();
                    byte[] description = packetReader.ReadBytes(packetReader.Length - packetReader.Position);
                    Main.LeaderboardNetwork.NetworkScoreList.Add(new TopXML(gamertag, distance, description));
                }
            }
        }
    }
}
