/// <summary>
/// Builds a GeometryXmlWriter from constant tables through one constructor call in the static Build
/// method. It passes an empty adjust array, five PackedField entries, four AdjustItem entries, a
/// null CellItem array, one seven-step GeometryPath and two LinkItem values, and returns a new
/// instance on each call.
/// </summary>
internal class PresetGeometryBuilderFour
{
    public static GeometryXmlWriter Build()
    {
        // Shared by every TextLineFormatCollection.b call in this method, and the same key that
        // PresetGeometryBuilderTwo3 passes.
        int nameKey = 12;
        // The kinds (1, then five 2s, then 0) line up with the twelve path values at two values
        // for each kind 1 or 2 entry and none for kind 0: 6 × 2 = 12. Every path value lies
        // between 0 and the 10 and 10 passed after the array. As in PresetGeometryBuilderFive,
        // only the first PackedField has false as its last argument.
        GeometryXmlWriter geometry = new GeometryXmlWriter(new Spire.Presentation.ShapeAdjust[0], new PackedField[5]
        {
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329602L, 4L, 5L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329601L, 3L, 4L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329601L, 1L, 2L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329601L, 1L, 4L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329602L, 1L, 5L, true)
        }, new GeometryXmlWriter.AdjustItem[4]
        {
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329613L),
            new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329614L),
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329615L),
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L)
        }, null, new GeometryPath[1]
        {
            new GeometryPath(new ByteKind[7]
            {
                (ByteKind)1,
                (ByteKind)2,
                (ByteKind)2,
                (ByteKind)2,
                (ByteKind)2,
                (ByteKind)2,
                (ByteKind)0
            }, new long[12]
            {
                0L,
                5L,
                2L,
                0L,
                8L,
                0L,
                10L,
                5L,
                8L,
                10L,
                2L,
                10L
            }, 10L, 10L, (ByteFlag)1, true, true)
        }, new GeometryXmlWriter.LinkItem(-27273042329616L, -27273042329609L), new GeometryXmlWriter.LinkItem(-27273042329612L, -27273042329611L));
        // The instance is returned untouched, so everything it holds comes from the literals
        // above.
        return geometry;
    }
}
