internal enum TextSource
{
    /// <summary>
    /// Three text sources, numbered 0 through 2.
    /// </summary>
    Source0 = 0,
    Source1 = 1,
    Source2 = 2,
}
