/*
 * Lists the character types; Luca1, valued 0, is the only one.
 */
namespace LucaDll.Helpers.Enums
{
    public enum CharacterTypes
    {
        Luca1
    }
}
