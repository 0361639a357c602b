namespace LucaDll.Helpers.Enums
{
    /// <summary>
    /// In play order, so the value after an episode is the next episode.
    /// </summary>
    public enum EpisodeTypes
    {
        Episode1,
        DesertEpisode,
        FranceEpisode
    }
}
