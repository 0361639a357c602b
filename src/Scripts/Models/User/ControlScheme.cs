/*
 * The player's two input choices; UserData saves the chosen one in prefs as an int.
 */
namespace Assets.Scripts.Models.User
{
    public enum ControlScheme
    {
        Analog,
        Button
    }
}
