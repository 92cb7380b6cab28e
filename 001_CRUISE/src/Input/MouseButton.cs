namespace CRUISE.Input
{
    /// <summary>
    /// Mouse buttons numbered as SDL numbers them, so SDL's button number casts straight to this
    /// enum. MouseState keeps 8 slots per button, so every value stays below 8.
    /// </summary>
    public enum MouseButton
    {
        Left = 1,
        Middle = 2,
        Right = 3,
        WheelUp = 4,
        WheelDown = 5,

        /// <summary>
        /// Another name for Left.
        /// </summary>
        left = Left,
        /// <summary>
        /// Another name for Right.
        /// </summary>
        right = Right
    }
}
