// Stand-in for XNA 3.1 GameTime and PlayerIndex (Microsoft.Xna.Framework). Leaves out IsRunningSlowly and the
// real-clock times (ElapsedRealTime, TotalRealTime: nothing reads them; the constructor takes and drops them).
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>Which of the four controllers; the values 0..3 index per-player arrays.</summary>
    public enum PlayerIndex
    {
        One = 0,
        Two = 1,
        Three = 2,
        Four = 3
    }

    /// <summary>Game-clock times of one Update or Draw call.</summary>
    public class GameTime
    {
        public GameTime()
        {
        }

        public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            TotalGameTime = totalGameTime;
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan ElapsedGameTime { get; private set; }
        public TimeSpan TotalGameTime { get; private set; }
    }
}
