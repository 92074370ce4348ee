/// <summary>
/// Builds a four-path shape description from literal tables, with no ShapeAdjust entries,
/// twenty-two PackedField entries, four AdjustItem entries, no CellItem table and two LinkItem
/// values, all handed to one GeometryXmlWriter constructor. The paths reuse each other's points.
/// The first path holds two closed outlines, which reappear on their own as the fourth and second
/// paths. The third path retraces the second outline in reverse before adding three more point
/// pairs. Each call allocates new arrays and keeps no state, so an edit to a shared point has to be
/// repeated in every path that holds it.
/// </summary>
internal class QuadPathGeometryFactory
{
    public static GeometryXmlWriter CreateQuadPathGeometry()
    {
        Spire.Presentation.ShapeAdjust[] array = new Spire.Presentation.ShapeAdjust[0];
        // The ByteCode 1 entries that follow come in mirrored couples, such as (-...607, 0,
        // -...612) and (-...607, -...612, 0). Entries seven to twelve all use -...617 with the
        // pairs 1 and 8, 5 and 16, 5 and 8, 11 and 16, 3 and 4, then 7 and 8. Entries thirteen to
        // nineteen are ByteCode 1 with 0 as their third value, first on -...613 and then on
        // -...615. The last three have flag true and match the two-path factory's closing trio.
        PackedField[] array2 = new PackedField[22]
        {
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)0, -27273042329604L, 3L, 8L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)1, -27273042329607L, 0L, -27273042329612L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)1, -27273042329607L, -27273042329612L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)1, -27273042329606L, 0L, -27273042329612L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)1, -27273042329606L, -27273042329612L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)0, -27273042329604L, 3L, 4L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)0, -27273042329617L, 1L, 8L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)0, -27273042329617L, 5L, 16L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)0, -27273042329617L, 5L, 8L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)0, -27273042329617L, 11L, 16L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)0, -27273042329617L, 3L, 4L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)0, -27273042329617L, 7L, 8L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)1, -27273042329613L, -27273042329618L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)1, -27273042329613L, -27273042329619L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)1, -27273042329613L, -27273042329621L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)1, -27273042329613L, -27273042329623L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)1, -27273042329615L, -27273042329619L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)1, -27273042329615L, -27273042329620L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)1, -27273042329615L, -27273042329622L, 0L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)0, -27273042329601L, 1L, 4L, flag: true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)0, -27273042329601L, 1L, 2L, flag: true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), (ByteCode)0, -27273042329601L, 3L, 4L, flag: true)
        };
        // The first item has 0 as its third value, and the other three carry the constants ending
        // 631, 632 and 633.
        GeometryXmlWriter.AdjustItem[] array3 = new GeometryXmlWriter.AdjustItem[4]
        {
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L),
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329631L),
            new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329632L),
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329633L)
        };
        GeometryPath[] array4 = new GeometryPath[4];
        // This path holds two closed outlines. Kinds 1, 2, 2, 2, 0 take the first four points (8
        // values), and kinds 1, 2, 2, 2, 2, 2, 0 take the next six (12 values), so 4 + 6 = 10
        // pairs gives 20 values. The first outline's corners combine the LinkItem constants
        // -...608, -...609, -...610 and -...611. Both flags are false and ByteFlag is 1.
        array4[0] = new GeometryPath(new ByteKind[12]
        {
            (ByteKind)1,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)0,
            (ByteKind)1,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)0
        }, new long[20]
        {
            -27273042329608L, -27273042329609L, -27273042329610L, -27273042329609L, -27273042329610L, -27273042329611L, -27273042329608L, -27273042329611L, -27273042329615L, -27273042329625L,
            -27273042329615L, -27273042329626L, -27273042329628L, -27273042329626L, -27273042329629L, -27273042329614L, -27273042329629L, -27273042329613L, -27273042329628L, -27273042329625L
        }, 0L, 0L, (ByteFlag)1, flag: false, flag2: false);
        // Its twelve values copy values 9 to 20 of the first path exactly, so the second outline
        // appears again on its own here, with ByteFlag 4.
        array4[1] = new GeometryPath(new ByteKind[7]
        {
            (ByteKind)1,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)0
        }, new long[12]
        {
            -27273042329615L, -27273042329625L, -27273042329615L, -27273042329626L, -27273042329628L, -27273042329626L, -27273042329629L, -27273042329614L, -27273042329629L, -27273042329613L,
            -27273042329628L, -27273042329625L
        }, 0L, 0L, (ByteFlag)4, flag: false, flag2: false);
        // It starts at the second path's first point, (-...615, -...625), and visits the other
        // five points of that outline in reverse order before the closing 0. Three kind 1 and kind
        // 2 pairs then add points whose first values step from -...630 to -...616, with no closing
        // 0 after them. That makes 12 pairs in all, giving 24 values.
        array4[2] = new GeometryPath(new ByteKind[13]
        {
            (ByteKind)1,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)0,
            (ByteKind)1,
            (ByteKind)2,
            (ByteKind)1,
            (ByteKind)2,
            (ByteKind)1,
            (ByteKind)2
        }, new long[24]
        {
            -27273042329615L, -27273042329625L, -27273042329628L, -27273042329625L, -27273042329629L, -27273042329613L, -27273042329629L, -27273042329614L, -27273042329628L, -27273042329626L,
            -27273042329615L, -27273042329626L, -27273042329630L, -27273042329625L, -27273042329616L, -27273042329624L, -27273042329630L, -27273042329607L, -27273042329616L, -27273042329607L,
            -27273042329630L, -27273042329626L, -27273042329616L, -27273042329627L
        }, 0L, 0L, (ByteFlag)0, flag: true, flag2: false);
        // It repeats the first outline of the first path: four points pairing -...608 or -...610
        // with -...609 or -...611. ByteFlag is 0 and both flags are true.
        array4[3] = new GeometryPath(new ByteKind[5]
        {
            (ByteKind)1,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)0
        }, new long[8]
        {
            -27273042329608L, -27273042329609L, -27273042329610L, -27273042329609L, -27273042329610L, -27273042329611L, -27273042329608L, -27273042329611L
        }, 0L, 0L, (ByteFlag)0, flag: true, flag2: true);
        // The LinkItem values (-...608, -...609) and (-...610, -...611) are the first and third
        // points of the fourth path.
        return new GeometryXmlWriter(array, array2, array3, null, array4, new GeometryXmlWriter.LinkItem(-27273042329608L, -27273042329609L), new GeometryXmlWriter.LinkItem(-27273042329610L, -27273042329611L));
    }
}
