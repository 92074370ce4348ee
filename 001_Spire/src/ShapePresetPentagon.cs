/// <summary>
/// Builds a fixed closed outline of seven points from two ShapeAdjust entries (102572 and 105210),
/// twenty-four PackedField formulas, seven AdjustItem entries and two LinkItem values, all passed
/// positionally into a GeometryXmlWriter. Unlike the other builders in this set, it passes null in
/// the CellItem position. Nothing is kept between calls, and each call allocates new arrays and a
/// new writer. Each adjust and field takes the same b call with the argument 7 as its first
/// argument.
/// </summary>
internal class ShapePresetPentagon
{
    /// <summary>
    /// Both ShapeAdjust starting values are above 100000. The first two PackedField entries combine
    /// a reference with the constants 27273042316901 and 27273042316902 and the literal 100000, and
    /// the third reuses 27273042316902 with another reference.
    /// </summary>
    public static GeometryXmlWriter BuildPentagonGeometry()
    {
        // Six MultiplyDivide fields pair one reference with fixed literals over 100000: 97493,
        // 78183 and 43388 for one input, and 62349, 22252 and 90097 for another. Ten AddSubtract
        // fields follow, each combining a shared reference with another reference. The path is a
        // MoveTo, six LineTo and a Close, reading fourteen values (7 × 2). The first two values of
        // each AdjustItem equal one of those seven points, listed starting from the path's fourth
        // point. The first LinkItem repeats the path's second point.
        GeometryXmlWriter result = new GeometryXmlWriter
            (
            #region AdjustValues
            new Spire.Presentation.ShapeAdjust[]
            {
                new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7), 102572L),
                new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7), 105210L),
            }
            #endregion
            ,
            new PackedField[]
            {
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7),ByteCode.MultiplyDivide, -27273042329631L, 27273042316901L, 100000L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7),ByteCode.MultiplyDivide, -27273042329632L, 27273042316902L, 100000L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7),ByteCode.MultiplyDivide, -27273042329607L, 27273042316902L, 100000L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7),ByteCode.MultiplyDivide, -27273042329612L, 97493L, 100000L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7),ByteCode.MultiplyDivide, -27273042329612L, 78183L, 100000L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7),ByteCode.MultiplyDivide, -27273042329612L, 43388L, 100000L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7),ByteCode.MultiplyDivide, -27273042329613L, 62349L, 100000L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7),ByteCode.MultiplyDivide, -27273042329613L, 22252L, 100000L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7),ByteCode.MultiplyDivide, -27273042329613L, 90097L, 100000L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7),ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329615L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7),ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329616L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7),ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329617L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7),ByteCode.AddSubtract, -27273042329606L, -27273042329617L, 0L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7),ByteCode.AddSubtract, -27273042329606L, -27273042329616L, 0L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7),ByteCode.AddSubtract, -27273042329606L, -27273042329615L, 0L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7),ByteCode.AddSubtract, -27273042329614L, 0L, -27273042329618L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7),ByteCode.AddSubtract, -27273042329614L, -27273042329619L, 0L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7),ByteCode.AddSubtract, -27273042329614L, -27273042329620L, 0L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7),ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329627L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7),ByteCode.MultiplyDivide, -27273042329602L, 1L, 2L, true),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7),ByteCode.MultiplyDivide, -27273042329603L, 1L, 2L, true),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7),ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7),ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7),ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true),
            }
            ,
            new GeometryXmlWriter.AdjustItem[]
            {
                new GeometryXmlWriter.AdjustItem(-27273042329625L, -27273042329627L, 0L),
                new GeometryXmlWriter.AdjustItem(-27273042329626L, -27273042329628L, 0L),
                new GeometryXmlWriter.AdjustItem(-27273042329624L, -27273042329629L, -27273042329633L),
                new GeometryXmlWriter.AdjustItem(-27273042329623L, -27273042329629L, -27273042329633L),
                new GeometryXmlWriter.AdjustItem(-27273042329621L, -27273042329628L, -27273042329634L),
                new GeometryXmlWriter.AdjustItem(-27273042329622L, -27273042329627L, -27273042329634L),
                new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329635L),
            }
            ,
            null
            ,
            new GeometryPath[]
            {
                new GeometryPath(new ByteKind[] { ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo,
                                ByteKind.LineTo, ByteKind.LineTo, ByteKind.Close },
                                new long[] {  -27273042329621L, -27273042329628L,
                                -27273042329622L, -27273042329627L,
                                -27273042329606L, -27273042329609L,
                                -27273042329625L, -27273042329627L,
                                -27273042329626L, -27273042329628L,
                                -27273042329624L, -27273042329629L,
                                -27273042329623L, -27273042329629L },
                                0L, 0L, ByteFlag.Normal, true, true ),
            },
            new GeometryXmlWriter.LinkItem(-27273042329622L, -27273042329627L),
            new GeometryXmlWriter.LinkItem(-27273042329625L, -27273042329630L)
            );
        // Returns the newly built writer without retaining it, so every call hands back a separate
        // instance.
        return result;
    }
}
