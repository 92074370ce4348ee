/// <summary>
/// Builds the data for one preset shape geometry and hands it to GeometryXmlWriter in a single
/// constructor call. That call takes two adjust defaults, thirty-three PackedField formulas, four
/// adjust items, two cell items, one path and two link items. The class keeps no state, and each
/// call allocates a new writer and new arrays, so no two callers share an instance. The large
/// negative values recur across the formula, adjust-item, cell and path arrays, so a change to one
/// should be checked at every place it appears.
/// </summary>
internal class PresetShapeFactoryA
{
    /// <summary>
    /// The two Pin fields and the two CellItems carry the same bounds. The first Pin has 0 and
    /// 20000 around the positive value ending 901, and the first cell repeats that triple in its
    /// last three range slots. The second Pin has -10000 and 10000 around the value ending 902, and
    /// the second cell repeats that triple in its first three slots. The slots a cell does not use
    /// hold long.MaxValue. The defaults 12500 and 0 lie inside 0..20000 and -10000..10000
    /// respectively.
    /// </summary>
    public static GeometryXmlWriter CreateFirstShapeGeometry()
    {
        // Only the last three fields set the final flag to true, and each of them is a
        // MultiplyDivide with a small ratio (1/4, 1/2, 3/4). The path pairs its five commands with
        // sixteen operands: MoveTo takes two, each CubicBezierTo six, LineTo two and Close none,
        // so 2+6+2+6 = 16. A command added or removed needs its operands added or removed at the
        // same position. The fourth AdjustItem has 0 as its third value, where the other three use
        // a large negative one.
        return new GeometryXmlWriter(new Spire.Presentation.ShapeAdjust[]
        {
            new Spire.Presentation.ShapeAdjust("", 12500L),
            new Spire.Presentation.ShapeAdjust("", 0L)
        }, new PackedField[]
        {
            new PackedField("", ByteCode.Pin, 0L, 27273042316901L, 20000L, false),
            new PackedField("", ByteCode.Pin, -10000L, 27273042316902L, 10000L, false),
            new PackedField("", ByteCode.MultiplyDivide, -27273042329603L, -27273042329612L, 100000L, false),
            new PackedField("", ByteCode.MultiplyDivide, -27273042329614L, 10L, 3L, false),
            new PackedField("", ByteCode.AddSubtract, -27273042329614L, 0L, -27273042329615L, false),
            new PackedField("", ByteCode.AddSubtract, -27273042329614L, -27273042329615L, 0L, false),
            new PackedField("", ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329614L, false),
            new PackedField("", ByteCode.AddSubtract, -27273042329618L, 0L, -27273042329615L, false),
            new PackedField("", ByteCode.AddSubtract, -27273042329618L, -27273042329615L, 0L, false),
            new PackedField("", ByteCode.MultiplyDivide, -27273042329602L, -27273042329613L, 100000L, false),
            new PackedField("", ByteCode.MultiplyDivide, -27273042329602L, -27273042329613L, 50000L, false),
            new PackedField("", ByteCode.Abs, -27273042329621L, 0L, 0L, false),
            new PackedField("", ByteCode.IfElse, -27273042329622L, 0L, -27273042329622L, false),
            new PackedField("", ByteCode.AddSubtract, -27273042329608L, 0L, -27273042329624L, false),
            new PackedField("", ByteCode.IfElse, -27273042329622L, -27273042329622L, 0L, false),
            new PackedField("", ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329626L, false),
            new PackedField("", ByteCode.AddDivide, -27273042329624L, -27273042329627L, 3L, false),
            new PackedField("", ByteCode.AddSubtract, -27273042329625L, -27273042329628L, 0L, false),
            new PackedField("", ByteCode.AddDivide, -27273042329629L, -27273042329627L, 2L, false),
            new PackedField("", ByteCode.AddSubtract, -27273042329608L, -27273042329626L, 0L, false),
            new PackedField("", ByteCode.AddSubtract, -27273042329610L, -27273042329624L, 0L, false),
            new PackedField("", ByteCode.AddSubtract, -27273042329631L, -27273042329628L, 0L, false),
            new PackedField("", ByteCode.AddDivide, -27273042329633L, -27273042329632L, 2L, false),
            new PackedField("", ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329623L, false),
            new PackedField("", ByteCode.AddSubtract, -27273042329606L, -27273042329621L, 0L, false),
            new PackedField("", ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329621L, false),
            new PackedField("", ByteCode.Max, -27273042329625L, -27273042329631L, 0L, false),
            new PackedField("", ByteCode.Min, -27273042329627L, -27273042329632L, 0L, false),
            new PackedField("", ByteCode.MultiplyDivide, -27273042329603L, -27273042329612L, 50000L, false),
            new PackedField("", ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329640L, false),
            new PackedField("", ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true),
            new PackedField("", ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new PackedField("", ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true)
        }, new GeometryXmlWriter.AdjustItem[]
        {
            new GeometryXmlWriter.AdjustItem(-27273042329637L, -27273042329614L, -27273042329642L),
            new GeometryXmlWriter.AdjustItem(-27273042329623L, -27273042329607L, -27273042329643L),
            new GeometryXmlWriter.AdjustItem(-27273042329636L, -27273042329618L, -27273042329644L),
            new GeometryXmlWriter.AdjustItem(-27273042329635L, -27273042329607L, 0L)
        }, new GeometryXmlWriter.CellItem[]
        {
            new GeometryXmlWriter.CellItem(false, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, 27273042316901L, 0L, 20000L, -27273042329608L, -27273042329614L),
            new GeometryXmlWriter.CellItem(false, 27273042316902L, -10000L, 10000L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329636L, -27273042329611L)
        }, new GeometryPath[]
        {
            new GeometryPath(new ByteKind[]
            {
                ByteKind.MoveTo,
                ByteKind.CubicBezierTo,
                ByteKind.LineTo,
                ByteKind.CubicBezierTo,
                ByteKind.Close
            }, new long[]
            {
                -27273042329625L,
                -27273042329614L,
                -27273042329629L,
                -27273042329616L,
                -27273042329630L,
                -27273042329617L,
                -27273042329627L,
                -27273042329614L,
                -27273042329632L,
                -27273042329618L,
                -27273042329634L,
                -27273042329620L,
                -27273042329633L,
                -27273042329619L,
                -27273042329631L,
                -27273042329618L
            }, 0L, 0L, ByteFlag.Normal, true, true)
        }, new GeometryXmlWriter.LinkItem(-27273042329638L, -27273042329640L), new GeometryXmlWriter.LinkItem(-27273042329639L, -27273042329641L));
    }
}
