/*
 * Lists the voice trigger kinds: TrainStation and TreasureTrigger.
 */
namespace Assets.Scripts.Controllers.Audio
{
    public enum VoiceTriggerType
    {
        TrainStation,
        TreasureTrigger
    }
}
