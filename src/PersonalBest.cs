using Microsoft.Xna.Framework.Graphics;

namespace AC
{
    /// <summary>
    /// Marker of the controlling gamer's best distance, with their gamer picture over the label.
    /// </summary>
    class PersonalBest : DistanceMarker
    {
        public PersonalBest()
        {
            Message = "Personal Best";
        }

        public Texture2D ProfilePic
        {
            set { picture = value; }
        }
    }
}
