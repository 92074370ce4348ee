/// <summary>
/// Three directions: End is 0, Center2 is 1 and Start is 2.
/// </summary>
internal enum DirectionKind
{
    End = 0,
    Center2 = 1,
    Start = 2
}
