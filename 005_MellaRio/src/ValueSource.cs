internal enum ValueSource
{
    /// <summary>
    /// Source codes from 0 to 16 with gaps, plus 255.
    /// </summary>
    Source0 = 0,
    Source1 = 1,
    Source6 = 6,
    Source11 = 11,
    Source12 = 12,
    Source13 = 13,
    Source14 = 14,
    Source5 = 5,
    Source15 = 15,
    Source16 = 16,
    Source255 = 255
}
