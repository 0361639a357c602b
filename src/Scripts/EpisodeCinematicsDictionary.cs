/*
 * Inspector-serializable map from each episode type to its cinematic video clip.
 */
using System;
using LucaDll.Helpers.Enums;
using UnityEngine.Video;

namespace Assets.Scripts
{
    [Serializable]
    public class EpisodeCinematicsDictionary : SerializableDictionary<EpisodeTypes, VideoClip>
    {
    }
}
