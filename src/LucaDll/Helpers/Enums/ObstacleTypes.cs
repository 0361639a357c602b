/*
 * Lists the obstacle types; Barrel, valued 0, is the only one.
 */
namespace LucaDll.Helpers.Enums
{
    public enum ObstacleTypes
    {
        Barrel
    }
}
