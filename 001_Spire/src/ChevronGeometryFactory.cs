/*
 * Builds a new GeometryXmlWriter from fixed tables: no ShapeAdjust entries, six packed fields, two
 * adjust items, a null cell array and one path. It is the only factory here whose path uses kind
 * 3.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class ChevronGeometryFactory
{
    /// <summary>
    /// The kinds 1, 3, 2, 0 take eight values, lined up as two for kind 1, four for kind 3 and two
    /// for kind 2. These per-kind counts are the same ones the other factories' paths fit, so
    /// inserting or removing a kind means editing the value array at the matching offset.
    /// </summary>
    public static GeometryXmlWriter CreateChevronGeometry()
    {
        int key = 1;
        // The first two packed fields share the operand 13500000 but differ in ByteCode (7 versus
        // 13) and in their first operand. The second link item equals the path's final pair.
        return new GeometryXmlWriter(new ShapeAdjust[0], new PackedField[]
        {
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)7, -27273042329602L, 13500000L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)13, -27273042329603L, 13500000L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)1, -27273042329610L, -27273042329612L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)1, -27273042329611L, -27273042329613L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, -27273042329601L, 1L, 4L, true),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, -27273042329601L, 1L, 2L, true)
        }, new GeometryXmlWriter.AdjustItem[]
        {
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L),
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329616L)
        }, (GeometryXmlWriter.CellItem[])null, new GeometryPath[]
        {
            new GeometryPath(new ByteKind[]
            {
                (ByteKind)1,
                (ByteKind)3,
                (ByteKind)2,
                (ByteKind)0
            }, new long[]
            {
                -27273042329608L,
                -27273042329611L,
                -27273042329602L,
                -27273042329603L,
                -27273042329617L,
                -27273042329616L,
                -27273042329610L,
                -27273042329611L
            }, 0L, 0L, (ByteFlag)1, true, true)
        }, new GeometryXmlWriter.LinkItem(-27273042329614L, -27273042329615L), new GeometryXmlWriter.LinkItem(-27273042329610L, -27273042329611L));
    }
}
