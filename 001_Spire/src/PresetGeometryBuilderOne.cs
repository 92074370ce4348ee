/// <summary>
/// Builds the largest of these GeometryXmlWriter tables in a single constructor call. It passes one
/// named adjust value with default 18750, thirty-seven PackedField entries, eight AdjustItem
/// entries, one CellItem and one GeometryPath holding three runs of steps, followed by two LinkItem
/// values. Every name comes from TextLineFormatCollection.b with an empty string and the key 13.
/// The PackedField entries mix codes 0, 1, 5, 7, 10, 11 and 13, and many of their operands, like
/// the path and item arguments, are large negative constants that recur across the tables. The
/// static Build method keeps no state and returns a new instance each time it runs.
/// </summary>
internal class PresetGeometryBuilderOne
{
    /// <summary>
    /// Takes no input, so the whole result is fixed by the literals and changing it means editing
    /// these arrays by hand. The compiler checks each explicit array size, such as 37 or 30,
    /// against its initializer, so adding or removing an entry needs the size changed too. Nothing
    /// checks that the recurring large negative constants agree with one another across the
    /// PackedField, AdjustItem, CellItem, path and LinkItem arguments.
    /// </summary>
    public static GeometryXmlWriter Build()
    {
        // Passed unchanged to every TextLineFormatCollection.b call, including the one naming the
        // single ShapeAdjust. All names in this method are therefore produced with key 13 from the
        // same empty first argument, and whether they differ is up to b.
        int nameKey = 13;
        // The code-11 PackedField's operands 0, 27273042316901 and 50000 reappear in the only
        // CellItem reordered as 27273042316901, 0, 50000, so they stay matched only if both
        // change. That CellItem is the only one in these builders with true first, and its other
        // triple is long.MaxValue. The path's twelve kinds form three runs, each opened by kind 1
        // and closed by kind 0. Its thirty values fit exactly if kind 1 takes two and kind 3 takes
        // four: 3 × 2 + 6 × 4 = 30. Only the last five PackedField entries, all code 0 with small
        // literal pairs, are flagged true.
        GeometryXmlWriter geometry = new GeometryXmlWriter(new Spire.Presentation.ShapeAdjust[1]
         {
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), 18750L)
         }, new PackedField[37]
        {
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)11, 0L, 27273042316901L, 50000L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329604L, -27273042329612L, 100000L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)1, -27273042329644L, 0L, -27273042329613L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)1, -27273042329645L, 0L, -27273042329613L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)5, -27273042329602L, -27273042329603L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)7, -27273042329615L, -27273042329616L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)13, -27273042329614L, -27273042329616L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)10, -27273042329617L, -27273042329618L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329614L, -27273042329615L, -27273042329619L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329613L, 1L, 2L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)5, -27273042329620L, -27273042329621L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329622L, 2L, 1L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)1, -10800000L, -27273042329623L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)5, -27273042329602L, -27273042329603L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)1, -27273042329625L, 0L, -27273042329622L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)1, -27273042329626L, 0L, -27273042329646L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)7, -27273042329615L, -27273042329626L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)13, -27273042329614L, -27273042329626L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)10, -27273042329628L, -27273042329629L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329614L, -27273042329615L, -27273042329630L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)7, -27273042329631L, -27273042329626L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)13, -27273042329631L, -27273042329626L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)1, -27273042329606L, -27273042329632L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)1, -27273042329607L, -27273042329633L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)1, -27273042329606L, 0L, -27273042329632L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)1, -27273042329607L, 0L, -27273042329633L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)7, -27273042329644L, 2700000L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)13, -27273042329645L, 2700000L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)1, -27273042329606L, 0L, -27273042329638L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)1, -27273042329606L, -27273042329638L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)1, -27273042329607L, 0L, -27273042329639L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)1, -27273042329607L, -27273042329639L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329602L, 1L, 2L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329603L, 1L, 2L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329601L, 1L, 2L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329601L, 3L, 4L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329601L, 1L, 4L, true)
        }, new GeometryXmlWriter.AdjustItem[8]
        {
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329647L),
            new GeometryXmlWriter.AdjustItem(-27273042329640L, -27273042329642L, -27273042329647L),
            new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329646L),
            new GeometryXmlWriter.AdjustItem(-27273042329640L, -27273042329643L, -27273042329648L),
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329648L),
            new GeometryXmlWriter.AdjustItem(-27273042329641L, -27273042329643L, -27273042329648L),
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L),
            new GeometryXmlWriter.AdjustItem(-27273042329641L, -27273042329642L, -27273042329647L)
        }, new GeometryXmlWriter.CellItem[1]
        {
            new GeometryXmlWriter.CellItem(true, 27273042316901L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329613L, -27273042329607L)
        }, new GeometryPath[1]
        {
            new GeometryPath(new ByteKind[12]
            {
                (ByteKind)1,
                (ByteKind)3,
                (ByteKind)3,
                (ByteKind)3,
                (ByteKind)3,
                (ByteKind)0,
                (ByteKind)1,
                (ByteKind)3,
                (ByteKind)0,
                (ByteKind)1,
                (ByteKind)3,
                (ByteKind)0
            }, new long[30]
            {
                -27273042329608L,
                -27273042329607L,
                -27273042329644L,
                -27273042329645L,
                -27273042329646L,
                -27273042329648L,
                -27273042329644L,
                -27273042329645L,
                -27273042329647L,
                -27273042329648L,
                -27273042329644L,
                -27273042329645L,
                0L,
                -27273042329648L,
                -27273042329644L,
                -27273042329645L,
                -27273042329648L,
                -27273042329648L,
                -27273042329634L,
                -27273042329635L,
                -27273042329614L,
                -27273042329615L,
                -27273042329626L,
                -27273042329624L,
                -27273042329636L,
                -27273042329637L,
                -27273042329614L,
                -27273042329615L,
                -27273042329627L,
                -27273042329624L
            }, 0L, 0L, (ByteFlag)1, true, true)
        }, new GeometryXmlWriter.LinkItem(-27273042329640L, -27273042329642L), new GeometryXmlWriter.LinkItem(-27273042329641L, -27273042329643L));
        // Returned as built, with no step between construction and return that reads, checks or
        // changes the tables.
        return geometry;
    }
}
