/// <summary>
/// Field order is Left, Top, Right, Bottom, giving edges rather than a width and height.
/// </summary>
internal struct Bounds2
{
    internal int Left;
    internal int Top;
    internal int Right;
    internal int Bottom;
}

/// <summary>
/// FontIndex and NumberFormatIndex are 16-bit, so they hold at most 65535; the remaining fields are
/// full ints.
/// </summary>
internal struct CellFormat
{
    internal ushort FontIndex;
    internal ushort NumberFormatIndex;
    internal int BorderStyle;
    internal int FillStyle;
    internal int Indent;
    internal int Alignment;
    internal int Protection;
    internal int Options;
    internal int Flags;
}
