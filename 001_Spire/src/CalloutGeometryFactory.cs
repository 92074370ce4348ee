/*
 * Creates a new GeometryXmlWriter from literal tables in the same constructor order as the other
 * factories, but with two ShapeAdjust entries and a single path of six kinds. The constructor
 * receives, in order, the adjust entries, the packed fields, the adjust items, a null cell array,
 * the path array and two link items. Nothing is cached, so each call returns a separately built
 * writer.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

/// <summary>
/// Exposes one static method and holds no state.
/// </summary>
internal class CalloutGeometryFactory
{
    /// <summary>
    /// The tables are two ShapeAdjust entries, nineteen packed fields and six adjust items. Only
    /// the last five fields are flagged true. The ByteCode 7 and ByteCode 13 fields come in two
    /// pairs whose operands match except for the literal 1080000 or 18360000.
    /// </summary>
    public static GeometryXmlWriter CreateCalloutGeometry()
    {
        // Passed to every b call in this method, covering both ShapeAdjust entries and all
        // nineteen packed fields.
        int key = 11;
        // The two ShapeAdjust values are 105146 and 110557. The packed fields use both
        // 27273042316901 and 27273042316902 as operands, whereas the one-entry Frame and
        // RoundedRect factories use only the first. The path's ten values split into five pairs
        // for its five non-zero kinds. The first link item reuses -27273042329620 from the path's
        // last pair, and the second link item repeats the path's fourth pair exactly.
        return new GeometryXmlWriter(new ShapeAdjust[]
        {
            new ShapeAdjust(TextLineFormatCollection.b("", key), 105146L),
            new ShapeAdjust(TextLineFormatCollection.b("", key), 110557L)
        }, new PackedField[]
        {
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, -27273042329626L, 27273042316901L, 100000L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, -27273042329627L, 27273042316902L, 100000L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, -27273042329607L, 27273042316902L, 100000L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)7, -27273042329612L, 1080000L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)7, -27273042329612L, 18360000L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)13, -27273042329613L, 1080000L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)13, -27273042329613L, 18360000L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)1, -27273042329606L, 0L, -27273042329615L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)1, -27273042329606L, 0L, -27273042329616L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)1, -27273042329606L, -27273042329616L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)1, -27273042329606L, -27273042329615L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)1, -27273042329614L, 0L, -27273042329617L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)1, -27273042329614L, 0L, -27273042329618L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, -27273042329623L, -27273042329616L, -27273042329615L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, -27273042329602L, 1L, 2L, true),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, -27273042329603L, 1L, 2L, true),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, -27273042329601L, 3L, 4L, true),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, -27273042329601L, 1L, 2L, true),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, -27273042329601L, 1L, 4L, true)
        }, new GeometryXmlWriter.AdjustItem[]
        {
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329628L),
            new GeometryXmlWriter.AdjustItem(-27273042329619L, -27273042329623L, -27273042329629L),
            new GeometryXmlWriter.AdjustItem(-27273042329620L, -27273042329624L, -27273042329630L),
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329630L),
            new GeometryXmlWriter.AdjustItem(-27273042329621L, -27273042329624L, -27273042329630L),
            new GeometryXmlWriter.AdjustItem(-27273042329622L, -27273042329623L, 0L)
        }, (GeometryXmlWriter.CellItem[])null, new GeometryPath[]
        {
            new GeometryPath(new ByteKind[]
            {
                (ByteKind)1,
                (ByteKind)2,
                (ByteKind)2,
                (ByteKind)2,
                (ByteKind)2,
                (ByteKind)0
            }, new long[]
            {
                -27273042329619L,
                -27273042329623L,
                -27273042329606L,
                -27273042329609L,
                -27273042329622L,
                -27273042329623L,
                -27273042329621L,
                -27273042329624L,
                -27273042329620L,
                -27273042329624L
            }, 0L, 0L, (ByteFlag)1, true, true)
        }, new GeometryXmlWriter.LinkItem(-27273042329620L, -27273042329625L), new GeometryXmlWriter.LinkItem(-27273042329621L, -27273042329624L));
    }
}
