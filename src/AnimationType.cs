namespace AC
{
    /// <summary>
    /// The player's avatar animation. Fly to Spinning (0 to 10) index the custom animations in the
    /// order Avatar.LoadContent loads them; Celebrate, Clap and Cry (11 to 13) are the built-in
    /// presets, indexed from 11.
    /// </summary>
    enum AnimationType
    {
        Fly,
        Kick,
        Superman,
        Sit,
        Flap,
        Bicycle,
        PoleHit,
        Bolt,
        ThumbsUp,
        Swan,
        Spinning,
        Celebrate,
        Clap,
        Cry
    }
}
