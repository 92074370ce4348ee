/// <summary>
/// Builds the largest of these fixed geometry descriptions and hands it to a new GeometryXmlWriter.
/// The tables hold three ShapeAdjust defaults, twenty-eight PackedField entries, six AdjustItem
/// entries, three CellItem entries and three GeometryPath entries, passed with two inline LinkItem
/// values. The three paths draw on one shared set of value constants. The third path repeats the
/// first path's kinds and values in full and then appends more. The second path is short and
/// carries its own flag. Every call allocates fresh arrays and keeps no state.
/// </summary>
internal class TripleAdjustPresetBuilder
{
    /// <summary>
    /// Takes no parameters, so the tables below fully decide the writer it returns.
    /// </summary>
    public static GeometryXmlWriter BuildTripleAdjustPreset()
    {
        // Same key value as DualAdjustPresetBuilder, used with an empty string in every
        // TextLineFormatCollection.b call here.
        int key = 4;
        // The first two entries default to 50000 and the third to 16667.
        Spire.Presentation.ShapeAdjust[] adjusts = new Spire.Presentation.ShapeAdjust[]
        {
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 50000L),
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 50000L),
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 16667L)
        };
        // Indices 10 and 11 are the only code 1 entries in these builders whose second and third
        // operands are both non-zero. Index 9 uses the negative literal -200000 where index 8 uses
        // 200000, and index 18 uses 400000. The five entries flagged true come last; two of them
        // pass a first operand ending in 602 rather than 601, and one uses 32 in place of 2 or 4.
        PackedField[] fields = new PackedField[]
        {
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)11, 0L, 27273042316903L, 33333L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, 100000L, 0L, -27273042329612L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)11, 0L, 27273042316901L, -27273042329613L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329635L, 0L, -27273042329636L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, 100000L, -27273042329615L, -27273042329604L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)11, 0L, 27273042316902L, -27273042329616L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329604L, -27273042329617L, 100000L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329610L, 0L, -27273042329618L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329603L, -27273042329614L, 200000L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329603L, -27273042329612L, -200000L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329607L, -27273042329621L, -27273042329620L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329607L, -27273042329620L, -27273042329621L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329622L, -27273042329620L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329611L, 0L, -27273042329624L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329624L, 2L, 1L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329611L, 0L, -27273042329626L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329626L, 0L, -27273042329622L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329611L, 0L, -27273042329628L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329612L, -27273042329604L, 400000L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329606L, 0L, -27273042329636L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329606L, -27273042329636L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329622L, -27273042329630L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329629L, 0L, -27273042329630L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329602L, 1L, 2L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329602L, 1L, 32L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329601L, 1L, 4L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329601L, 1L, 2L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329601L, 3L, 4L, true)
        };
        // There are six items, two more than in the other builders. Here the item with 0 as its
        // third value comes first rather than last. Items two and three share the third value
        // -27273042329637, and items five and six share -27273042329639.
        GeometryXmlWriter.AdjustItem[] adjustItems = new GeometryXmlWriter.AdjustItem[]
        {
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329625L, 0L),
            new GeometryXmlWriter.AdjustItem(-27273042329619L, -27273042329611L, -27273042329637L),
            new GeometryXmlWriter.AdjustItem(-27273042329618L, -27273042329626L, -27273042329637L),
            new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329624L, -27273042329638L),
            new GeometryXmlWriter.AdjustItem(-27273042329618L, -27273042329609L, -27273042329639L),
            new GeometryXmlWriter.AdjustItem(-27273042329619L, -27273042329627L, -27273042329639L)
        };
        // Each CellItem copies the operands of one ByteCode 11 field into one triple and sets the
        // other triple to three long.MaxValue. The matching fields are index 2, index 5 and index
        // 0, in turn.
        GeometryXmlWriter.CellItem[] cellItems = new GeometryXmlWriter.CellItem[]
        {
            new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, -27273042329613L, -27273042329619L, -27273042329629L),
            new GeometryXmlWriter.CellItem(false, 27273042316902L, 0L, -27273042329616L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329618L, -27273042329609L),
            new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316903L, 0L, 33333L, -27273042329632L, -27273042329629L)
        };
        // There are seventeen kinds: one kind 1, twelve kind 2, three kind 3, and kind 0 last. The
        // matching value array holds 2 + 12 × 2 + 3 × 4 = 38 values.
        ByteKind[] outlineKinds = new ByteKind[]
        {
            (ByteKind)1, (ByteKind)2, (ByteKind)2, (ByteKind)2, (ByteKind)3, (ByteKind)3, (ByteKind)2, (ByteKind)2,
            (ByteKind)2, (ByteKind)2, (ByteKind)2, (ByteKind)2, (ByteKind)3, (ByteKind)2, (ByteKind)2, (ByteKind)2,
            (ByteKind)0
        };
        // Five kinds whose twelve values split as 2 + 4 + 4 + 2. The opening pair
        // (-27273042329632, -27273042329633) also opens the part appended to the stroke path.
        ByteKind[] shadeKinds = new ByteKind[]
        {
            (ByteKind)1, (ByteKind)3, (ByteKind)3, (ByteKind)2, (ByteKind)0
        };
        // The first seventeen kinds copy outlineKinds exactly, so kind 0 here sits in the middle
        // rather than last. The four trailing kinds (1, 2, 1, 2) add 8 values, bringing the array
        // to 38 + 8 = 46. The entries are written out again rather than shared, so editing
        // outlineKinds does not change this array.
        ByteKind[] strokeKinds = new ByteKind[]
        {
            (ByteKind)1, (ByteKind)2, (ByteKind)2, (ByteKind)2, (ByteKind)3, (ByteKind)3, (ByteKind)2, (ByteKind)2,
            (ByteKind)2, (ByteKind)2, (ByteKind)2, (ByteKind)2, (ByteKind)3, (ByteKind)2, (ByteKind)2, (ByteKind)2,
            (ByteKind)0, (ByteKind)1, (ByteKind)2, (ByteKind)1, (ByteKind)2
        };
        // Paths are passed in order: outline with flag 1, shade with flag 5, then stroke with flag
        // 0. Only the stroke path sets its first trailing bool, and none sets the second, unlike
        // the single-path builders where both are true. The outline and stroke value arrays share
        // their first 38 entries. Among these, -10800000 is the last value of the second kind 3
        // group, and the same value also appears in the shade path.
        GeometryPath[] paths = new GeometryPath[]
        {
            new GeometryPath(outlineKinds, new long[] { -27273042329608L, -27273042329624L, -27273042329618L, -27273042329609L, -27273042329618L, -27273042329622L, -27273042329606L, -27273042329622L, -27273042329636L, -27273042329630L, -27273042329639L, -27273042329638L, -27273042329636L, -27273042329630L, -27273042329639L, -10800000L, -27273042329619L, -27273042329629L, -27273042329619L, -27273042329627L, -27273042329610L, -27273042329625L, -27273042329619L, -27273042329611L, -27273042329619L, -27273042329623L, -27273042329606L, -27273042329623L, -27273042329636L, -27273042329630L, -27273042329637L, -27273042329637L, -27273042329631L, -27273042329628L, -27273042329618L, -27273042329628L, -27273042329618L, -27273042329626L }, 0L, 0L, (ByteFlag)1, false, false),
            new GeometryPath(shadeKinds, new long[] { -27273042329632L, -27273042329633L, -27273042329636L, -27273042329630L, 0L, -27273042329637L, -27273042329636L, -27273042329630L, -27273042329639L, -10800000L, -27273042329632L, -27273042329629L }, 0L, 0L, (ByteFlag)5, false, false),
            new GeometryPath(strokeKinds, new long[] { -27273042329608L, -27273042329624L, -27273042329618L, -27273042329609L, -27273042329618L, -27273042329622L, -27273042329606L, -27273042329622L, -27273042329636L, -27273042329630L, -27273042329639L, -27273042329638L, -27273042329636L, -27273042329630L, -27273042329639L, -10800000L, -27273042329619L, -27273042329629L, -27273042329619L, -27273042329627L, -27273042329610L, -27273042329625L, -27273042329619L, -27273042329611L, -27273042329619L, -27273042329623L, -27273042329606L, -27273042329623L, -27273042329636L, -27273042329630L, -27273042329637L, -27273042329637L, -27273042329631L, -27273042329628L, -27273042329618L, -27273042329628L, -27273042329618L, -27273042329626L, -27273042329632L, -27273042329633L, -27273042329632L, -27273042329629L, -27273042329631L, -27273042329634L, -27273042329631L, -27273042329628L }, 0L, 0L, (ByteFlag)0, true, false)
        };
        // Both LinkItem pairs reappear in the outline path's values: (-27273042329618,
        // -27273042329622) sits at positions 5 and 6, and (-27273042329619, -27273042329623) at
        // positions 25 and 26.
        return new GeometryXmlWriter(adjusts, fields, adjustItems, cellItems, paths, new GeometryXmlWriter.LinkItem(-27273042329618L, -27273042329622L), new GeometryXmlWriter.LinkItem(-27273042329619L, -27273042329623L));
    }
}
