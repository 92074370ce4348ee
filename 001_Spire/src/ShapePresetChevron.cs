/// <summary>
/// Builds a fixed geometry from one ShapeAdjust of 25000, fifteen PackedField formulas, eight
/// AdjustItem entries, one CellItem, a path of two closed subpaths and two LinkItem values, all
/// passed positionally into a GeometryXmlWriter. Nothing is read from fields or parameters, so each
/// call creates an independent writer from identical constants. Besides Pin, MultiplyDivide and
/// AddSubtract, this table uses one Cosine and one Sine entry. Each of them takes a reference, the
/// literal 2700000 and 0 as its third operand. Every ShapeAdjust and PackedField takes the same b
/// call with the argument 19 as its first argument.
/// </summary>
internal class ShapePresetChevron
{
    /// <summary>
    /// Static and parameterless. The only starting adjust value is the single ShapeAdjust at 25000,
    /// and the first PackedField is a Pin with 0 and 50000 as its outer operands.
    /// </summary>
    public static GeometryXmlWriter BuildChevronGeometry()
    {
        // Each subpath is a MoveTo, four ArcTo and a Close, and the value array holds 36 entries:
        // 2 for the MoveTo plus 4 for each ArcTo gives 18 per subpath, twice. Within each subpath,
        // all four arcs repeat the same first two values. The first subpath supplies references as
        // each arc's fourth value, while the second passes the literal -5400000 to all four arcs.
        // In each subpath, one arc takes 0 as its third value. The lone CellItem is the only one
        // among these builders that passes true. It repeats the first Pin field's constant and its
        // 0 to 50000 range.
        GeometryXmlWriter result = new GeometryXmlWriter
            (
            #region AdjustValues
            new Spire.Presentation.ShapeAdjust[]
            {
                new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19), 25000L),
            }
            #endregion
            ,
            new PackedField[]
            {
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19),ByteCode.Pin, 0L, 27273042316901L, 50000L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19),ByteCode.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19),ByteCode.AddSubtract, -27273042329622L, 0L, -27273042329613L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19),ByteCode.AddSubtract, -27273042329623L, 0L, -27273042329613L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19),ByteCode.Cosine, -27273042329622L, 2700000L, 0L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19),ByteCode.Sine, -27273042329623L, 2700000L, 0L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19),ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329616L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19),ByteCode.AddSubtract, -27273042329606L, -27273042329616L, 0L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19),ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329617L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19),ByteCode.AddSubtract, -27273042329607L, -27273042329617L, 0L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19),ByteCode.MultiplyDivide, -27273042329602L, 1L, 2L, true),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19),ByteCode.MultiplyDivide, -27273042329603L, 1L, 2L, true),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19),ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19),ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19),ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true),
            }
            ,
            new GeometryXmlWriter.AdjustItem[]
            {
                new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329624L),
                new GeometryXmlWriter.AdjustItem(-27273042329618L, -27273042329620L, -27273042329624L),
                new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329625L),
                new GeometryXmlWriter.AdjustItem(-27273042329618L, -27273042329621L, -27273042329626L),
                new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329626L),
                new GeometryXmlWriter.AdjustItem(-27273042329619L, -27273042329621L, -27273042329626L),
                new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L),
                new GeometryXmlWriter.AdjustItem(-27273042329619L, -27273042329620L, -27273042329624L),
            }
            ,
            new GeometryXmlWriter.CellItem[]
            {
                new GeometryXmlWriter.CellItem(true, 27273042316901L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329613L, -27273042329607L),
            }
            ,
            new GeometryPath[]
            {
                new GeometryPath(new ByteKind[] { ByteKind.MoveTo, ByteKind.ArcTo, ByteKind.ArcTo, ByteKind.ArcTo, ByteKind.ArcTo, ByteKind.Close,
                        ByteKind.MoveTo, ByteKind.ArcTo, ByteKind.ArcTo, ByteKind.ArcTo, ByteKind.ArcTo, ByteKind.Close },
                                new long[] { -27273042329608L, -27273042329607L,
                                -27273042329622L, -27273042329623L,
                                -27273042329625L, -27273042329626L,
                                -27273042329622L, -27273042329623L,
                                -27273042329624L, -27273042329626L,
                                -27273042329622L, -27273042329623L,
                                0L, -27273042329626L,
                                -27273042329622L, -27273042329623L,
                                -27273042329626L, -27273042329626L,
                                -27273042329613L, -27273042329607L,
                                -27273042329614L, -27273042329615L,
                                -27273042329625L, -5400000L,
                                -27273042329614L, -27273042329615L,
                                -27273042329626L, -5400000L,
                                -27273042329614L, -27273042329615L,
                                0L, -5400000L,
                                -27273042329614L, -27273042329615L,
                                -27273042329624L, -5400000L },
                                0L, 0L, ByteFlag.Normal, true, true ),
            },
            new GeometryXmlWriter.LinkItem(-27273042329618L, -27273042329620L),
            new GeometryXmlWriter.LinkItem(-27273042329619L, -27273042329621L)
            );
        // Returns the freshly built writer; this class keeps no reference to it, so every call
        // yields a new instance.
        return result;
    }
}
