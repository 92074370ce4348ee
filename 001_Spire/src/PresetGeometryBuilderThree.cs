/// <summary>
/// Builds a GeometryXmlWriter from constant tables in one constructor call. It passes two named
/// adjust values with defaults 25000 and 115470, twenty-four PackedField entries, six AdjustItem
/// entries, one CellItem, a single seven-step GeometryPath and two LinkItem values. All names come
/// from TextLineFormatCollection.b with an empty string and key 18. The PackedField entries use
/// codes 0, 1, 2, 3, 11 and 13 and take small literals such as -1, 2, 3, 4 and 24 alongside large
/// negative constants. Unlike the builders with literal path coordinates, every path value here is
/// one of those large negative constants, and the two size arguments are 0 and 0.
/// </summary>
internal class PresetGeometryBuilderThree
{
    /// <summary>
    /// Static and argument-free. Each call runs the constructor again on freshly created arrays and
    /// ShapeAdjust objects.
    /// </summary>
    public static GeometryXmlWriter Build()
    {
        // The one key used by every TextLineFormatCollection.b call here; no other builder in
        // these files uses 18.
        int nameKey = 18;
        // The code-11 PackedField has operands 0, 27273042316901 and -27273042329612, and the
        // CellItem repeats them as 27273042316901, 0, -27273042329612, so they stay matched only
        // if both change. That CellItem has false first and long.MaxValue in its other triple. The
        // path's kinds (1, five 2s, 0) account for its twelve values at two per kind 1 or 2 entry.
        // Only the last four PackedField entries, all code 0 with small literal pairs, are flagged
        // true, and only the first AdjustItem has 0 as its third argument.
        GeometryXmlWriter geometry = new GeometryXmlWriter(new Spire.Presentation.ShapeAdjust[2]
         {
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), 25000L),
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), 115470L)
         }, new PackedField[24]
        {
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, 50000L, -27273042329602L, -27273042329604L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)11, 0L, 27273042316901L, -27273042329612L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329632L, 27273042316902L, 100000L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329604L, -27273042329613L, 100000L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)1, -27273042329610L, 0L, -27273042329615L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)13, -27273042329614L, 3600000L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)1, -27273042329607L, 0L, -27273042329617L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)1, -27273042329607L, -27273042329617L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329612L, -1L, 2L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)1, -27273042329613L, -27273042329620L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)3, -27273042329621L, 4L, 2L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)3, -27273042329621L, 3L, 2L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)3, -27273042329621L, -27273042329620L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)2, -27273042329613L, -27273042329624L, -27273042329620L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329625L, -27273042329623L, -1L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)1, -27273042329622L, -27273042329626L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329602L, -27273042329627L, 24L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329603L, -27273042329627L, 24L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)1, -27273042329610L, 0L, -27273042329628L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)1, -27273042329611L, 0L, -27273042329629L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329603L, 1L, 2L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329601L, 1L, 4L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329601L, 1L, 2L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329601L, 3L, 4L, true)
        }, new GeometryXmlWriter.AdjustItem[6]
        {
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L),
            new GeometryXmlWriter.AdjustItem(-27273042329616L, -27273042329619L, -27273042329633L),
            new GeometryXmlWriter.AdjustItem(-27273042329615L, -27273042329619L, -27273042329633L),
            new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329634L),
            new GeometryXmlWriter.AdjustItem(-27273042329615L, -27273042329618L, -27273042329635L),
            new GeometryXmlWriter.AdjustItem(-27273042329616L, -27273042329618L, -27273042329635L)
        }, new GeometryXmlWriter.CellItem[1]
        {
            new GeometryXmlWriter.CellItem(false, 27273042316901L, 0L, -27273042329612L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329615L, -27273042329609L)
        }, new GeometryPath[1]
        {
            new GeometryPath(new ByteKind[7]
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
                -27273042329608L,
                -27273042329607L,
                -27273042329615L,
                -27273042329618L,
                -27273042329616L,
                -27273042329618L,
                -27273042329610L,
                -27273042329607L,
                -27273042329616L,
                -27273042329619L,
                -27273042329615L,
                -27273042329619L
            }, 0L, 0L, (ByteFlag)1, true, true)
        }, new GeometryXmlWriter.LinkItem(-27273042329628L, -27273042329629L), new GeometryXmlWriter.LinkItem(-27273042329630L, -27273042329631L));
        // Returned directly; nothing between construction and return reads or alters the tables.
        return geometry;
    }
}
