/// <summary>
/// Assembles a GeometryXmlWriter from literal tables only: no ShapeAdjust values, four
/// MultiplyDivide PackedField entries, four AdjustItem triples, one closed five-point path and two
/// LinkItem pairs.
/// </summary>
internal class PresetGeometrySimple
{
    public static GeometryXmlWriter BuildSimplePresetGeometry()
    {
        PackedField[] D;
        GeometryXmlWriter.AdjustItem[] E;
        GeometryPath[] F;
        int G = 2;
        Spire.Presentation.ShapeAdjust[] C = new Spire.Presentation.ShapeAdjust[0];
        // The first three entries take 3/4, 1/2 and 1/4 of one operand, while the last takes 1/5
        // of a different one.
        D = new PackedField[]{new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", G), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true), new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", G), ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true), new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", G), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true), new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", G), ByteCode.MultiplyDivide, -27273042329603L, 1L, 5L, true)};
        E = new GeometryXmlWriter.AdjustItem[]{new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329612L), new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329613L), new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329614L), new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L)};
        // Ten coordinates in a 5 by 5 space trace (0,1), (1,0), (5,0), (5,5), (0,5) and then
        // close. The top-left corner is therefore cut by a diagonal from (0,1) to (1,0).
        F = new GeometryPath[]{new GeometryPath(new ByteKind[]{ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.Close }, new long[10] {0L, 1L, 1L, 0L, 5L, 0L, 5L, 5L, 0L, 5L}, 5L, 5L, ByteFlag.Normal, true, true)};
        return new GeometryXmlWriter(C, D, E, null, F, new GeometryXmlWriter.LinkItem(-27273042329608L, -27273042329615L), new GeometryXmlWriter.LinkItem(-27273042329610L, -27273042329611L));
    }
}
