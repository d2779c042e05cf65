namespace LGSE.ScreenManager
{
    /// <summary>
    /// Where a screen is in its transition: coming on, shown, going off, or not shown.
    /// </summary>
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}
