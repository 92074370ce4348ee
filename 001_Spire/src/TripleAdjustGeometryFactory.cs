/// <summary>
/// Builds a GeometryXmlWriter from three adjust values that all start at 50000. Fourteen fields,
/// three cell items and one open path made of a MoveTo and four cubic Bézier segments make up the
/// shape, with no adjust items. Several AddDivide fields take references that the path and the cell
/// items also use, so the three lists share values rather than standing alone.
/// </summary>
internal class TripleAdjustGeometryFactory
{
    /// <summary>
    /// Static and parameterless, returning a newly built writer each time.
    /// </summary>
    public static GeometryXmlWriter CreateTripleAdjustGeometry()
    {
        // Three equal entries of 50000, and gdList scales by the keys 27273042316901, ...902 and
        // ...903, one per entry.
        Spire.Presentation.ShapeAdjust[] adjVals = new Spire.Presentation.ShapeAdjust[] {
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), 50000L),
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), 50000L),
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), 50000L)
        };
        // Three MultiplyDivide entries pair keys ...901 and ...903 (first operand ending 602) and
        // ...902 (first operand ending 603) with 100000. The other eleven are AddDivide with 2 as
        // third operand. No entry passes true, and none has two literal operands.
        PackedField[] gdList = new PackedField[] {
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), ByteCode.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), ByteCode.MultiplyDivide, -27273042329602L, 27273042316903L, 100000L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), ByteCode.AddDivide, -27273042329612L, -27273042329613L, 2L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), ByteCode.AddDivide, -27273042329608L, -27273042329612L, 2L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), ByteCode.AddDivide, -27273042329612L, -27273042329614L, 2L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), ByteCode.AddDivide, -27273042329613L, -27273042329614L, 2L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), ByteCode.AddDivide, -27273042329613L, -27273042329610L, 2L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), ByteCode.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), ByteCode.AddDivide, -27273042329609L, -27273042329619L, 2L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), ByteCode.AddDivide, -27273042329609L, -27273042329620L, 2L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), ByteCode.AddDivide, -27273042329620L, -27273042329619L, 2L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), ByteCode.AddDivide, -27273042329611L, -27273042329619L, 2L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), ByteCode.AddDivide, -27273042329623L, -27273042329619L, 2L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), ByteCode.AddDivide, -27273042329623L, -27273042329611L, 2L, false)
        };
        // Passed as null, so this shape carries no adjust items, unlike the other two factories.
        GeometryXmlWriter.AdjustItem[] ahList = null;
        // Each cell item fills one bound triple with a key plus -2147483647 and 2147483647 and
        // sets the other triple wholly to long.MaxValue. The first and third use the first slot
        // and the second uses the second. Their trailing pairs (ending 612/620, 614/619 and
        // 613/623) are points 4, 7 and 10 of the path.
        GeometryXmlWriter.CellItem[] cxnList = new GeometryXmlWriter.CellItem[] {
            new GeometryXmlWriter.CellItem(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329620L),
            new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, -2147483647L, 2147483647L, -27273042329614L, -27273042329619L),
            new GeometryXmlWriter.CellItem(false, 27273042316903L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329613L, -27273042329623L)
        };
        // Twenty-six values give thirteen points, one for MoveTo and three for each of the four
        // CubicBezierTo segments. Each segment ends on a cell-item point or on the final pair
        // ending 610 and 611, and no Close command follows.
        GeometryPath[] pathList = new GeometryPath[] {
            new GeometryPath(
                new ByteKind[] { ByteKind.MoveTo, ByteKind.CubicBezierTo, ByteKind.CubicBezierTo, ByteKind.CubicBezierTo, ByteKind.CubicBezierTo },
                new long[] { -27273042329608L, -27273042329609L, -27273042329615L, -27273042329609L, -27273042329612L, -27273042329621L, -27273042329612L, -27273042329620L, -27273042329612L, -27273042329622L, -27273042329616L, -27273042329619L, -27273042329614L, -27273042329619L, -27273042329617L, -27273042329619L, -27273042329613L, -27273042329624L, -27273042329613L, -27273042329623L, -27273042329613L, -27273042329625L, -27273042329618L, -27273042329611L, -27273042329610L, -27273042329611L },
                0L, 0L, ByteFlag.None, true, true)
        };
        // The second link item is the same pair, ending 610 and 611, on which the path finishes.
        return new GeometryXmlWriter(adjVals, gdList, ahList, cxnList, pathList,
            new GeometryXmlWriter.LinkItem(-27273042329608L, -27273042329609L),
            new GeometryXmlWriter.LinkItem(-27273042329610L, -27273042329611L));
    }
}
