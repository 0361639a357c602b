/*
 * The kinds a collidable object can report; None is the enum's default value, 0.
 */
namespace Assets.Scripts.Models.Game.Collidable
{
    public enum ObjectTypes
    {
        None,
        Character,
        Coin,
        DiePoint,
        Obstacle
    }
}
