/*
 * Lists the game's stages: before the game, the game cycle, and after it.
 */
namespace Assets.Scripts.Controllers.Game
{
    public enum GameStates
    {
        BeforeGame,
        GameCycle,
        AfterGame
    }
}
