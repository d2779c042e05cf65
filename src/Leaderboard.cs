using System.Collections.Generic;

namespace AC
{
    /// <summary>
    /// The saved score tables, written to and read from Top100.xml with XmlSerializer. Main
    /// fills any list that loads as null.
    /// </summary>
    public class Leaderboard
    {
        public List<TopXML> Top100;
        public List<TopXML> TopFriends;
        public TopXML PersonalBest;
        public TopXML FriendsBest;
    }
}
