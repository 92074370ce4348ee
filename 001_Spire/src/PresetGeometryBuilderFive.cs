/// <summary>
/// Builds a GeometryXmlWriter entirely from constant tables in one constructor call inside the
/// static Build method: an empty adjust array, five PackedField entries, four AdjustItem entries, a
/// null CellItem array, one GeometryPath and two LinkItem values, with a new instance returned on
/// each call.
/// </summary>
internal class PresetGeometryBuilderFive
{
    public static GeometryXmlWriter Build()
    {
        // The same key goes to every TextLineFormatCollection.b call below, each with the same
        // empty first argument.
        int nameKey = 11;
        // All five PackedField entries use code 0, and only the first has false as its last
        // argument. The path's kinds 1, 2, 2, 0 fit its six values if kinds 1 and 2 each take two
        // values and kind 0 takes none. No value in that array exceeds the 2 and 2 passed after
        // it.
        GeometryXmlWriter geometry = new GeometryXmlWriter(new Spire.Presentation.ShapeAdjust[0], new PackedField[5]
        {
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329602L, 3L, 4L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329601L, 3L, 4L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329602L, 1L, 4L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329601L, 1L, 2L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", nameKey), (ByteCode)0, -27273042329601L, 1L, 4L, true)
        }, new GeometryXmlWriter.AdjustItem[4]
        {
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329613L),
            new GeometryXmlWriter.AdjustItem(-27273042329614L, -27273042329607L, -27273042329615L),
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329616L),
            new GeometryXmlWriter.AdjustItem(-27273042329612L, -27273042329607L, 0L)
        }, null, new GeometryPath[1]
        {
            new GeometryPath(new ByteKind[4]
            {
                (ByteKind)1,
                (ByteKind)2,
                (ByteKind)2,
                (ByteKind)0
            }, new long[6]
            {
                0L,
                0L,
                2L,
                0L,
                1L,
                2L
            }, 2L, 2L, (ByteFlag)1, true, true)
        }, new GeometryXmlWriter.LinkItem(-27273042329614L, -27273042329609L), new GeometryXmlWriter.LinkItem(-27273042329612L, -27273042329607L));
        // Nothing touches the instance between construction and return, so its contents come only
        // from the literals above.
        return geometry;
    }
}
