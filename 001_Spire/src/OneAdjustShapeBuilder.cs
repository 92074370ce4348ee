/// <summary>
/// Builds a GeometryXmlWriter for a fixed geometry with one ShapeAdjust default of 12500, seven
/// PackedField entries, four AdjustItem entries, one CellItem, one two-run path and two LinkItem
/// values. Every b call in the method passes the same integer, 5.
/// </summary>
internal class OneAdjustShapeBuilder
{
    /// <summary>
    /// Each call builds new arrays and a new writer, and the method reads no state. The code-11
    /// field (0, 27273042316901, 50000) reappears in the only CellItem as 27273042316901, 0, 50000,
    /// with long.MaxValue filling the CellItem's second group. The field and the CellItem therefore
    /// have to be edited together.
    /// </summary>
    public static GeometryXmlWriter BuildOneAdjustGeometry()
    {
            // The path holds two identical kind runs of 1, 2, 2, 2 and a default, ten kinds in
            // all, against 16 values: two per non-default kind. Only the last three PackedField
            // entries are flagged true, and only the fourth AdjustItem has 0 as its third value.
            // The two LinkItem values reuse -27273042329613, -27273042329614 and -27273042329615,
            // which also appear among the path values.
            return new GeometryXmlWriter(new Spire.Presentation.ShapeAdjust[1]
            {
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), 12500L)
            }, new PackedField[7]
            {
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (ByteCode)(byte)11, 0L, 27273042316901L, 50000L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (ByteCode)(byte)0, -27273042329604L, -27273042329612L, 100000L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (ByteCode)(byte)1, -27273042329610L, 0L, -27273042329613L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (ByteCode)(byte)1, -27273042329611L, 0L, -27273042329613L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (ByteCode)(byte)0, -27273042329601L, 3L, 4L, flag: true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (ByteCode)(byte)0, -27273042329601L, 1L, 2L, flag: true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (ByteCode)(byte)0, -27273042329601L, 1L, 4L, flag: true)
            }, new GeometryXmlWriter.AdjustItem[4]
            {
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329616L),
            new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329617L),
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329618L),
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L)
            }, new GeometryXmlWriter.CellItem[1]
            {
            new GeometryXmlWriter.CellItem(flag: false, 27273042316901L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329613L, -27273042329609L)
            }, new GeometryPath[1]
            {
            new GeometryPath(new ByteKind[10]
            {
            (ByteKind)1,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)2,
            default(ByteKind),
            (ByteKind)1,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)2,
            default(ByteKind)
            }, new long[16]
            {
            -27273042329608L, -27273042329609L, -27273042329610L, -27273042329609L, -27273042329610L, -27273042329611L, -27273042329608L, -27273042329611L, -27273042329613L, -27273042329613L,
            -27273042329613L, -27273042329615L, -27273042329614L, -27273042329615L, -27273042329614L, -27273042329613L
            }, 0L, 0L, (ByteFlag)(byte)1, flag: true, flag2: true)
            }, new GeometryXmlWriter.LinkItem(-27273042329613L, -27273042329613L), new GeometryXmlWriter.LinkItem(-27273042329614L, -27273042329615L));
    }
}
