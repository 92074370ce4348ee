internal partial struct Bounds2
{
    /// <summary>
    /// The four edges are plain int fields; a default instance has all four at zero.
    /// </summary>
    internal int Left;
    internal int Top;
    internal int Right;
    internal int Bottom;
}
