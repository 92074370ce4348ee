/// <summary>
/// Three alignment kinds, numbered 0, 1 and 2.
/// </summary>
internal enum AlignKind
{
    Align0 = 0,
    Align1 = 1,
    Align2 = 2
}
