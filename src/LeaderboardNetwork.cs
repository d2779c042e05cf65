using System.Collections.Generic;

namespace AC
{
    /// <summary>
    /// Scores received from other players in the network session. Live adds to the list and
    /// TopScoreManager applies and clears it.
    /// </summary>
    public class LeaderboardNetwork
    {
        public List<TopXML> NetworkScoreList;
    }
}
