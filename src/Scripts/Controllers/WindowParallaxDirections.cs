namespace Assets.Scripts.Controllers
{
    /// <summary>
    /// Left moves one window further right in the ParallaxWindows order, as a swipe to the left
    /// does; Right moves one window back.
    /// </summary>
    public enum WindowParallaxDirections
    {
        Left,
        Right
    }
}
