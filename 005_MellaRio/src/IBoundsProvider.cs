internal partial interface IBoundsProvider
{
    /// <summary>
    /// Returns a Rectangle struct, so each caller gets its own copy.
    /// </summary>
    System.Drawing.Rectangle GetBounds();
}
