/// <summary>
/// Assembles a second preset geometry for GeometryXmlWriter, laid out like PresetShapeFactoryA but
/// with its own numbers: defaults 25000 and 16667, thirty-one PackedField formulas, four adjust
/// items, two cells, one path and two link items. It keeps no state, and every call allocates a
/// fresh writer and fresh arrays. Its formulas use Tan and Value steps alongside Pin,
/// MultiplyDivide and AddSubtract. The large negative values recur between formulas, adjust items,
/// cells, path operands and link items, so an edit to one must be checked at each place it appears.
/// </summary>
internal class PresetShapeFactoryB
{
    /// <summary>
    /// As in the other factory, each Pin field is mirrored by a CellItem. The first Pin has bounds
    /// 1 and 75000, and the first cell repeats them in its last three range slots. The second Pin's
    /// upper bound is one of the large negative values rather than a constant, and the second cell
    /// copies that triple into its first three slots. The unused slots hold long.MaxValue. The
    /// default 25000 lies within 1..75000.
    /// </summary>
    public static GeometryXmlWriter CreateSecondShapeGeometry()
    {
        // The last six fields set the final flag to true, and all six are MultiplyDivide with
        // ratios 1/8, 1/4, 1/6, 1/6, 1/4 and 3/4. The path has eight commands and eighteen
        // operands: MoveTo takes two, each QuadBezierTo four, each of the four LineTo two and
        // Close none, so 2+4+8+4 = 18. The path starts and ends on the same pair, the one ending
        // 608 and 611. That pair also opens the first AdjustItem and is split across the two link
        // items. The third AdjustItem has 0 as its third value.
        return new GeometryXmlWriter(new Spire.Presentation.ShapeAdjust[]
        {
            new Spire.Presentation.ShapeAdjust("", 25000L),
            new Spire.Presentation.ShapeAdjust("", 16667L)
        }, new PackedField[]
        {
            new PackedField("", ByteCode.Pin, 1L, 27273042316901L, 75000L, false),
            new PackedField("", ByteCode.MultiplyDivide, 70000L, -27273042329602L, -27273042329604L, false),
            new PackedField("", ByteCode.Pin, 0L, 27273042316902L, -27273042329613L, false),
            new PackedField("", ByteCode.MultiplyDivide, -27273042329603L, -27273042329612L, 100000L, false),
            new PackedField("", ByteCode.MultiplyDivide, -27273042329604L, -27273042329614L, 100000L, false),
            new PackedField("", ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329616L, false),
            new PackedField("", ByteCode.AddSubtract, -27273042329609L, -27273042329637L, 0L, false),
            new PackedField("", ByteCode.MultiplyDivide, -27273042329638L, 1L, 14L, false),
            new PackedField("", ByteCode.Tan, -27273042329637L, -27273042329619L, 0L, false),
            new PackedField("", ByteCode.AddSubtract, -27273042329617L, 0L, -27273042329620L, false),
            new PackedField("", ByteCode.Tan, -27273042329615L, -27273042329619L, 0L, false),
            new PackedField("", ByteCode.AddSubtract, -27273042329618L, -27273042329615L, 0L, false),
            new PackedField("", ByteCode.AddSubtract, -27273042329617L, -27273042329622L, 0L, false),
            new PackedField("", ByteCode.AddSubtract, -27273042329624L, -27273042329620L, 0L, false),
            new PackedField("", ByteCode.AddSubtract, -27273042329623L, -27273042329637L, 0L, false),
            new PackedField("", ByteCode.AddSubtract, -27273042329626L, 0L, -27273042329609L, false),
            new PackedField("", ByteCode.MultiplyDivide, -27273042329627L, 1L, 2L, false),
            new PackedField("", ByteCode.MultiplyDivide, -27273042329603L, 1L, 20L, false),
            new PackedField("", ByteCode.AddSubtract, -27273042329609L, -27273042329628L, -27273042329629L, false),
            new PackedField("", ByteCode.MultiplyDivide, -27273042329639L, 1L, 1L, false),
            new PackedField("", ByteCode.AddSubtract, -27273042329639L, -27273042329631L, 0L, false),
            new PackedField("", ByteCode.Value, -27273042329640L, 0L, 0L, false),
            new PackedField("", ByteCode.MultiplyDivide, -27273042329639L, 1L, 2L, false),
            new PackedField("", ByteCode.AddSubtract, -27273042329623L, -27273042329634L, 0L, false),
            new PackedField("", ByteCode.Value, -27273042329641L, 0L, 0L, false),
            new PackedField("", ByteCode.MultiplyDivide, -27273042329604L, 1L, 8L, true),
            new PackedField("", ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true),
            new PackedField("", ByteCode.MultiplyDivide, -27273042329603L, 1L, 6L, true),
            new PackedField("", ByteCode.MultiplyDivide, -27273042329602L, 1L, 6L, true),
            new PackedField("", ByteCode.MultiplyDivide, -27273042329602L, 1L, 4L, true),
            new PackedField("", ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true)
        }, new GeometryXmlWriter.AdjustItem[]
        {
            new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329611L, -27273042329638L),
            new GeometryXmlWriter.AdjustItem(-27273042329621L, -27273042329609L, -27273042329642L),
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329630L, 0L),
            new GeometryXmlWriter.AdjustItem(-27273042329625L, -27273042329626L, -27273042329638L)
        }, new GeometryXmlWriter.CellItem[]
        {
            new GeometryXmlWriter.CellItem(false, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, 27273042316901L, 1L, 75000L, -27273042329624L, -27273042329623L),
            new GeometryXmlWriter.CellItem(false, 27273042316902L, 0L, -27273042329613L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329617L, -27273042329618L)
        }, new GeometryPath[]
        {
            new GeometryPath(new ByteKind[]
            {
                ByteKind.MoveTo,
                ByteKind.QuadBezierTo,
                ByteKind.LineTo,
                ByteKind.LineTo,
                ByteKind.LineTo,
                ByteKind.LineTo,
                ByteKind.QuadBezierTo,
                ByteKind.Close
            }, new long[]
            {
                -27273042329608L,
                -27273042329611L,
                -27273042329633L,
                -27273042329632L,
                -27273042329617L,
                -27273042329618L,
                -27273042329621L,
                -27273042329609L,
                -27273042329610L,
                -27273042329630L,
                -27273042329625L,
                -27273042329626L,
                -27273042329624L,
                -27273042329623L,
                -27273042329636L,
                -27273042329635L,
                -27273042329608L,
                -27273042329611L
            }, 0L, 0L, ByteFlag.Normal, true, true)
        }, new GeometryXmlWriter.LinkItem(-27273042329608L, -27273042329609L), new GeometryXmlWriter.LinkItem(-27273042329610L, -27273042329611L));
    }
}
