/// <summary>
/// Builds one fixed GeometryXmlWriter for a shape with no adjust values from five MultiplyDivide
/// fields, four adjust items, one closed straight-line path in literal coordinates and two link
/// items. No state is kept, and each call allocates fresh arrays and a new writer.
/// </summary>
internal class BasicShapeGeometryFactory
{
    public static GeometryXmlWriter CreateBasicShapeGeometry()
    {
        // Zero-length rather than null, whereas cxnList further down is passed as null.
        Spire.Presentation.ShapeAdjust[] adjVals = new Spire.Presentation.ShapeAdjust[0];
        // All five fields share one name argument and a trailing true, and their last two operands
        // are the literal pairs 1/10, 3/4, 1/2, 1/4 and 1/5.
        PackedField[] gdList = new PackedField[] {
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19), ByteCode.MultiplyDivide, -27273042329603L, 1L, 10L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19), ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19), ByteCode.MultiplyDivide, -27273042329603L, 1L, 5L, true)
        };
        GeometryXmlWriter.AdjustItem[] ahList = new GeometryXmlWriter.AdjustItem[] {
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329612L, -27273042329613L),
            new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329614L),
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329615L),
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L)
        };
        GeometryXmlWriter.CellItem[] cxnList = null;
        // Eight coordinates give four points, two each for MoveTo and the three LineTo commands,
        // and Close takes none. Every coordinate lies between 0 and 5, the value also passed as
        // the next two arguments.
        GeometryPath[] pathList = new GeometryPath[] {
            new GeometryPath(
                new ByteKind[] { ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.Close },
                new long[] { 0L, 1L, 5L, 0L, 5L, 5L, 0L, 5L },
                5L, 5L, ByteFlag.Normal, true, true)
        };
        return new GeometryXmlWriter(adjVals, gdList, ahList, cxnList, pathList,
            new GeometryXmlWriter.LinkItem(-27273042329608L, -27273042329616L),
            new GeometryXmlWriter.LinkItem(-27273042329610L, -27273042329611L));
    }
}
