/// <summary>
/// Builds a GeometryXmlWriter from constant tables in one constructor call. It passes four named
/// adjust values with defaults 25000, 25000, 25000 and 64977, twenty-two PackedField entries, four
/// AdjustItem entries, four CellItem entries, one twelve-step GeometryPath and two LinkItem values.
/// Every name is produced by TextLineFormatCollection.b from an empty string with key 12, the same
/// key PresetGeometryBuilderFour uses. The PackedField entries use only codes 0, 1, 2 and 11, and
/// each of the four code-11 entries is mirrored by exactly one CellItem. Every path value is a
/// large negative constant, and the two size arguments after the values are 0 and 0.
/// </summary>
internal class PresetGeometryBuilderTwo3
{
    /// <summary>
    /// Takes no arguments and reads no fields. Every call rebuilds all arrays and adjust objects
    /// before handing them to the constructor.
    /// </summary>
    public static GeometryXmlWriter Build()
    {
        // Passed to each TextLineFormatCollection.b call, including the four that name the
        // ShapeAdjust entries, always with the same empty first argument.
        int nameKey = 12;
        // Each code-11 PackedField has operands 0, X and Y, and exactly one CellItem holds X, 0,
        // Y. The values 27273042316901 and 27273042316902 sit in the second triple of the first
        // two CellItems, and 27273042316903 and 27273042316904 in the first triple of the last
        // two. Long.MaxValue fills the other triple each time, and editing one side without the
        // other leaves them out of step. The path's kinds are 1, ten 2s and 0, matching its
        // twenty-two values at two per kind 1 or 2 entry: 11 × 2 = 22. Only the last three
        // PackedField entries are flagged true.
        GeometryXmlWriter geometry = new GeometryXmlWriter(new Spire.Presentation.ShapeAdjust[4]
         {
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), 25000L),
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), 25000L),
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), 25000L),
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), 64977L)
         }, new PackedField[22]
        {
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, 50000L, -27273042329603L, -27273042329604L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)11, 0L, 27273042316902L, -27273042329612L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329613L, 2L, 1L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)11, 0L, 27273042316901L, -27273042329614L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, 100000L, -27273042329602L, -27273042329604L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)11, 0L, 27273042316903L, -27273042329616L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329617L, -27273042329604L, -27273042329602L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)1, 100000L, 0L, -27273042329618L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)11, 0L, 27273042316904L, -27273042329619L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329604L, -27273042329613L, 100000L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329604L, -27273042329615L, 200000L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)1, -27273042329607L, 0L, -27273042329621L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)1, -27273042329607L, 0L, -27273042329622L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)1, -27273042329607L, -27273042329622L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)1, -27273042329607L, -27273042329621L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329604L, -27273042329617L, 100000L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329602L, -27273042329620L, 100000L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)1, -27273042329610L, 0L, -27273042329628L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)2, -27273042329629L, -27273042329610L, 2L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329601L, 3L, 4L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329601L, 1L, 2L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329601L, 1L, 4L, true)
        }, new GeometryXmlWriter.AdjustItem[4]
        {
            new GeometryXmlWriter.AdjustItem(-27273042329630L, -27273042329609L, -27273042329631L),
            new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329632L),
            new GeometryXmlWriter.AdjustItem(-27273042329630L, -27273042329611L, -27273042329633L),
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L)
        }, new GeometryXmlWriter.CellItem[4]
        {
            new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, -27273042329614L, -27273042329627L, -27273042329624L),
            new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, 0L, -27273042329612L, -27273042329608L, -27273042329623L),
            new GeometryXmlWriter.CellItem(false, 27273042316903L, 0L, -27273042329616L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329627L, -27273042329609L),
            new GeometryXmlWriter.CellItem(false, 27273042316904L, 0L, -27273042329619L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329629L, -27273042329611L)
        }, new GeometryPath[1]
        {
            new GeometryPath(new ByteKind[12]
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
                (ByteKind)0
            }, new long[22]
            {
                -27273042329608L,
                -27273042329607L,
                -27273042329627L,
                -27273042329623L,
                -27273042329627L,
                -27273042329624L,
                -27273042329629L,
                -27273042329624L,
                -27273042329629L,
                -27273042329609L,
                -27273042329610L,
                -27273042329609L,
                -27273042329610L,
                -27273042329611L,
                -27273042329629L,
                -27273042329611L,
                -27273042329629L,
                -27273042329625L,
                -27273042329627L,
                -27273042329625L,
                -27273042329627L,
                -27273042329626L
            }, 0L, 0L, (ByteFlag)1, true, true)
        }, new GeometryXmlWriter.LinkItem(-27273042329629L, -27273042329609L), new GeometryXmlWriter.LinkItem(-27273042329610L, -27273042329611L));
        // Returned as constructed; no step here reads, checks or changes the tables, and the
        // fourth AdjustItem is the only one with 0 as its third argument.
        return geometry;
    }
}
