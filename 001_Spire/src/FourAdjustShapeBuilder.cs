/// <summary>
/// Builds one fixed geometry description and hands it to a GeometryXmlWriter in a single
/// constructor call, reading no input and sharing nothing between calls. The data goes in as six
/// groups in a fixed order: four ShapeAdjust defaults, twenty-four PackedField entries, four
/// AdjustItem entries, four CellItem entries, one GeometryPath and two LinkItem values. Entries in
/// different groups are tied together by repeated large literals rather than by position, so a
/// value edited in one array usually has matching occurrences elsewhere. Every b call in the method
/// passes the same integer, 0.
/// </summary>
internal class FourAdjustShapeBuilder
{
    /// <summary>
    /// Static, with no fields or parameters, so each call evaluates the whole expression again and
    /// returns a new writer built from new arrays. The four positive values 27273042316901 to
    /// 27273042316904 each appear once as the second operand of a code-11 PackedField and once in a
    /// CellItem, where the order becomes value, 0, third operand. For example, the field (0,
    /// 27273042316901, -27273042329614) reappears in the first CellItem's data group as
    /// 27273042316901, 0, -27273042329614. Editing one side without the other breaks that match, so
    /// both should be changed together.
    /// </summary>
    public static GeometryXmlWriter BuildFourAdjustGeometry()
    {
            // Three of the ShapeAdjust defaults are 25000 and the fourth is 48123. Among the
            // PackedField entries, only the last four carry flag: true, all with code 0 and small
            // literal operand pairs (1, 2), (3, 4), (1, 2) and (1, 4); the other twenty use only
            // codes 0, 1 and 11. In each CellItem, long.MaxValue fills one of the two three-value
            // groups while the other holds data: the first two cells carry data in the second
            // group and the last two in the first. Only the fourth AdjustItem has 0 as its third
            // value. The path's 19 kinds are one kind 1, seventeen kind 2 and a closing default,
            // against 36 values: two per non-default kind.
            return new GeometryXmlWriter(new Spire.Presentation.ShapeAdjust[4]
            {
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0), 25000L),
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0), 25000L),
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0), 25000L),
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0), 48123L)
            }, new PackedField[24]
            {
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0), (ByteCode)(byte)0, 50000L, -27273042329603L, -27273042329604L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0), (ByteCode)(byte)11, 0L, 27273042316902L, -27273042329612L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0), (ByteCode)(byte)0, -27273042329613L, 2L, 1L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0), (ByteCode)(byte)11, 0L, 27273042316901L, -27273042329614L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0), (ByteCode)(byte)0, 50000L, -27273042329602L, -27273042329604L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0), (ByteCode)(byte)11, 0L, 27273042316903L, -27273042329616L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0), (ByteCode)(byte)0, -27273042329617L, -27273042329604L, -27273042329632L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0), (ByteCode)(byte)1, 100000L, 0L, -27273042329618L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0), (ByteCode)(byte)11, 0L, 27273042316904L, -27273042329619L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0), (ByteCode)(byte)0, -27273042329604L, -27273042329613L, 100000L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0), (ByteCode)(byte)0, -27273042329604L, -27273042329615L, 200000L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0), (ByteCode)(byte)1, -27273042329607L, 0L, -27273042329621L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0), (ByteCode)(byte)1, -27273042329607L, 0L, -27273042329622L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0), (ByteCode)(byte)1, -27273042329607L, -27273042329622L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0), (ByteCode)(byte)1, -27273042329607L, -27273042329621L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0), (ByteCode)(byte)0, -27273042329604L, -27273042329617L, 100000L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0), (ByteCode)(byte)1, -27273042329610L, 0L, -27273042329627L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0), (ByteCode)(byte)0, -27273042329602L, -27273042329620L, 200000L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0), (ByteCode)(byte)1, -27273042329606L, 0L, -27273042329629L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0), (ByteCode)(byte)1, -27273042329606L, -27273042329629L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0), (ByteCode)(byte)0, -27273042329602L, 1L, 2L, flag: true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0), (ByteCode)(byte)0, -27273042329601L, 3L, 4L, flag: true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0), (ByteCode)(byte)0, -27273042329601L, 1L, 2L, flag: true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0), (ByteCode)(byte)0, -27273042329601L, 1L, 4L, flag: true)
            }, new GeometryXmlWriter.AdjustItem[4]
            {
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329633L),
            new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329634L),
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329635L),
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L)
            }, new GeometryXmlWriter.CellItem[4]
            {
            new GeometryXmlWriter.CellItem(flag: false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, -27273042329614L, -27273042329627L, -27273042329624L),
            new GeometryXmlWriter.CellItem(flag: false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, 0L, -27273042329612L, -27273042329608L, -27273042329623L),
            new GeometryXmlWriter.CellItem(flag: false, 27273042316903L, 0L, -27273042329616L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329627L, -27273042329609L),
            new GeometryXmlWriter.CellItem(flag: false, 27273042316904L, 0L, -27273042329619L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329630L, -27273042329611L)
            }, new GeometryPath[1]
            {
            new GeometryPath(new ByteKind[19]
            {
            (ByteKind)1,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)2,
            default(ByteKind)
            }, new long[36]
            {
            -27273042329608L, -27273042329607L, -27273042329627L, -27273042329623L, -27273042329627L, -27273042329624L, -27273042329630L, -27273042329624L, -27273042329630L, -27273042329609L,
            -27273042329631L, -27273042329609L, -27273042329631L, -27273042329624L, -27273042329628L, -27273042329624L, -27273042329628L, -27273042329623L, -27273042329610L, -27273042329607L,
            -27273042329628L, -27273042329626L, -27273042329628L, -27273042329625L, -27273042329631L, -27273042329625L, -27273042329631L, -27273042329611L, -27273042329630L, -27273042329611L,
            -27273042329630L, -27273042329625L, -27273042329627L, -27273042329625L, -27273042329627L, -27273042329626L
            }, 0L, 0L, (ByteFlag)(byte)1, flag: true, flag2: true)
            }, new GeometryXmlWriter.LinkItem(-27273042329630L, -27273042329609L), new GeometryXmlWriter.LinkItem(-27273042329631L, -27273042329611L));
    }
}
