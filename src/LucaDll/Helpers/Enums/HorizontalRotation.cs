namespace LucaDll.Helpers.Enums
{
    /// <summary>
    /// The value is the sign of the facing, so casting to int gives a -1 or +1 multiplier.
    /// </summary>
    public enum HorizontalRotation
    {
        Left = -1,
        Right = 1
    }
}
