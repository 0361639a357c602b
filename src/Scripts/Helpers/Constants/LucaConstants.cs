using System.Collections.Generic;
using LucaDll.Helpers.Enums;

namespace Assets.Scripts.Helpers.Constants
{
    public static class LucaConstants
    {
        /// <summary>
        /// Coins an episode's four levels must hold together (each level holds at most 150) before
        /// the episode counts as passed.
        /// </summary>
        public static readonly Dictionary<EpisodeTypes, int> TotalCoinAmountToPassEpisodeDict = new Dictionary<EpisodeTypes, int>
        {
            { EpisodeTypes.Episode1, 300 },
            { EpisodeTypes.DesertEpisode, 350 },
            { EpisodeTypes.FranceEpisode, 400 }
        };
    }
}
