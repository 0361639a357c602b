namespace LucaDll.Helpers.Enums
{
    /// <summary>
    /// The value is the sign of the vertical direction, so casting to int gives a -1 or +1
    /// multiplier.
    /// </summary>
    public enum VerticalRotation
    {
        Down = -1,
        Up = 1
    }
}
