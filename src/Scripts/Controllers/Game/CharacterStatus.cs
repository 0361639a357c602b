namespace Assets.Scripts.Controllers.Game
{
    /// <summary>
    /// The value is written to the "Status" animator integer.
    /// </summary>
    public enum CharacterStatus
    {
        Stand,
        Move,
        Jump,
        Charge,
        Stick,
        Slide,
        Climb,
        Look,
        Pushing,
        Leaning,
        Bored,
        Happy,
        Dead
    }
}
