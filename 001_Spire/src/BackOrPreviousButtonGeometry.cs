/*
 * Assembles one fixed geometry from constant tables and passes them to a new GeometryXmlWriter, in
 * this order: an empty adjust list, eight PackedField formula entries, four AdjustItem entries,
 * null for the CellItem slot, and four GeometryPath entries, followed by two LinkItem values.
 * Nothing is read from outside the method, so each call builds new arrays with identical contents.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class BackOrPreviousButtonGeometry
{
    public static GeometryXmlWriter BuildEmptyAdjustGeometry()
    {
        // The same value is passed as the second argument of every TextLineFormatCollection.b call
        // in this method, so changing it changes all eight formula entries at once.
        int _lineW = 9;
        // A zero-length array, not null, fills the adjust slot.
        ShapeAdjust[] adjustVal = new ShapeAdjust[0];
        // Only the last three entries set the final flag to true; those three share one first
        // operand and use the constant pairs 1 and 4, 1 and 2, and 3 and 4.
        PackedField[] xYLst = new PackedField[]
        {
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.MultiplyDivide, -27273042329604L, 3L, 8L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329612L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.AddSubtract, -27273042329607L, -27273042329612L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329612L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.AddSubtract, -27273042329606L, -27273042329612L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true)
        };
        // Only the first of the four AdjustItem entries has 0 as its third value; the other three
        // end with different negative constants.
        GeometryXmlWriter.AdjustItem[] connectPosiLst = new GeometryXmlWriter.AdjustItem[]
        {
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L),
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329617L),
            new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329618L),
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329619L)
        };
        // Each coordinate array holds two longs per MoveTo or LineTo and none for Close: the first
        // path has seven point commands and fourteen values, the second and third have three and
        // six, and the fourth has four and eight. The first path's second subpath repeats the six
        // values of paths two and three, and path four repeats its first eight values; the copies
        // differ only in the flag and the two trailing bools.
        GeometryPath[] pathLst = new GeometryPath[]
        {
            new GeometryPath(
                new ByteKind[] { ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.Close, ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.Close },
                new long[] { -27273042329608L, -27273042329609L, -27273042329610L, -27273042329609L, -27273042329610L, -27273042329611L, -27273042329608L, -27273042329611L, -27273042329615L, -27273042329607L, -27273042329616L, -27273042329613L, -27273042329616L, -27273042329614L },
                0L, 0L, ByteFlag.Normal, false, false),
            new GeometryPath(
                new ByteKind[] { ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.Close },
                new long[] { -27273042329615L, -27273042329607L, -27273042329616L, -27273042329613L, -27273042329616L, -27273042329614L },
                0L, 0L, ByteFlag.Darken, false, false),
            new GeometryPath(
                new ByteKind[] { ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.Close },
                new long[] { -27273042329615L, -27273042329607L, -27273042329616L, -27273042329613L, -27273042329616L, -27273042329614L },
                0L, 0L, ByteFlag.None, true, false),
            new GeometryPath(
                new ByteKind[] { ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.Close },
                new long[] { -27273042329608L, -27273042329609L, -27273042329610L, -27273042329609L, -27273042329610L, -27273042329611L, -27273042329608L, -27273042329611L },
                0L, 0L, ByteFlag.None, true, true)
        };
        // Both LinkItem values are built from negative constants that also appear in the
        // coordinates of the first and fourth paths.
        return new GeometryXmlWriter(adjustVal, xYLst, connectPosiLst, null, pathLst,
            new GeometryXmlWriter.LinkItem(-27273042329608L, -27273042329609L),
            new GeometryXmlWriter.LinkItem(-27273042329610L, -27273042329611L));
    }
}
