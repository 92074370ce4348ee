/*
 * Returns a newly built GeometryXmlWriter with one ShapeAdjust entry, ten packed fields, eight
 * adjust items, one cell item and a single path of nine kinds. All tables are array literals in
 * the one static method, so each call allocates them anew and no state is shared.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

/// <summary>
/// Stateless holder for the single factory method.
/// </summary>
internal class FrameGeometryFactory
{
    /// <summary>
    /// The ByteCode 11 field (operands 0, 27273042316901, 50000) and the only CellItem
    /// (27273042316901, 0, 50000) use the same three values with the first two swapped. After those
    /// values the cell holds long.MaxValue three times, then two values equal to the path's second
    /// pair. Changing the field without the cell breaks that match.
    /// </summary>
    public static GeometryXmlWriter CreateFrameGeometry()
    {
        // Shared by the ShapeAdjust entry, whose value is 29289, and by every packed field's b
        // call.
        int key = 4;
        // The path's sixteen values form eight pairs, one per non-zero kind, and the path ends
        // with kind 0. The first link item passes -27273042329616 twice; the sixth and seventh
        // packed fields use that same value as their last operand.
        return new GeometryXmlWriter(new ShapeAdjust[]
        {
            new ShapeAdjust(TextLineFormatCollection.b("", key), 29289L)
        }, new PackedField[]
        {
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)11, 0L, 27273042316901L, 50000L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, -27273042329604L, -27273042329612L, 100000L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)1, -27273042329610L, 0L, -27273042329613L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)1, -27273042329611L, 0L, -27273042329613L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, -27273042329613L, 1L, 2L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)1, -27273042329610L, 0L, -27273042329616L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)1, -27273042329611L, 0L, -27273042329616L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, -27273042329601L, 1L, 4L, true),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, -27273042329601L, 1L, 2L, true),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, -27273042329601L, 3L, 4L, true)
        }, new GeometryXmlWriter.AdjustItem[]
        {
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329613L, 0L),
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329615L, 0L),
            new GeometryXmlWriter.AdjustItem(-27273042329614L, -27273042329611L, -27273042329619L),
            new GeometryXmlWriter.AdjustItem(-27273042329613L, -27273042329611L, -27273042329619L),
            new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329615L, -27273042329620L),
            new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329613L, -27273042329620L),
            new GeometryXmlWriter.AdjustItem(-27273042329613L, -27273042329609L, -27273042329621L),
            new GeometryXmlWriter.AdjustItem(-27273042329614L, -27273042329609L, -27273042329621L)
        }, new GeometryXmlWriter.CellItem[]
        {
            new GeometryXmlWriter.CellItem(false, 27273042316901L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329613L, -27273042329609L)
        }, new GeometryPath[]
        {
            new GeometryPath(new ByteKind[]
            {
                (ByteKind)1,
                (ByteKind)2,
                (ByteKind)2,
                (ByteKind)2,
                (ByteKind)2,
                (ByteKind)2,
                (ByteKind)2,
                (ByteKind)2,
                (ByteKind)0
            }, new long[]
            {
                -27273042329608L,
                -27273042329613L,
                -27273042329613L,
                -27273042329609L,
                -27273042329614L,
                -27273042329609L,
                -27273042329610L,
                -27273042329613L,
                -27273042329610L,
                -27273042329615L,
                -27273042329614L,
                -27273042329611L,
                -27273042329613L,
                -27273042329611L,
                -27273042329608L,
                -27273042329615L
            }, 0L, 0L, (ByteFlag)1, true, true)
        }, new GeometryXmlWriter.LinkItem(-27273042329616L, -27273042329616L), new GeometryXmlWriter.LinkItem(-27273042329617L, -27273042329618L));
    }
}
