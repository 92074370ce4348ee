internal enum MarkerKind2
{
    /// <summary>
    /// Nine marker kinds, numbered 0 through 8.
    /// </summary>
    Marker0 = 0,
    Marker1 = 1,
    Marker2 = 2,
    Marker3 = 3,
    Marker4 = 4,
    Marker5 = 5,
    Marker6 = 6,
    Marker7 = 7,
    Marker8 = 8
}
