/*
 * Creates a fresh GeometryXmlWriter from constant tables: one ShapeAdjust entry, twenty-two packed
 * fields, six adjust items, one cell item and one path of five kinds. It has the longest field
 * list of these factories and is the only one with a ByteCode 2 field. As in the Frame factory,
 * its cell item restates the operands of a ByteCode 11 field.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

/// <summary>
/// Holds no fields; the static method below is its only member.
/// </summary>
internal class RoundedRectGeometryFactory
{
    /// <summary>
    /// The packed fields include two with ByteCode 11, and only the last four fields are flagged
    /// true. The seventh field carries the small literals 1 and 2 like the flagged ones but is
    /// flagged false, and the tenth has the literal 5 as its first operand. Unlike the large
    /// negative values, these small literals do not recur in the other tables.
    /// </summary>
    public static GeometryXmlWriter CreateRoundedRectGeometry()
    {
        // The value 0 is passed to every b call here, both for the ShapeAdjust entry (value 25000)
        // and for all twenty-two packed fields.
        int key = 0;
        // The CellItem (27273042316901, 0, -27273042329612) mirrors the second packed field (0,
        // 27273042316901, -27273042329612) with its first two operands swapped. The cell's last
        // two values equal the path's second pair. The two link items start with -27273042329623
        // and -27273042329624, which are the last operands of the fourteenth and fifteenth packed
        // fields. The path's eight values form four pairs for kinds 1, 2, 2, 2, followed by the
        // closing kind 0.
        return new GeometryXmlWriter(new ShapeAdjust[]
        {
            new ShapeAdjust(TextLineFormatCollection.b("", key), 25000L)
        }, new PackedField[]
        {
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, 100000L, -27273042329602L, -27273042329604L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)11, 0L, 27273042316901L, -27273042329612L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, -27273042329604L, -27273042329613L, 200000L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, -27273042329604L, -27273042329613L, 100000L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)1, -27273042329610L, 0L, -27273042329614L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)1, -27273042329610L, 0L, -27273042329615L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, -27273042329617L, 1L, 2L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)1, -27273042329610L, 0L, -27273042329618L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, -27273042329630L, -27273042329613L, -27273042329612L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, 5L, -27273042329613L, -27273042329612L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)2, 1L, -27273042329621L, 12L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, -27273042329622L, -27273042329602L, 1L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, -27273042329622L, -27273042329603L, 1L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)1, -27273042329610L, 0L, -27273042329623L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)1, -27273042329611L, 0L, -27273042329624L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, -27273042329603L, -27273042329606L, -27273042329615L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)11, 0L, -27273042329627L, -27273042329603L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)1, -27273042329611L, 0L, -27273042329628L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, -27273042329602L, 1L, 2L, true),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, -27273042329601L, 3L, 4L, true),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, -27273042329601L, 1L, 4L, true),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, -27273042329601L, 1L, 2L, true)
        }, new GeometryXmlWriter.AdjustItem[]
        {
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329629L, -27273042329631L),
            new GeometryXmlWriter.AdjustItem(-27273042329619L, -27273042329609L, -27273042329631L),
            new GeometryXmlWriter.AdjustItem(-27273042329616L, -27273042329607L, 0L),
            new GeometryXmlWriter.AdjustItem(-27273042329618L, -27273042329611L, -27273042329632L),
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329628L, -27273042329632L),
            new GeometryXmlWriter.AdjustItem(-27273042329614L, -27273042329607L, -27273042329633L)
        }, new GeometryXmlWriter.CellItem[]
        {
            new GeometryXmlWriter.CellItem(false, 27273042316901L, 0L, -27273042329612L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329615L, -27273042329609L)
        }, new GeometryPath[]
        {
            new GeometryPath(new ByteKind[]
            {
                (ByteKind)1,
                (ByteKind)2,
                (ByteKind)2,
                (ByteKind)2,
                (ByteKind)0
            }, new long[]
            {
                -27273042329608L,
                -27273042329611L,
                -27273042329615L,
                -27273042329609L,
                -27273042329610L,
                -27273042329609L,
                -27273042329617L,
                -27273042329611L
            }, 0L, 0L, (ByteFlag)1, true, true)
        }, new GeometryXmlWriter.LinkItem(-27273042329623L, -27273042329624L), new GeometryXmlWriter.LinkItem(-27273042329625L, -27273042329626L));
    }
}
