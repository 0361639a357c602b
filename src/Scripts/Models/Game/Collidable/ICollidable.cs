/*
 * Gives each collidable object one ObjectTypes value telling what kind of object it is.
 */
namespace Assets.Scripts.Models.Game.Collidable
{
    public interface ICollidable
    {
        ObjectTypes ObjectType { get; }
    }
}
