/// <summary>
/// Supplies one fixed shape definition as a GeometryXmlWriter, built only from literal data with no
/// inputs and no shared state. All data goes straight into the writer's constructor as six groups:
/// one adjust value, a chain of twelve PackedField formulas, three AdjustItem entries, one
/// CellItem, two GeometryPath outlines and two LinkItem values. The method evaluates no formula and
/// writes nothing itself; it only assembles these arguments in the order the constructor takes
/// them.
/// </summary>
internal class GeometryBuilderC {
    /// <summary>
    /// Static and parameterless, so each call builds a new writer and new argument arrays from the
    /// same literals; separate calls never return the same object.
    /// </summary>
    public static GeometryXmlWriter BuildGeometryVariantC() {
        // The single ShapeAdjust carries 8333, and each PackedField pairs a ByteCode with three
        // long operands and a flag. The last three fields apply MultiplyDivide to one shared
        // operand with operand pairs 1,4 then 3,4 then 1,2, and only they set the flag to true.
        // CellItem passes long.MaxValue in its first three numeric slots. Both paths reuse the
        // same twelve values, a count matching two per MoveTo and LineTo and four per ArcTo
        // (2+4+2+4). The second path drops Close, uses ByteFlag.None and passes true for both
        // trailing flags.
        return new GeometryXmlWriter(new Spire.Presentation.ShapeAdjust[] {
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", 12), 8333L),
        }
        , new PackedField[] {
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 12), ByteCode.MultiplyDivide, 50000L, -27273042329603L, -27273042329604L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 12), ByteCode.Pin, 0L, 27273042316901L, -27273042329612L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 12), ByteCode.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 12), ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329614L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 12), ByteCode.Cos, -27273042329602L, 2700000L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 12), ByteCode.Sin, -27273042329614L, 2700000L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 12), ByteCode.AddSubtract, -27273042329608L, -27273042329616L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 12), ByteCode.AddSubtract, -27273042329614L, 0L, -27273042329617L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 12), ByteCode.AddSubtract, -27273042329611L, -27273042329617L, -27273042329614L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 12), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 12), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 12), ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
        }
        , new GeometryXmlWriter.AdjustItem[] {
            new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329609L, -27273042329621L),
            new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329611L, -27273042329622L),
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, -27273042329623L),
        }
        , new GeometryXmlWriter.CellItem[] {
            new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, -27273042329612L, -27273042329610L, -27273042329614L),
        }
        , new GeometryPath[] {
            new GeometryPath(new ByteKind[] {
                    ByteKind.MoveTo,
                    ByteKind.ArcTo,
                    ByteKind.LineTo,
                    ByteKind.ArcTo,
                    ByteKind.Close }
            , new long[] {
                    -27273042329608L,
                    -27273042329609L,
                    -27273042329602L,
                    -27273042329614L,
                    -27273042329622L,
                    -27273042329621L,
                    -27273042329610L,
                    -27273042329615L,
                    -27273042329602L,
                    -27273042329614L,
                    0L,
                    -27273042329621L }
            , 0L, 0L, ByteFlag.Normal, false, false),
            new GeometryPath(new ByteKind[] {
                    ByteKind.MoveTo,
                    ByteKind.ArcTo,
                    ByteKind.LineTo,
                    ByteKind.ArcTo }
            , new long[] {
                    -27273042329608L,
                    -27273042329609L,
                    -27273042329602L,
                    -27273042329614L,
                    -27273042329622L,
                    -27273042329621L,
                    -27273042329610L,
                    -27273042329615L,
                    -27273042329602L,
                    -27273042329614L,
                    0L,
                    -27273042329621L }
            , 0L, 0L, ByteFlag.None, true, true),
        }
        , new GeometryXmlWriter.LinkItem(-27273042329608L, -27273042329619L), new GeometryXmlWriter.LinkItem(-27273042329618L, -27273042329620L));
    }
}
