namespace Assets.Scripts.Controllers
{
    /// <summary>
    /// In the left-to-right order of the sliding menu; the level select has one page per episode.
    /// </summary>
    public enum ParallaxWindows
    {
        Settings,
        MainMenu,
        LevelSelect
    }
}
