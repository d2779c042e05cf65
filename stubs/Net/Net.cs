// Stand-in for XNA 3.1 networking (LIVE sessions): sessions live only in this process. Find lists the open
// sessions this process created; Join gives a second view of the same session whose local gamers are again the
// signed-in gamers, so a test can join the game's session and send as that view's LocalNetworkGamer. Data sent
// reaches every other gamer of the session at once. Leaves out real networking, matchmaking properties,
// host migration, remote gamers in AllGamers, voice, latency simulation and the Begin/End forms.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    /// <summary>Kind of network session.</summary>
    public enum NetworkSessionType
    {
        Local,
        SystemLink,
        PlayerMatch,
        Ranked
    }

    /// <summary>Delivery options of SendData (all delivery is immediate and reliable here).</summary>
    [Flags]
    public enum SendDataOptions
    {
        None = 0,
        Reliable = 1,
        InOrder = 2,
        ReliableInOrder = 3,
        Chat = 4
    }

    /// <summary>Search properties of a session (none are matched here).</summary>
    public class NetworkSessionProperties
    {
    }

    /// <summary>A session found by NetworkSession.Find.</summary>
    public sealed class AvailableNetworkSession
    {
        internal readonly NetworkSession Host;

        internal AvailableNetworkSession(NetworkSession host)
        {
            Host = host;
        }
    }

    /// <summary>Sessions found by NetworkSession.Find.</summary>
    public sealed class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>, IDisposable
    {
        internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> list) : base(list)
        {
        }

        public void Dispose()
        {
        }
    }

    /// <summary>One machine's view of a session; views made by Join share the member list.</summary>
    public sealed class NetworkSession : IDisposable
    {
        private static readonly List<NetworkSession> hosted = new List<NetworkSession>();

        private readonly NetworkSessionType type;
        private readonly int maxGamers;
        private readonly List<LocalNetworkGamer> members;
        private readonly List<LocalNetworkGamer> localGamers = new List<LocalNetworkGamer>();

        private NetworkSession(NetworkSessionType type, int maxLocalGamers, int maxGamers, List<LocalNetworkGamer> members)
        {
            this.type = type;
            this.maxGamers = maxGamers;
            this.members = members;
            foreach (SignedInGamer gamer in Gamer.SignedInGamers.Take(maxLocalGamers))
            {
                localGamers.Add(new LocalNetworkGamer(gamer.Gamertag, members));
            }
            members.AddRange(localGamers);
            LocalGamers = new GamerCollection<LocalNetworkGamer>(localGamers);
        }

        public GamerCollection<LocalNetworkGamer> LocalGamers { get; private set; }

        public static NetworkSession Create(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers)
        {
            NetworkSession session = new NetworkSession(sessionType, maxLocalGamers, maxGamers, new List<LocalNetworkGamer>());
            lock (hosted)
            {
                hosted.Add(session);
            }
            return session;
        }

        /// <summary>Open sessions of that type made by this process that have room.</summary>
        public static AvailableNetworkSessionCollection Find(NetworkSessionType sessionType, int maxLocalGamers, NetworkSessionProperties searchProperties)
        {
            lock (hosted)
            {
                return new AvailableNetworkSessionCollection(hosted
                    .Where(s => s.type == sessionType && s.members.Count + maxLocalGamers <= s.maxGamers)
                    .Select(s => new AvailableNetworkSession(s)).ToList());
            }
        }

        public static NetworkSession Join(AvailableNetworkSession availableSession)
        {
            NetworkSession host = availableSession.Host;
            return new NetworkSession(host.type, 4, host.maxGamers, host.members);
        }

        /// <summary>Pumps the session; data already arrives in SendData.</summary>
        public void Update()
        {
        }

        /// <summary>Leaves the session; the host's leaving ends it for Find.</summary>
        public void Dispose()
        {
            foreach (LocalNetworkGamer gamer in localGamers)
            {
                members.Remove(gamer);
            }
            lock (hosted)
            {
                hosted.Remove(this);
            }
        }
    }

    /// <summary>A gamer in a network session.</summary>
    public class NetworkGamer : Gamer
    {
        internal NetworkGamer(string gamertag) : base(gamertag)
        {
        }

        public bool IsGuest { get { return false; } }
    }

    /// <summary>A session gamer on this machine: sends to and receives from the others.</summary>
    public sealed class LocalNetworkGamer : NetworkGamer
    {
        private readonly List<LocalNetworkGamer> members;
        private readonly Queue<KeyValuePair<NetworkGamer, byte[]>> inbox = new Queue<KeyValuePair<NetworkGamer, byte[]>>();

        internal LocalNetworkGamer(string gamertag, List<LocalNetworkGamer> members) : base(gamertag)
        {
            this.members = members;
        }

        public bool IsDataAvailable { get { return inbox.Count > 0; } }

        /// <summary>Delivers a copy of the writer's data to every other gamer of the session and empties the writer.</summary>
        public void SendData(PacketWriter data, SendDataOptions options)
        {
            byte[] packet = data.TakeData();
            foreach (LocalNetworkGamer gamer in members)
            {
                if (gamer != this)
                {
                    gamer.inbox.Enqueue(new KeyValuePair<NetworkGamer, byte[]>(this, packet));
                }
            }
        }

        /// <summary>Loads the next packet into the reader; returns its size in bytes.</summary>
        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            KeyValuePair<NetworkGamer, byte[]> packet = inbox.Dequeue();
            sender = packet.Key;
            data.Load(packet.Value);
            return packet.Value.Length;
        }
    }

    /// <summary>Builds a packet (BinaryWriter over a memory stream).</summary>
    public class PacketWriter : BinaryWriter
    {
        public PacketWriter() : base(new MemoryStream())
        {
        }

        internal byte[] TakeData()
        {
            Flush();
            MemoryStream stream = (MemoryStream)BaseStream;
            byte[] data = stream.ToArray();
            stream.SetLength(0);
            return data;
        }
    }

    /// <summary>Thrown when a session cannot be found, created or joined; nothing throws it here.</summary>
    public class NetworkException : Exception
    {
    }

    /// <summary>Reads a received packet (BinaryReader over a memory stream).</summary>
    public class PacketReader : BinaryReader
    {
        public PacketReader() : base(new MemoryStream())
        {
        }

        public int Length { get { return (int)BaseStream.Length; } }

        public int Position { get { return (int)BaseStream.Position; } }

        internal void Load(byte[] data)
        {
            MemoryStream stream = (MemoryStream)BaseStream;
            stream.SetLength(0);
            stream.Write(data, 0, data.Length);
            stream.Position = 0;
        }
    }
}
