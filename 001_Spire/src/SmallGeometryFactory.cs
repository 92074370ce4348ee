/*
 * Builds a GeometryXmlWriter from a compact set of fixed tables, laid out the same way as
 * LargeGeometryFactory. The tables are one shape adjust, eight packed fields, six adjust items,
 * one cell item, a path of three pairs and two link items, passed to the constructor in that
 * order. Every name argument comes from TextLineFormatCollection.b with an empty string and Key
 * 12.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class SmallGeometryFactory
{
    private const int Key = 12;

    public static GeometryXmlWriter BuildSmallGeometry()
    {
        ShapeAdjust[] s = new ShapeAdjust[]
        {
            new ShapeAdjust(TextLineFormatCollection.b("", Key), 50000L)
        };

        PackedField[] p = new PackedField[]
        {
            Field(ByteCode.Pin, 0L, 27273042316901L, 100000L),
            Field(ByteCode.MultiplyDivide, -27273042329602L, -27273042329612L, 200000L),
            Field(ByteCode.MultiplyDivide, -27273042329602L, -27273042329612L, 100000L),
            Field(ByteCode.AddSubtract, -27273042329613L, -27273042329616L, 0L),
            Field(ByteCode.MultiplyDivide, -27273042329602L, 1L, 2L, true),
            Field(ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true),
            Field(ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            Field(ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true)
        };

        GeometryXmlWriter.AdjustItem[] b = new GeometryXmlWriter.AdjustItem[]
        {
            new GeometryXmlWriter.AdjustItem(-27273042329614L, -27273042329609L, -27273042329617L),
            new GeometryXmlWriter.AdjustItem(-27273042329613L, -27273042329607L, -27273042329618L),
            new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329611L, -27273042329619L),
            new GeometryXmlWriter.AdjustItem(-27273042329614L, -27273042329611L, -27273042329619L),
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329611L, -27273042329619L),
            new GeometryXmlWriter.AdjustItem(-27273042329615L, -27273042329607L, 0L)
        };

        GeometryXmlWriter.CellItem[] c = new GeometryXmlWriter.CellItem[]
        {
            new GeometryXmlWriter.CellItem(false, 27273042316901L, 0L, 100000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329614L, -27273042329609L)
        };

        // The array has length 4, with indices 0 to 2 set to MoveTo and then two LineTo, matching
        // the three pairs in points. Index 3 keeps the default value.
        ByteKind[] kinds = new ByteKind[4];
        kinds[0] = ByteKind.MoveTo;
        kinds[1] = ByteKind.LineTo;
        kinds[2] = ByteKind.LineTo;

        // Each pair equals the first two values of an adjust item: the third, the first and the
        // fifth, in that order.
        long[] points = new long[]
        {
            -27273042329608L, -27273042329611L,
            -27273042329614L, -27273042329609L,
            -27273042329610L, -27273042329611L
        };

        GeometryPath[] pd = new GeometryPath[]
        {
            new GeometryPath(kinds, points, 0L, 0L, ByteFlag.Normal, true, true)
        };

        // The link items reuse -27273042329613, -27273042329607, -27273042329615 and
        // -27273042329611, all of which also appear in the adjust items.
        return new GeometryXmlWriter(s, p, b, c, pd,
            new GeometryXmlWriter.LinkItem(-27273042329613L, -27273042329607L),
            new GeometryXmlWriter.LinkItem(-27273042329615L, -27273042329611L));
    }

    private static PackedField Field(ByteCode code, long first, long second, long third)
    {
        return Field(code, first, second, third, false);
    }

    private static PackedField Field(ByteCode code, long first, long second, long third, bool flag)
    {
        return new PackedField(TextLineFormatCollection.b("", Key), code, first, second, third, flag);
    }
}
