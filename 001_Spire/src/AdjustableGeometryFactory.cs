/// <summary>
/// Builds one fixed shape description from literal tables and passes them, in this order, to a
/// single GeometryXmlWriter constructor: three ShapeAdjust entries, nineteen PackedField entries,
/// six AdjustItem entries, three CellItem entries, one GeometryPath and two LinkItem values.
/// Nothing is cached, and each call allocates new arrays, so no two returned objects share one. The
/// tables are tied together by repeated long constants, so changing a constant in one table means
/// finding every place it recurs.
/// </summary>
internal class AdjustableGeometryFactory
{
    public static GeometryXmlWriter CreateAdjustableGeometry()
    {
        Spire.Presentation.ShapeAdjust[] array = new Spire.Presentation.ShapeAdjust[3]
        {
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), 25000L),
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), 25000L),
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), 25000L)
        };
        // The first three entries pair ByteCode 11 with the positive constants ending 901, 902 and
        // 903 and the values 0 and 50000. Those constants, again followed by 0 and 50000, reappear
        // in the three CellItem entries, so both tables have to be edited together. The last three
        // entries are the only ones with flag true. They carry the number pairs 3 and 4, 1 and 2,
        // then 1 and 4, which is the reverse of the order the other factories use.
        PackedField[] array2 = new PackedField[19]
        {
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)11, 0L, 27273042316901L, 50000L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)11, 0L, 27273042316902L, 50000L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)11, 0L, 27273042316903L, 50000L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)0, -27273042329604L, -27273042329614L, 100000L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)0, -27273042329604L, -27273042329613L, 50000L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)1, -27273042329610L, 0L, -27273042329616L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)0, -27273042329604L, -27273042329613L, 100000L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)1, -27273042329610L, 0L, -27273042329618L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)0, -27273042329604L, -27273042329612L, 200000L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)1, -27273042329619L, 0L, -27273042329620L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)1, -27273042329619L, -27273042329620L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)0, -27273042329604L, -27273042329612L, 100000L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)1, -27273042329611L, 0L, -27273042329623L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)0, -27273042329622L, 1L, 2L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)2, -27273042329624L, -27273042329611L, 2L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)2, -27273042329615L, -27273042329611L, 2L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)0, -27273042329601L, 3L, 4L, flag: true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)0, -27273042329601L, 1L, 2L, flag: true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)0, -27273042329601L, 1L, 4L, flag: true)
        };
        // Four items carry a negative constant as their third value and the last two carry 0. The
        // first pairs (-...619, -...609), (-...617, -...615) and (-...610, -...615) also occur as
        // points of the path below.
        GeometryXmlWriter.AdjustItem[] array3 = new GeometryXmlWriter.AdjustItem[6]
        {
            new GeometryXmlWriter.AdjustItem(-27273042329619L, -27273042329609L, -27273042329628L),
            new GeometryXmlWriter.AdjustItem(-27273042329617L, -27273042329615L, -27273042329629L),
            new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329626L, -27273042329629L),
            new GeometryXmlWriter.AdjustItem(-27273042329625L, -27273042329611L, -27273042329630L),
            new GeometryXmlWriter.AdjustItem(-27273042329622L, -27273042329627L, 0L),
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329615L, 0L)
        };
        // Each item fills one of its two triples with a positive constant followed by 0 and 50000,
        // and sets every slot of the other triple to long.MaxValue. Items one and three use the
        // second triple, and item two uses the first. The closing pair of item one, (-...608,
        // -...624), is the path's starting point, and that of item three, (-...621, -...615), is
        // the path's third point.
        GeometryXmlWriter.CellItem[] array4 = new GeometryXmlWriter.CellItem[3]
        {
            new GeometryXmlWriter.CellItem(flag: false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 50000L, -27273042329608L, -27273042329624L),
            new GeometryXmlWriter.CellItem(flag: false, 27273042316902L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329617L, -27273042329609L),
            new GeometryXmlWriter.CellItem(flag: false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316903L, 0L, 50000L, -27273042329621L, -27273042329615L)
        };
        GeometryPath[] array5 = new GeometryPath[1];
        // The path has one kind 1, eight kind 2 and a closing 0, and its 18 values form nine
        // pairs, one for each kind other than 0. Adding or removing a kind needs the matching pair
        // added or removed to keep that count.
        array5[0] = new GeometryPath(new ByteKind[10]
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
            (ByteKind)0
        }, new long[18]
        {
            -27273042329608L, -27273042329624L, -27273042329621L, -27273042329624L, -27273042329621L, -27273042329615L, -27273042329617L, -27273042329615L, -27273042329619L, -27273042329609L,
            -27273042329610L, -27273042329615L, -27273042329622L, -27273042329615L, -27273042329622L, -27273042329611L, -27273042329608L, -27273042329611L
        }, 0L, 0L, (ByteFlag)1, flag: true, flag2: true);
        // The LinkItem values reuse path points: (-...608, -...624) is where the path starts, and
        // (-...622, -...611) is its eighth point.
        return new GeometryXmlWriter(array, array2, array3, array4, array5, new GeometryXmlWriter.LinkItem(-27273042329608L, -27273042329624L), new GeometryXmlWriter.LinkItem(-27273042329622L, -27273042329611L));
    }
}
