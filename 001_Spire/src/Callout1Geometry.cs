/*
 * Builds a fixed geometry from four adjust values, seven formula entries, four AdjustItem entries,
 * two CellItem entries and two paths, and returns them in a new GeometryXmlWriter together with
 * two LinkItem values. The first path is a closed four-point figure with the Normal flag. The
 * second is a single two-point segment with the None flag, and its endpoints reuse the last two
 * values of each CellItem entry.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class Callout1Geometry
{
    public static GeometryXmlWriter BuildFourAdjustGeometry()
    {
        // Passed unchanged as the second argument of each TextLineFormatCollection.b call below.
        int _lineW = 1;
        // The four defaults alternate in sign, positive then negative, twice.
        ShapeAdjust[] adjustVal = new ShapeAdjust[]
        {
            new ShapeAdjust(TextLineFormatCollection.b("", _lineW), 18750L),
            new ShapeAdjust(TextLineFormatCollection.b("", _lineW), -8333L),
            new ShapeAdjust(TextLineFormatCollection.b("", _lineW), 112500L),
            new ShapeAdjust(TextLineFormatCollection.b("", _lineW), -38333L)
        };
        // The first four entries each pair one positive constant from the series ending 901 to 904
        // with the divisor 100000, alternating between two first operands; the last three share
        // one first operand with the ratios 1/4, 1/2 and 3/4, and they are the only entries with
        // the final flag set.
        PackedField[] xYLst = new PackedField[]
        {
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.MultiplyDivide, -27273042329603L, 27273042316901L, 100000L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.MultiplyDivide, -27273042329602L, 27273042316902L, 100000L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.MultiplyDivide, -27273042329603L, 27273042316903L, 100000L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.MultiplyDivide, -27273042329602L, 27273042316904L, 100000L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true)
        };
        // Only the first AdjustItem has 0 as its third value; the other three end with three
        // consecutive negative constants.
        GeometryXmlWriter.AdjustItem[] connectPosiLst = new GeometryXmlWriter.AdjustItem[]
        {
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L),
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329616L),
            new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329617L),
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329618L)
        };
        // Both entries fill both value triples under the same ±2147483647 bounds, pairing the
        // constants ending 902 with 901 and 904 with 903, instead of setting one triple to
        // long.MaxValue.
        GeometryXmlWriter.CellItem[] geoList = new GeometryXmlWriter.CellItem[]
        {
            new GeometryXmlWriter.CellItem(false, 27273042316902L, -2147483647L, 2147483647L, 27273042316901L, -2147483647L, 2147483647L, -27273042329613L, -27273042329612L),
            new GeometryXmlWriter.CellItem(false, 27273042316904L, -2147483647L, 2147483647L, 27273042316903L, -2147483647L, 2147483647L, -27273042329615L, -27273042329614L)
        };
        // The first path has four point commands plus Close, giving eight longs; the second has a
        // MoveTo and a LineTo, giving four.
        GeometryPath[] pathLst = new GeometryPath[]
        {
            new GeometryPath(
                new ByteKind[] { ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.Close },
                new long[] { -27273042329608L, -27273042329609L, -27273042329610L, -27273042329609L, -27273042329610L, -27273042329611L, -27273042329608L, -27273042329611L },
                0L, 0L, ByteFlag.Normal, false, false),
            new GeometryPath(
                new ByteKind[] { ByteKind.MoveTo, ByteKind.LineTo },
                new long[] { -27273042329613L, -27273042329612L, -27273042329615L, -27273042329614L },
                0L, 0L, ByteFlag.None, true, false)
        };
        return new GeometryXmlWriter(adjustVal, xYLst, connectPosiLst, geoList, pathLst,
            new GeometryXmlWriter.LinkItem(-27273042329608L, -27273042329609L),
            new GeometryXmlWriter.LinkItem(-27273042329610L, -27273042329611L));
    }
}
