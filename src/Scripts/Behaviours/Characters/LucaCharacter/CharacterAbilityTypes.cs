namespace Assets.Scripts.Behaviours.Characters.LucaCharacter
{
    /// <summary>
    /// The value is the ability's bit position in a checkpoint's AbilityLockFlags.
    /// </summary>
    public enum CharacterAbilityTypes
    {
        SuperSpeed,
        DoubleJump,
        WallJump,
        StickToWall,
        LookAround,
        LoopRoll
    }
}
