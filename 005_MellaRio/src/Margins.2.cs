internal partial class Margins
{
    /// <summary>
    /// Plain integer fields with no range checks, which callers read and write directly.
    /// </summary>
    internal int Left;
    internal int Top;
    internal int Right;
    internal int Bottom;
}
