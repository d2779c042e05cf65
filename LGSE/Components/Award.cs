using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using LGSE.Helpers;

namespace LGSE.Components
{
    /// <summary>
    /// One award: its definition, its texture once AwardsComponent has loaded it, and the
    /// progress of each gamer who has worked on it.
    /// </summary>
    public class Award
    {
        /// <summary>
        /// Progress records by gamertag, kept by AwardsComponent.
        /// </summary>
        internal Dictionary<string, AwardRecord> Records = new Dictionary<string, AwardRecord>();

        public string Name { get; set; }

        public string TextureAssetName { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// The progress that unlocks the award. 0 unlocks it on the first progress or unlock.
        /// </summary>
        public int ProgressNeeded { get; set; }

        /// <summary>
        /// The award's texture, loaded by AwardsComponent.
        /// </summary>
        public Texture2D Texture { get; internal set; }

        /// <summary>
        /// Whether the controlling player's signed-in gamer has unlocked the award.
        /// </summary>
        public bool isUnlocked
        {
            get
            {
                if (!GameHelper.ControllingPlayer.HasValue)
                {
                    return false;
                }
                SignedInGamer gamer = Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value];
                AwardRecord record;
                return gamer != null && Records.TryGetValue(gamer.Gamertag, out record) && record.Unlocked;
            }
        }
    }

    /// <summary>
    /// The saved state of one award for one gamer.
    /// </summary>
    public class AwardRecord
    {
        public string Gamertag;
        public string Award;
        public int Progress;
        public bool Unlocked;
    }
}
