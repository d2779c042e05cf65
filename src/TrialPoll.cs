namespace AC
{
    /// <summary>
    /// The pole that ends the flight in the trial. GameplayScreen places it at Z = -1554 in the
    /// trial and behind the start (hidden) in the full game, and stops the player at it.
    /// </summary>
    class TrialPoll : DistanceMarker
    {
        public TrialPoll()
        {
            Message = "Trial ends here";
            GamerTag = "Buy the full game to fly further";
        }
    }
}
