/// <summary>
/// Builds a fixed closed outline of twelve points from one ShapeAdjust of 23520, fifteen
/// PackedField formulas, four AdjustItem entries, one CellItem and two LinkItem values, all passed
/// positionally into a GeometryXmlWriter. The method is static and stateless, so every call
/// produces a separate writer from the same literals. The first field is a Pin with 0 and 73490 as
/// outer operands, and the next two use 73490 over 200000. Eight AddSubtract fields each combine
/// one of two shared references with another reference. Each adjust and field takes the same b call
/// with the argument 2 as its first argument.
/// </summary>
internal class ShapePresetWedge
{
    /// <summary>
    /// Parameterless. 23520 is the only starting adjust value. 73490 appears both as the Pin
    /// field's bound and in the CellItem's filled triple, which has the form (constant, 0, 73490),
    /// so the two carry the same range.
    /// </summary>
    public static GeometryXmlWriter BuildWedgeGeometry()
    {
        // Thirteen commands read twenty-four values: the MoveTo and eleven LineTo take a pair each
        // (12 × 2 = 24) and Close takes none. Each consecutive pair of points, including the
        // closing edge back to the start, shares one of its two values, so each edge changes just
        // one value. The points use four distinct first values and four distinct second values.
        // The first LinkItem repeats the path's first point and the second repeats its seventh
        // point.
        GeometryXmlWriter result = new GeometryXmlWriter
            (
            #region AdjustValues
            new Spire.Presentation.ShapeAdjust[]
            {
                new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), 23520L),
            }
            #endregion
            ,
            new PackedField[]
            {
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2),ByteCode.Pin, 0L, 27273042316901L, 73490L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2),ByteCode.MultiplyDivide, -27273042329602L, 73490L, 200000L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2),ByteCode.MultiplyDivide, -27273042329603L, 73490L, 200000L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2),ByteCode.MultiplyDivide, -27273042329604L, -27273042329612L, 200000L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2),ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329613L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2),ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329615L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2),ByteCode.AddSubtract, -27273042329606L, -27273042329615L, 0L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2),ByteCode.AddSubtract, -27273042329606L, -27273042329613L, 0L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2),ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329614L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2),ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329615L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2),ByteCode.AddSubtract, -27273042329607L, -27273042329615L, 0L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2),ByteCode.AddSubtract, -27273042329607L, -27273042329614L, 0L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2),ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2),ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2),ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true),
            }
            ,
            new GeometryXmlWriter.AdjustItem[]
            {
                new GeometryXmlWriter.AdjustItem(-27273042329619L, -27273042329607L, 0L),
                new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329623L, -27273042329624L),
                new GeometryXmlWriter.AdjustItem(-27273042329616L, -27273042329607L, -27273042329625L),
                new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329620L, -27273042329626L),
            }
            ,
            new GeometryXmlWriter.CellItem[]
            {
                new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 73490L, -27273042329608L, -27273042329621L),
            }
            ,
            new GeometryPath[]
            {
                new GeometryPath(new ByteKind[] { ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo,
                        ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.Close },
                                new long[] { -27273042329616L, -27273042329621L, -27273042329617L, -27273042329621L,
                                -27273042329617L, -27273042329620L, -27273042329618L, -27273042329620L,
                                -27273042329618L, -27273042329621L, -27273042329619L, -27273042329621L,
                                -27273042329619L, -27273042329622L, -27273042329618L, -27273042329622L,
                                -27273042329618L, -27273042329623L, -27273042329617L, -27273042329623L,
                                -27273042329617L, -27273042329622L, -27273042329616L, -27273042329622L },
                                0L, 0L, ByteFlag.Normal, true, true ),
            },
            new GeometryXmlWriter.LinkItem(-27273042329616L, -27273042329621L),
            new GeometryXmlWriter.LinkItem(-27273042329619L, -27273042329622L)
            );
        // Returns the writer built above; this class keeps no reference to it, so each call yields
        // a new instance.
        return result;
    }
}
