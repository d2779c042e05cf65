namespace AC
{
    /// <summary>
    /// Marker of the furthest landing of one turn number this session; GameplayScreen sets its
    /// Message ("1st Turn Record", "2nd Turn Record").
    /// </summary>
    class TurnBest : DistanceMarker
    {
    }
}
