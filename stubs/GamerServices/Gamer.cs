// Stand-in for XNA 3.1 gamer services (sign-in): one non-guest profile signed in to LIVE on pad One, its
// gamertag from env XNA_GAMERTAG (default "Player1"); env XNA_SIGNED_OUT=1 leaves everyone signed out.
// Leaves out real profiles, presence, privileges, friends (the list is empty), achievements and the LIVE service.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>Base of every gamer: the gamertag and the signed-in list.</summary>
    public abstract class Gamer
    {
        private static readonly Dictionary<string, SignedInGamer> byTag = new Dictionary<string, SignedInGamer>();

        internal Gamer(string gamertag)
        {
            Gamertag = gamertag;
        }

        public string Gamertag { get; private set; }

        /// <summary>Gamers signed in now (read from the environment on every call).</summary>
        public static SignedInGamerCollection SignedInGamers
        {
            get
            {
                List<SignedInGamer> list = new List<SignedInGamer>();
                if (Environment.GetEnvironmentVariable("XNA_SIGNED_OUT") != "1")
                {
                    string tag = Environment.GetEnvironmentVariable("XNA_GAMERTAG") ?? "Player1";
                    lock (byTag)
                    {
                        if (!byTag.ContainsKey(tag))
                        {
                            byTag[tag] = new SignedInGamer(tag, PlayerIndex.One);
                        }
                        list.Add(byTag[tag]);
                    }
                }
                return new SignedInGamerCollection(list);
            }
        }
    }

    /// <summary>Read-only list of gamers.</summary>
    public class GamerCollection<T> : ReadOnlyCollection<T> where T : Gamer
    {
        internal GamerCollection(IList<T> list) : base(list)
        {
        }
    }

    /// <summary>Signed-in gamers; the PlayerIndex indexer gives null for a pad nobody is signed in on.</summary>
    public class SignedInGamerCollection : GamerCollection<SignedInGamer>
    {
        internal SignedInGamerCollection(IList<SignedInGamer> list) : base(list)
        {
        }

        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                foreach (SignedInGamer gamer in this)
                {
                    if (gamer.PlayerIndex == index)
                    {
                        return gamer;
                    }
                }
                return null;
            }
        }
    }

    /// <summary>A local profile signed in on a pad.</summary>
    public class SignedInGamer : Gamer
    {
        private GamerProfile profile;

        internal SignedInGamer(string gamertag, PlayerIndex playerIndex) : base(gamertag)
        {
            PlayerIndex = playerIndex;
            Avatar = AvatarDescription.CreateRandom();
        }

        public PlayerIndex PlayerIndex { get; private set; }

        public bool IsGuest { get { return false; } }

        public bool IsSignedInToLive { get { return true; } }

        public AvatarDescription Avatar { get; private set; }

        /// <summary>The profile; its picture is a blank 64x64 texture (a texture needs no device here).</summary>
        public GamerProfile GetProfile()
        {
            if (profile == null)
            {
                profile = new GamerProfile(new Texture2D(null, 64, 64));
            }
            return profile;
        }

        /// <summary>The friend list: always empty here.</summary>
        public FriendCollection GetFriends()
        {
            return new FriendCollection(new List<FriendGamer>());
        }
    }

    /// <summary>Profile data of a signed-in gamer.</summary>
    public class GamerProfile
    {
        internal GamerProfile(Texture2D gamerPicture)
        {
            GamerPicture = gamerPicture;
        }

        public Texture2D GamerPicture { get; private set; }
    }

    /// <summary>A friend of a signed-in gamer.</summary>
    public sealed class FriendGamer : Gamer
    {
        internal FriendGamer(string gamertag) : base(gamertag)
        {
        }
    }

    /// <summary>Friend list of a signed-in gamer.</summary>
    public class FriendCollection : GamerCollection<FriendGamer>
    {
        internal FriendCollection(IList<FriendGamer> list) : base(list)
        {
        }
    }

    /// <summary>Thrown when a gamer lacks a privilege (such as LIVE play); nothing throws it here.</summary>
    public class GamerPrivilegeException : Exception
    {
    }

    /// <summary>Keeps gamer services running; here it does nothing.</summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game)
        {
        }
    }
}
