/*
 * Builds a fixed geometry from three adjust values, six formula entries, three CellItem entries
 * and a single path, and returns them in a new GeometryXmlWriter with two LinkItem values; the
 * AdjustItem slot receives null. Every call creates new arrays with the same contents.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class BentConnector5Geometry
{
    public static GeometryXmlWriter BuildThreeAdjustGeometry()
    {
        int _lineW = 2;
        // All three adjust entries share the default 50000.
        ShapeAdjust[] adjustVal = new ShapeAdjust[]
        {
            new ShapeAdjust(TextLineFormatCollection.b("", _lineW), 50000L),
            new ShapeAdjust(TextLineFormatCollection.b("", _lineW), 50000L),
            new ShapeAdjust(TextLineFormatCollection.b("", _lineW), 50000L)
        };
        // The three MultiplyDivide entries each take one of the positive constants ending in 901,
        // 903 and 902, in that order, with the divisor 100000, and the three AddDivide entries all
        // use 2 as their last operand.
        PackedField[] xYLst = new PackedField[]
        {
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.MultiplyDivide, -27273042329602L, 27273042316903L, 100000L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.AddDivide, -27273042329612L, -27273042329613L, 2L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.AddDivide, -27273042329609L, -27273042329615L, 2L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.AddDivide, -27273042329611L, -27273042329615L, 2L, false)
        };
        // Each CellItem fills one of its two value triples with a positive constant and the bounds
        // -2147483647 and 2147483647, and sets the other triple to three long.MaxValue entries;
        // the first and third entries use the first triple, the middle entry uses the second.
        GeometryXmlWriter.CellItem[] geoList = new GeometryXmlWriter.CellItem[]
        {
            new GeometryXmlWriter.CellItem(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329616L),
            new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, -2147483647L, 2147483647L, -27273042329614L, -27273042329615L),
            new GeometryXmlWriter.CellItem(false, 27273042316903L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329613L, -27273042329617L)
        };
        // Six point commands and no Close give twelve longs, two per command, and the path ends
        // without a Close command; both trailing bools are true.
        GeometryPath[] pathLst = new GeometryPath[]
        {
            new GeometryPath(
                new ByteKind[] { ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo },
                new long[] { -27273042329608L, -27273042329609L, -27273042329612L, -27273042329609L, -27273042329612L, -27273042329615L, -27273042329613L, -27273042329615L, -27273042329613L, -27273042329611L, -27273042329610L, -27273042329611L },
                0L, 0L, ByteFlag.None, true, true)
        };
        return new GeometryXmlWriter(adjustVal, xYLst, null, geoList, pathLst,
            new GeometryXmlWriter.LinkItem(-27273042329608L, -27273042329609L),
            new GeometryXmlWriter.LinkItem(-27273042329610L, -27273042329611L));
    }
}
