/// <summary>
/// Builds a GeometryXmlWriter with no ShapeAdjust defaults, fourteen PackedField entries, two
/// AdjustItem entries, a null CellItem group, one GeometryPath and two LinkItem values.
/// </summary>
internal class TwoHandleShapeBuilder
{
    /// <summary>
    /// Each call creates new arrays and a new writer and reads no fields or arguments.
    /// </summary>
    public static GeometryXmlWriter BuildTwoHandleGeometry()
    {
        // All fourteen b calls below receive this one local, so changing it changes the integer
        // passed for every PackedField at once.
        int fine = 8;
        // Only the last four PackedField entries have flag: true. The first two entries share code
        // 0, the first operand -27273042329602 and the third operand 48, and differ only in 49
        // versus 10. The path's kinds 1, 5, 5 and default take 14 values: two for kind 1 and six
        // for each kind 5, so 2 + 6 + 6 = 14. The path's first and last value pairs are the same,
        // -27273042329606 and -27273042329623. The first AdjustItem reuses that pair as its
        // opening values.
        return new GeometryXmlWriter(new Spire.Presentation.ShapeAdjust[0], new PackedField[14]
        {
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", fine), (ByteCode)(byte)0, -27273042329602L, 49L, 48L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", fine), (ByteCode)(byte)0, -27273042329602L, 10L, 48L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", fine), (ByteCode)(byte)1, -27273042329606L, 0L, -27273042329612L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", fine), (ByteCode)(byte)1, -27273042329606L, 0L, -27273042329613L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", fine), (ByteCode)(byte)1, -27273042329606L, -27273042329613L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", fine), (ByteCode)(byte)1, -27273042329606L, -27273042329612L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", fine), (ByteCode)(byte)1, -27273042329609L, 0L, -27273042329622L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", fine), (ByteCode)(byte)0, -27273042329602L, 1L, 6L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", fine), (ByteCode)(byte)0, -27273042329602L, 5L, 6L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", fine), (ByteCode)(byte)0, -27273042329603L, 2L, 3L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", fine), (ByteCode)(byte)0, -27273042329603L, 1L, 3L, flag: true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", fine), (ByteCode)(byte)0, -27273042329603L, 1L, 4L, flag: true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", fine), (ByteCode)(byte)0, -27273042329601L, 3L, 4L, flag: true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", fine), (ByteCode)(byte)0, -27273042329601L, 1L, 4L, flag: true)
        }, new GeometryXmlWriter.AdjustItem[2]
        {
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329623L, -27273042329624L),
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329625L)
        }, (GeometryXmlWriter.CellItem[])null, new GeometryPath[1]
        {
            new GeometryPath(new ByteKind[4]
            {
            (ByteKind)1,
            (ByteKind)5,
            (ByteKind)5,
            default(ByteKind)
            }, new long[14]
            {
            -27273042329606L, -27273042329623L, -27273042329616L, -27273042329618L, -27273042329617L, -27273042329623L, -27273042329606L, -27273042329611L, -27273042329614L, -27273042329623L,
            -27273042329615L, -27273042329618L, -27273042329606L, -27273042329623L
            }, 0L, 0L, (ByteFlag)(byte)1, flag: true, flag2: true)
        }, new GeometryXmlWriter.LinkItem(-27273042329619L, -27273042329623L), new GeometryXmlWriter.LinkItem(-27273042329620L, -27273042329621L));
    }
}
