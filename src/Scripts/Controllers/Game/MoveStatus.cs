/*
 * Lists the move statuses: Immovable or Roll.
 */
namespace Assets.Scripts.Controllers.Game
{
    public enum MoveStatus
    {
        Immovable,
        Roll
    }
}
