/// <summary>
/// Supplies a smaller fixed GeometryXmlWriter: an empty adjust list, two PackedField formulas, two
/// AdjustItem entries and one MoveTo-LineTo path, with null passed for the CellItem array and both
/// LinkItem arguments.
/// </summary>
internal class GeometryBuilderD {
    /// <summary>
    /// Each call returns a new writer built from the same literals.
    /// </summary>
    public static GeometryXmlWriter BuildGeometryVariantD() {
        // The two formulas match the last entries of variant C, with operand pairs 1,4 and 3,4,
        // but call b with 8 instead of 12; the path's four values give two per command.
        return new GeometryXmlWriter(new Spire.Presentation.ShapeAdjust[] {
        }
        , new PackedField[] {
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 8), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 8), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true),
        }
        , new GeometryXmlWriter.AdjustItem[] {
            new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329611L, -27273042329612L),
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329609L, -27273042329613L),
        }
        , null, new GeometryPath[] {
            new GeometryPath(new ByteKind[] {
                    ByteKind.MoveTo,
                    ByteKind.LineTo }
            , new long[] {
                    -27273042329608L,
                    -27273042329611L,
                    -27273042329610L,
                    -27273042329609L }
            , 0L, 0L, ByteFlag.Normal, true, true),
        }
        , null, null);
    }
}
