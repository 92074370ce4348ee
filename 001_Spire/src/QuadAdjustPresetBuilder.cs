/// <summary>
/// Produces a fixed geometry description with four ShapeAdjust defaults and hands it to a new
/// GeometryXmlWriter. The static method fills its tables in the same order as the other preset
/// builders: adjusts, then twenty-two PackedField entries, four AdjustItem entries, four CellItem
/// entries and one twelve-kind GeometryPath. The two LinkItem values are built inline in the
/// constructor call. Every call allocates new arrays and a new writer.
/// </summary>
internal class QuadAdjustPresetBuilder
{
    /// <summary>
    /// Has no parameters, so its output depends only on the literals in the body.
    /// </summary>
    public static GeometryXmlWriter BuildQuadAdjustPreset()
    {
        // Passed with an empty string to every TextLineFormatCollection.b call here; 14 differs
        // from the keys used by the other three builders.
        int key = 14;
        // Three of the four adjust entries start at 25000, and the last starts at 64977.
        Spire.Presentation.ShapeAdjust[] adjusts = new Spire.Presentation.ShapeAdjust[]
        {
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 25000L),
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 25000L),
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 25000L),
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 64977L)
        };
        // Every ByteCode 11 entry has 0 as its first operand. Index 18 passes the small literals 1
        // and 2 yet is flagged false, unlike the similar entries. The last three entries are
        // flagged true and follow all those flagged false.
        PackedField[] fields = new PackedField[]
        {
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, 50000L, -27273042329603L, -27273042329604L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)11, 0L, 27273042316902L, -27273042329612L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329613L, 2L, 1L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)11, 0L, 27273042316901L, -27273042329614L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, 100000L, -27273042329602L, -27273042329604L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)11, 0L, 27273042316903L, -27273042329616L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329617L, -27273042329604L, -27273042329602L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, 100000L, 0L, -27273042329618L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)11, 0L, 27273042316904L, -27273042329619L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329604L, -27273042329613L, 100000L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329604L, -27273042329615L, 200000L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329607L, 0L, -27273042329621L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329607L, 0L, -27273042329622L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329607L, -27273042329622L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329607L, -27273042329621L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329604L, -27273042329617L, 100000L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329610L, 0L, -27273042329627L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329602L, -27273042329620L, 100000L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329629L, 1L, 2L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329601L, 3L, 4L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329601L, 1L, 2L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329601L, 1L, 4L, true)
        };
        // As in DualAdjustPresetBuilder, the last item is (-27273042329610, -27273042329607, 0),
        // and it is the only one with 0 as its third value.
        GeometryXmlWriter.AdjustItem[] adjustItems = new GeometryXmlWriter.AdjustItem[]
        {
            new GeometryXmlWriter.AdjustItem(-27273042329630L, -27273042329609L, -27273042329631L),
            new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329632L),
            new GeometryXmlWriter.AdjustItem(-27273042329630L, -27273042329611L, -27273042329633L),
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L)
        };
        // Each of the four CellItems fills one triple and leaves the other as three long.MaxValue.
        // The first two items fill their second triple and the last two their first. Each filled
        // triple copies a ByteCode 11 field: 27273042316901 matches index 3, 27273042316902 index
        // 1, 27273042316903 index 5 and 27273042316904 index 8, with operands matching in each
        // case.
        GeometryXmlWriter.CellItem[] cellItems = new GeometryXmlWriter.CellItem[]
        {
            new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, -27273042329614L, -27273042329628L, -27273042329624L),
            new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, 0L, -27273042329612L, -27273042329610L, -27273042329623L),
            new GeometryXmlWriter.CellItem(false, 27273042316903L, 0L, -27273042329616L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329628L, -27273042329609L),
            new GeometryXmlWriter.CellItem(false, 27273042316904L, 0L, -27273042329619L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329629L, -27273042329611L)
        };
        // One kind 1 entry, ten kind 2 entries, and kind 0 last.
        ByteKind[] kinds = new ByteKind[]
        {
            (ByteKind)1, (ByteKind)2, (ByteKind)2, (ByteKind)2, (ByteKind)2, (ByteKind)2, (ByteKind)2, (ByteKind)2, (ByteKind)2, (ByteKind)2, (ByteKind)2, (ByteKind)0
        };
        // The path holds twenty-two values: 2 for kind 1 plus 10 × 2 for the kind 2 entries. Flag
        // 1 and both trailing true values match DualAdjustPresetBuilder and
        // SingleAdjustPresetBuilder.
        GeometryPath[] paths = new GeometryPath[]
        {
            new GeometryPath(kinds, new long[] { -27273042329608L, -27273042329609L, -27273042329629L, -27273042329609L, -27273042329629L, -27273042329624L, -27273042329628L, -27273042329624L, -27273042329628L, -27273042329623L, -27273042329610L, -27273042329607L, -27273042329628L, -27273042329626L, -27273042329628L, -27273042329625L, -27273042329629L, -27273042329625L, -27273042329629L, -27273042329611L, -27273042329608L, -27273042329611L }, 0L, 0L, (ByteFlag)1, true, true)
        };
        // Both LinkItems reuse value pairs from the path: (-27273042329608, -27273042329609) is
        // its first pair and (-27273042329629, -27273042329611) its tenth.
        return new GeometryXmlWriter(adjusts, fields, adjustItems, cellItems, paths, new GeometryXmlWriter.LinkItem(-27273042329608L, -27273042329609L), new GeometryXmlWriter.LinkItem(-27273042329629L, -27273042329611L));
    }
}
