/// <summary>
/// Builds a shape description with no ShapeAdjust entries, eleven PackedField entries, four
/// AdjustItem entries, no CellItem table and two GeometryPath objects whose coordinates are plain
/// literal numbers. It then passes them, with two LinkItem values, to one GeometryXmlWriter
/// constructor. Each call allocates fresh arrays and keeps no state.
/// </summary>
internal class DualPathGeometryFactory
{
    public static GeometryXmlWriter CreateDualPathGeometry()
    {
        // An empty array, not null, is passed for the adjust values.
        Spire.Presentation.ShapeAdjust[] array = new Spire.Presentation.ShapeAdjust[0];
        // The first eight entries alternate between the operands -...602 and -...603, and each
        // pairs a value with 21600, for example 2977 with 21600 in the first entry. The last three
        // have flag true and carry the pairs 1 and 4, 1 and 2, then 3 and 4 on the shared operand
        // -...601.
        PackedField[] array2 = new PackedField[11]
        {
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (ByteCode)0, -27273042329602L, 2977L, 21600L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (ByteCode)0, -27273042329603L, 3262L, 21600L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (ByteCode)0, -27273042329602L, 17087L, 21600L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (ByteCode)0, -27273042329603L, 17337L, 21600L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (ByteCode)0, -27273042329602L, 67L, 21600L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (ByteCode)0, -27273042329603L, 21577L, 21600L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (ByteCode)0, -27273042329602L, 21582L, 21600L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (ByteCode)0, -27273042329603L, 1235L, 21600L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (ByteCode)0, -27273042329601L, 1L, 4L, flag: true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (ByteCode)0, -27273042329601L, 1L, 2L, flag: true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (ByteCode)0, -27273042329601L, 3L, 4L, flag: true)
        };
        // Only the first item has 0 as its third value; the other three carry the constants ending
        // 620, 621 and 622.
        GeometryXmlWriter.AdjustItem[] array3 = new GeometryXmlWriter.AdjustItem[4]
        {
            new GeometryXmlWriter.AdjustItem(-27273042329618L, -27273042329607L, 0L),
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329617L, -27273042329620L),
            new GeometryXmlWriter.AdjustItem(-27273042329616L, -27273042329607L, -27273042329621L),
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329619L, -27273042329622L)
        };
        GeometryPath[] array4 = new GeometryPath[2];
        // This path has a kind 1, eleven kind 3 entries and a closing 0. Its 46 values split as 2
        // for the kind 1 entry and 4 for each kind 3 entry (2 + 11 × 4 = 46), so inserting a kind
        // 3 entry means adding four values. The two 43200 values after the array are twice the
        // 21600 used in the PackedField entries.
        array4[0] = new GeometryPath(new ByteKind[13]
        {
            (ByteKind)1,
            (ByteKind)3,
            (ByteKind)3,
            (ByteKind)3,
            (ByteKind)3,
            (ByteKind)3,
            (ByteKind)3,
            (ByteKind)3,
            (ByteKind)3,
            (ByteKind)3,
            (ByteKind)3,
            (ByteKind)3,
            (ByteKind)0
        }, new long[46]
        {
            3900L, 14370L, 6753L, 9190L, -11429249L, 7426832L, 5333L, 7267L, -8646143L, 5396714L,
            4365L, 5945L, -8748475L, 5983381L, 4857L, 6595L, -7859164L, 7034504L, 5333L, 7273L,
            -4722533L, 6541615L, 6775L, 9220L, -2776035L, 7816140L, 5785L, 7867L, 37501L, 6842000L,
            6752L, 9215L, 1347096L, 6910353L, 7720L, 10543L, 3974558L, 4542661L, 4360L, 5918L,
            -16496525L, 8804134L, 4345L, 5945L, -14809710L, 9151131L
        }, 43200L, 43200L, (ByteFlag)1, flag: true, flag2: true);
        // Eleven kind 1 and eleven kind 3 entries alternate here with no closing 0, giving 11 × 2
        // + 11 × 4 = 66 values. Unlike the first path, this one passes ByteFlag 0 and false as its
        // last flag.
        array4[1] = new GeometryPath(new ByteKind[22]
        {
            (ByteKind)1,
            (ByteKind)3,
            (ByteKind)1,
            (ByteKind)3,
            (ByteKind)1,
            (ByteKind)3,
            (ByteKind)1,
            (ByteKind)3,
            (ByteKind)1,
            (ByteKind)3,
            (ByteKind)1,
            (ByteKind)3,
            (ByteKind)1,
            (ByteKind)3,
            (ByteKind)1,
            (ByteKind)3,
            (ByteKind)1,
            (ByteKind)3,
            (ByteKind)1,
            (ByteKind)3,
            (ByteKind)1,
            (ByteKind)3
        }, new long[66]
        {
            4693L, 26177L, 4345L, 5945L, 5204520L, 1585770L, 6928L, 34899L, 4360L, 5918L,
            4416628L, 686848L, 16478L, 39090L, 6752L, 9215L, 8257449L, 844866L, 28827L, 34751L,
            6752L, 9215L, 387196L, 959901L, 34129L, 22954L, 5785L, 7867L, -4217541L, 4255042L,
            41798L, 15354L, 5333L, 7273L, 1819082L, 1665090L, 38324L, 5426L, 4857L, 6595L,
            -824660L, 891534L, 29078L, 3952L, 4857L, 6595L, -8950887L, 1091722L, 22141L, 4720L,
            4365L, 5945L, -9809656L, 1061181L, 14000L, 5192L, 6753L, 9190L, -4002417L, 739161L,
            4127L, 15789L, 6753L, 9190L, 9459261L, 711490L
        }, 43200L, 43200L, (ByteFlag)0, flag: true, flag2: false);
        // Null fills the CellItem slot, as no CellItem array is built. The LinkItem values use the
        // constants ending 612 to 615, none of which appear in either path.
        return new GeometryXmlWriter(array, array2, array3, null, array4, new GeometryXmlWriter.LinkItem(-27273042329612L, -27273042329613L), new GeometryXmlWriter.LinkItem(-27273042329614L, -27273042329615L));
    }
}
