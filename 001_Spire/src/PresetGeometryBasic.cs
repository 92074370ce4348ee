/// <summary>
/// Assembles one GeometryXmlWriter from literal tables: an empty ShapeAdjust array, seven
/// MultiplyDivide PackedField entries, four AdjustItem triples, one closed GeometryPath and two
/// LinkItem pairs. Nothing depends on input or shared state, so each call gives an equivalent
/// writer.
/// </summary>
internal class PresetGeometryBasic
{
    public static GeometryXmlWriter BuildBasicPresetGeometry()
    {
        PackedField[] D;
        GeometryXmlWriter.AdjustItem[] E;
        GeometryPath[] F;
        int G = 0;
        Spire.Presentation.ShapeAdjust[] C = new Spire.Presentation.ShapeAdjust[0];
        // The first four fractions pair up on the 21600 scale: 1018 + 20582 = 21600 and 3163 +
        // 18437 = 21600, so each pair lies equally far in from opposite edges. The last three take
        // 3/4, 1/2 and 1/4 of one shared operand.
        D = new PackedField[]{new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", G), ByteCode.MultiplyDivide, -27273042329602L, 1018L, 21600L, false), new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", G), ByteCode.MultiplyDivide, -27273042329602L, 20582L, 21600L, false), new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", G), ByteCode.MultiplyDivide, -27273042329603L, 3163L, 21600L, false), new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", G), ByteCode.MultiplyDivide, -27273042329603L, 18437L, 21600L, false), new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", G), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true), new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", G), ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true), new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", G), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true)};
        E = new GeometryXmlWriter.AdjustItem[]{new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329616L), new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329617L), new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329618L), new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L)};
        // Fourteen values feed six commands in a 21600 by 21600 space: two each for MoveTo and the
        // LineTos, four per ArcTo. The arcs reuse the third values of the first three AdjustItems.
        F = new GeometryPath[]{new GeometryPath(new ByteKind[]{ByteKind.MoveTo, ByteKind.LineTo, ByteKind.ArcTo, ByteKind.LineTo, ByteKind.ArcTo, ByteKind.Close }, new long[14] {3475L, 0L, 18125L, 0L, 3475L, 10800L, -27273042329616L, -27273042329617L, 3475L, 21600L, 3475L, 10800L, -27273042329618L, -27273042329617L}, 21600L, 21600L, ByteFlag.Normal, true, true)};
        return new GeometryXmlWriter(C, D, E, null, F, new GeometryXmlWriter.LinkItem(-27273042329612L, -27273042329614L), new GeometryXmlWriter.LinkItem(-27273042329613L, -27273042329615L));
    }
}
