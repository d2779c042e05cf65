using System;

namespace AC
{
    /// <summary>
    /// One finished game for the end-of-game panel: who, how far, and when (the list is sorted
    /// newest first by date).
    /// </summary>
    class Last6
    {
        public string GamerTag;
        public int Distance;
        public DateTime date;

        public Last6(string gamertag, int distance)
        {
            GamerTag = gamertag;
            Distance = distance;
            date = DateTime.Now;
        }
    }
}
