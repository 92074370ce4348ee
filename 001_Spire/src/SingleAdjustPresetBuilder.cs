/// <summary>
/// Builds a fixed geometry description with a single ShapeAdjust and passes it to a new
/// GeometryXmlWriter. The method creates ten PackedField entries, four AdjustItem entries, one
/// CellItem and one path, in the same order as the other preset builders. It hands them to the
/// constructor with two inline LinkItem values, and each call allocates all of them anew.
/// </summary>
internal class SingleAdjustPresetBuilder
{
    public static GeometryXmlWriter BuildSingleAdjustPreset()
    {
        // Key 11 goes into every TextLineFormatCollection.b call below, always with an empty first
        // argument.
        int key = 11;
        Spire.Presentation.ShapeAdjust[] adjusts = new Spire.Presentation.ShapeAdjust[]
        {
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 16667L)
        };
        // Besides 100000, two plain operands appear: 50000 in the code 11 entry at index 0 and
        // 29289 at index 4. The last three entries are flagged true.
        PackedField[] fields = new PackedField[]
        {
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)11, 0L, 27273042316901L, 50000L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329604L, -27273042329612L, 100000L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329610L, 0L, -27273042329613L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329611L, 0L, -27273042329613L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329613L, 29289L, 100000L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329610L, 0L, -27273042329616L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329611L, 0L, -27273042329616L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329601L, 3L, 4L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329601L, 1L, 2L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329601L, 1L, 4L, true)
        };
        GeometryXmlWriter.AdjustItem[] adjustItems = new GeometryXmlWriter.AdjustItem[]
        {
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329619L),
            new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329620L),
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329621L),
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L)
        };
        // The only CellItem fills its first triple, (27273042316901, 0, 50000), which repeats the
        // ByteCode 11 field at index 0, and leaves the second triple as three long.MaxValue.
        GeometryXmlWriter.CellItem[] cellItems = new GeometryXmlWriter.CellItem[]
        {
            new GeometryXmlWriter.CellItem(false, 27273042316901L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329613L, -27273042329609L)
        };
        // After the opening kind 1, kind 3 alternates with kind 2. The other single-path builders
        // use kind 2 throughout.
        ByteKind[] kinds = new ByteKind[]
        {
            (ByteKind)1, (ByteKind)3, (ByteKind)2, (ByteKind)3, (ByteKind)2, (ByteKind)3, (ByteKind)2, (ByteKind)3, (ByteKind)0
        };
        // The twenty-four values break down as 2 for kind 1, 3 × 2 for kind 2 and 4 × 4 for kind
        // 3, so each kind 3 entry takes four values; one of the values is a literal 0.
        GeometryPath[] paths = new GeometryPath[]
        {
            new GeometryPath(kinds, new long[] { -27273042329608L, -27273042329613L, -27273042329613L, -27273042329613L, -27273042329620L, -27273042329621L, -27273042329614L, -27273042329609L, -27273042329613L, -27273042329613L, -27273042329619L, -27273042329621L, -27273042329610L, -27273042329615L, -27273042329613L, -27273042329613L, 0L, -27273042329621L, -27273042329613L, -27273042329611L, -27273042329613L, -27273042329613L, -27273042329621L, -27273042329621L }, 0L, 0L, (ByteFlag)1, true, true)
        };
        // The first LinkItem repeats the same constant, -27273042329616, in both positions.
        return new GeometryXmlWriter(adjusts, fields, adjustItems, cellItems, paths, new GeometryXmlWriter.LinkItem(-27273042329616L, -27273042329616L), new GeometryXmlWriter.LinkItem(-27273042329617L, -27273042329618L));
    }
}
