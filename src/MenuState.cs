namespace AC
{
    /// <summary>
    /// Which page the menu backdrop shows and slides to.
    /// </summary>
    public enum MenuState
    {
        Loading,
        Start,
        MainMenu,
        TopScores,
        Rewards,
        Credits,
        GameLoading,
        Exit
    }
}
