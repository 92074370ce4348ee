internal enum ScaleKind
{
    /// <summary>
    /// Scale kinds 0, 1, 2, 4 and 8; no member has the value 3.
    /// </summary>
    Scale0 = 0,
    Scale1 = 1,
    Scale2 = 2,
    Scale4 = 4,
    Scale8 = 8
}
