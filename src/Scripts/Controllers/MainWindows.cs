/*
 * The two main windows; WindowController shows one and hides the other.
 */
namespace Assets.Scripts.Controllers
{
    public enum MainWindows
    {
        MainMenu,
        Game
    }
}
