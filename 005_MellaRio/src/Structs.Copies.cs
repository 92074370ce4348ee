// Another CellFormat (a struct of format indexes; the CellFormat built is the class of CellFormat.2.cs), moved
// unchanged out of Structs.cs so that Bounds2 builds. Listed in Copies.props: not built.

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
