namespace Assets.Scripts.Controllers.Game
{
    /// <summary>
    /// The value is written to the "Death" animator integer, where 0 (None) means no death.
    /// </summary>
    public enum CharacterDeath
    {
        None,
        Heat,
        Burst,
        Electrocution,
        Scare,
        Barrel
    }
}
