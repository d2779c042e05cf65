namespace AC
{
    /// <summary>
    /// Marker of the best distance since the game was started; GameplayScreen hides it while it
    /// stands on the personal best.
    /// </summary>
    class SessionBest : DistanceMarker
    {
        public SessionBest()
        {
            Message = "Session Best";
        }
    }
}
