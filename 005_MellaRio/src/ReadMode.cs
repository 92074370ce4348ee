internal enum ReadMode
{
    /// <summary>
    /// Two read modes, 0 and 1.
    /// </summary>
    Mode0 = 0,
    Mode1 = 1
}
