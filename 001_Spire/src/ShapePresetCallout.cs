/// <summary>
/// Assembles one fixed shape geometry by passing literal tables straight into a single
/// GeometryXmlWriter constructor, in this positional order: two ShapeAdjust entries, nineteen
/// PackedField formulas, four AdjustItem entries, two CellItem entries, one GeometryPath and two
/// LinkItem values. The builder is static and touches no field, so calls share nothing and each
/// call yields its own writer from the same constants. Data only flows inward, from the arrays to
/// the constructor, and the finished writer is returned as is. Each ShapeAdjust and PackedField
/// takes the same b call with the argument 15 as its first argument.
/// </summary>
internal class ShapePresetCallout
{
    /// <summary>
    /// Has no parameters and no branches, so the result depends only on the literals below. Both
    /// ShapeAdjust entries start from 33333. PackedField, CellItem, AdjustItem and path entries
    /// refer to one another through the same large negative and positive constants, so editing one
    /// constant can change every formula, cell or path point that repeats it.
    /// </summary>
    public static GeometryXmlWriter BuildCalloutGeometry()
    {
        // The path's seven commands read twelve values: the MoveTo and the five LineTo take one
        // pair each (6 × 2 = 12) and Close takes none, so a command added without its pair shifts
        // every later point. Each CellItem fills one triple and sets the other to long.MaxValue
        // throughout. The filled triples reuse the operands of the two Pin fields, reordered from
        // (0, constant, bound) to (constant, 0, bound). Only the last three PackedField entries
        // pass true, and they apply the pairs 1 and 4, 1 and 2, and 3 and 4 to one shared input.
        GeometryXmlWriter result = new GeometryXmlWriter
            (
            #region AdjustValues
            new Spire.Presentation.ShapeAdjust[]
            {
                new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 33333L),
                new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), 33333L),
            }
            #endregion
            ,
            new PackedField[]
            {
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15),ByteCode.MultiplyDivide, 100000L, -27273042329602L, -27273042329604L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15),ByteCode.Pin, 0L, 27273042316902L, -27273042329612L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15),ByteCode.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15),ByteCode.MultiplyDivide, -27273042329603L, -27273042329614L, -27273042329602L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15),ByteCode.AddSubtract, -27273042329603L, 0L, -27273042329615L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15),ByteCode.MultiplyDivide, 100000L, -27273042329616L, -27273042329604L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15),ByteCode.Pin, 0L, 27273042316901L, -27273042329617L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15),ByteCode.MultiplyDivide, -27273042329604L, -27273042329618L, 100000L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15),ByteCode.MultiplyDivide, -27273042329619L, -27273042329602L, -27273042329603L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15),ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329620L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15),ByteCode.MultiplyDivide, -27273042329614L, -27273042329603L, -27273042329602L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15),ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329622L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15),ByteCode.MultiplyDivide, -27273042329614L, 1L, 2L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15),ByteCode.AddDivide, -27273042329623L, -27273042329611L, 2L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15),ByteCode.AddDivide, -27273042329621L, -27273042329610L, 2L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15),ByteCode.MultiplyDivide, -27273042329619L, 1L, 2L, false),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15),ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15),ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
                new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15),ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true),
            }
            ,
            new GeometryXmlWriter.AdjustItem[]
            {
                new GeometryXmlWriter.AdjustItem(-27273042329626L, -27273042329627L, 0L),
                new GeometryXmlWriter.AdjustItem(-27273042329624L, -27273042329625L, -27273042329628L),
                new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329629L),
                new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329630L),
            }
            ,
            new GeometryXmlWriter.CellItem[]
            {
                new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, -27273042329617L, -27273042329608L, -27273042329619L),
                new GeometryXmlWriter.CellItem(false, 27273042316902L, 0L, -27273042329612L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329614L, -27273042329609L),
            }
            ,
            new GeometryPath[]
            {
                new GeometryPath(new ByteKind[] { ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo,
                        ByteKind.LineTo, ByteKind.Close },
                                new long[] { -27273042329608L, -27273042329609L,
                                -27273042329610L, -27273042329609L,
                                -27273042329621L, -27273042329619L,
                                -27273042329614L, -27273042329619L,
                                -27273042329614L, -27273042329623L,
                                -27273042329608L, -27273042329611L },
                                0L, 0L, ByteFlag.Normal, true, true ),
            },
            new GeometryXmlWriter.LinkItem(-27273042329608L, -27273042329609L),
            new GeometryXmlWriter.LinkItem(-27273042329610L, -27273042329611L)
            );
        // Returns the writer built on the previous statement; this class keeps no reference to it,
        // so every call hands out a separate instance.
        return result;
    }
}
