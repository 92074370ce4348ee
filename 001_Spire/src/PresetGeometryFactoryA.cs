/// <summary>
/// three adj values; three adj handles; four connection sites
/// </summary>
internal partial class PresetGeometryFactoryA
{
    /// <summary>
    /// Builds and returns the preset geometry definition.
    /// </summary>
    public static GeometryXmlWriter BuildGeometry()
    {
        // Every call builds new arrays and a new writer, so nothing built here is shared between
        // calls. Each ShapeAdjust pairs a name from the same TextLineFormatCollection.b("", 3)
        // call with a default value. The defaults are tied by doubling: 5880 × 2 = 11760 and 11760
        // × 2 = 23520. Editing one of them without the others breaks that ratio.
        Spire.Presentation.ShapeAdjust[] vals = new Spire.Presentation.ShapeAdjust[]
        {
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), (long)23520L),
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), (long)5880L),
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), (long)11760L),
        };
        // Each of the 25 PackedField entries carries a name from the same b("", 3) call, a
        // ByteCode, three long operands and a flag. The first 22 entries have the flag false. The
        // last three have it true and pair -27273042329601 with the small operands 1/4, 1/2 and
        // 3/4. The operands 36745 and 73490 are related by 36745 × 2 = 73490. All three ByteCode
        // 11 entries are repeated inside gd_data, so editing or reordering one of them means
        // updating the matching CellItem too.
        PackedField[] ft_data = new PackedField[]
        {
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), (ByteCode)11, 1000L, (long)27273042316901L, 36745L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), (ByteCode)1, 0L, 0L, (long)-27273042329612L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), (ByteCode)2, 73490L, (long)-27273042329613L, 4L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), (ByteCode)0, 36745L, (long)-27273042329602L, (long)-27273042329603L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), (ByteCode)9, (long)-27273042329614L, (long)-27273042329615L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), (ByteCode)11, 1000L, (long)27273042316903L, (long)-27273042329616L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), (ByteCode)0, (long)-4L, (long)-27273042329617L, 1L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), (ByteCode)1, 73490L, (long)-27273042329618L, (long)-27273042329612L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), (ByteCode)11, 0L, (long)27273042316902L, (long)-27273042329619L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), (ByteCode)0, (long)-27273042329603L, (long)-27273042329612L, 200000L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), (ByteCode)0, (long)-27273042329603L, (long)-27273042329620L, 100000L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), (ByteCode)0, (long)-27273042329603L, (long)-27273042329617L, 100000L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), (ByteCode)0, (long)-27273042329602L, 73490L, 200000L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), (ByteCode)1, (long)-27273042329607L, 0L, (long)-27273042329621L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), (ByteCode)1, (long)-27273042329607L, (long)-27273042329621L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), (ByteCode)1, (long)-27273042329622L, (long)-27273042329623L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), (ByteCode)1, (long)-27273042329625L, 0L, (long)-27273042329627L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), (ByteCode)1, (long)-27273042329628L, 0L, (long)-27273042329623L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), (ByteCode)1, (long)-27273042329611L, 0L, (long)-27273042329629L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), (ByteCode)1, (long)-27273042329606L, 0L, (long)-27273042329624L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), (ByteCode)1, (long)-27273042329606L, (long)-27273042329624L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), (ByteCode)1, (long)-27273042329606L, 0L, (long)-27273042329623L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), (ByteCode)0, (long)-27273042329601L, 1L, 4L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), (ByteCode)0, (long)-27273042329601L, 1L, 2L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), (ByteCode)0, (long)-27273042329601L, 3L, 4L, true),
        };
        // There are four AdjustItem entries of three longs each, and only the first has 0 as its
        // third value. The last entry's first two values, -27273042329606 and -27273042329629, are
        // also the first pair of the path's coordinate array. Keeping the two identical means
        // changing both together.
        GeometryXmlWriter.AdjustItem[] ch_data = new GeometryXmlWriter.AdjustItem[]
        {
            new GeometryXmlWriter.AdjustItem((long)-27273042329632L, (long)-27273042329607L, 0L),
            new GeometryXmlWriter.AdjustItem((long)-27273042329606L, (long)-27273042329630L, (long)-27273042329634L),
            new GeometryXmlWriter.AdjustItem((long)-27273042329631L, (long)-27273042329607L, (long)-27273042329635L),
            new GeometryXmlWriter.AdjustItem((long)-27273042329606L, (long)-27273042329629L, (long)-27273042329636L),
        };
        // Each CellItem holds a flag, two triples of longs and two more longs. In each cell one
        // triple is filled and the other is all long.MaxValue. The filled triple copies a ByteCode
        // 11 PackedField with the key moved to the front. For example, the field (11, 1000,
        // 27273042316901, 36745) becomes 27273042316901, 1000, 36745 in the second triple of the
        // first cell. The field (11, 1000, 27273042316903, -27273042329616) becomes the first
        // triple of the third cell.
        GeometryXmlWriter.CellItem[] gd_data = new GeometryXmlWriter.CellItem[]
        {
            new GeometryXmlWriter.CellItem(false, (long)9223372036854775807L, (long)9223372036854775807L, (long)9223372036854775807L, (long)27273042316901L, 1000L, 36745L, (long)-27273042329608L, (long)-27273042329625L),
            new GeometryXmlWriter.CellItem(false, (long)9223372036854775807L, (long)9223372036854775807L, (long)9223372036854775807L, (long)27273042316902L, 0L, (long)-27273042329619L, (long)-27273042329610L, (long)-27273042329628L),
            new GeometryXmlWriter.CellItem(false, (long)27273042316903L, 1000L, (long)-27273042329616L, (long)9223372036854775807L, (long)9223372036854775807L, (long)9223372036854775807L, (long)-27273042329633L, (long)-27273042329609L),
        };
        // A single GeometryPath gets 11 ByteKind entries and 20 longs, followed by 0, 0, ByteFlag
        // 1, true and true. Every factory here passes the same trailing arguments. The value
        // 21600000 appears twice, as the sixth and twelfth numbers. The last eight numbers are the
        // four pairings of the two LinkItem arguments: -27273042329631/-27273042329625,
        // -27273042329632/-27273042329625, -27273042329632/-27273042329626 and
        // -27273042329631/-27273042329626.
        GeometryPath[] pl_data = new GeometryPath[]
        {
            new GeometryPath(new ByteKind[]
            {
                (ByteKind)1,
                (ByteKind)3,
                (ByteKind)0,
                (ByteKind)1,
                (ByteKind)3,
                (ByteKind)0,
                (ByteKind)1,
                (ByteKind)2,
                (ByteKind)2,
                (ByteKind)2,
                (ByteKind)0,
            },
            new long[]
            {
                -27273042329606L,
                -27273042329629L,
                -27273042329623L,
                -27273042329623L,
                -27273042329636L,
                21600000L,
                -27273042329606L,
                -27273042329630L,
                -27273042329623L,
                -27273042329623L,
                -27273042329634L,
                21600000L,
                -27273042329631L,
                -27273042329625L,
                -27273042329632L,
                -27273042329625L,
                -27273042329632L,
                -27273042329626L,
                -27273042329631L,
                -27273042329626L,
            },
            0L, 0L, (ByteFlag)1, true, true),
        };
        // The writer receives its data positionally: adjust values, fields, AdjustItems, cells and
        // paths, then two LinkItem values. The two LinkItem arguments share a type, so swapping
        // them would still compile, and their order has to be kept by hand. Their values must stay
        // in step with the last eight path coordinates, which are built from them.
        return new GeometryXmlWriter(vals, ft_data, ch_data, gd_data, pl_data, new GeometryXmlWriter.LinkItem((long)-27273042329631L, (long)-27273042329625L), new GeometryXmlWriter.LinkItem((long)-27273042329632L, (long)-27273042329626L));
    }
}
