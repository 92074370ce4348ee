/// <summary>
/// Builds a GeometryXmlWriter with no ShapeAdjust defaults, five PackedField entries, four
/// AdjustItem entries, a null CellItem group, three GeometryPath objects and two LinkItem values.
/// Every b call in the method passes 4.
/// </summary>
internal class ThreePathShapeBuilder
{
    /// <summary>
    /// Each call creates new arrays and a new writer and reads no state.
    /// </summary>
    public static GeometryXmlWriter BuildThreePathGeometry()
    {
            // Only the first PackedField, with operands 7 and 8, has flag: false. Paths one and
            // three have identical kinds and values, 0, 0, 1, 0, 1, 1, 0, 1, with size values 1
            // and 1. They differ only in the ByteFlag (1 versus 0) and the two flags (false, false
            // versus true, true). The middle path alternates kinds 1 and 2 twice with no default
            // kind, and its values reach 8, matching its size values of 8 and 8. Only the fourth
            // AdjustItem has 0 as its third value.
            return new GeometryXmlWriter(new Spire.Presentation.ShapeAdjust[0], new PackedField[5]
            {
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), (ByteCode)(byte)0, -27273042329602L, 7L, 8L, flag: false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), (ByteCode)(byte)0, -27273042329601L, 3L, 4L, flag: true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), (ByteCode)(byte)0, -27273042329601L, 1L, 2L, flag: true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), (ByteCode)(byte)0, -27273042329601L, 1L, 4L, flag: true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), (ByteCode)(byte)0, -27273042329602L, 1L, 8L, flag: true)
            }, new GeometryXmlWriter.AdjustItem[4]
            {
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329613L),
            new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329614L),
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329615L),
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L)
            }, (GeometryXmlWriter.CellItem[])null, new GeometryPath[3]
            {
            new GeometryPath(new ByteKind[5]
            {
            (ByteKind)1,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)2,
            default(ByteKind)
            }, new long[8] { 0L, 0L, 1L, 0L, 1L, 1L, 0L, 1L }, 1L, 1L, (ByteFlag)(byte)1, flag: false, flag2: false),
            new GeometryPath(new ByteKind[4]
            {
            (ByteKind)1,
            (ByteKind)2,
            (ByteKind)1,
            (ByteKind)2
            }, new long[8] { 1L, 0L, 1L, 8L, 7L, 0L, 7L, 8L }, 8L, 8L, (ByteFlag)(byte)0, flag: true, flag2: false),
            new GeometryPath(new ByteKind[5]
            {
            (ByteKind)1,
            (ByteKind)2,
            (ByteKind)2,
            (ByteKind)2,
            default(ByteKind)
            }, new long[8] { 0L, 0L, 1L, 0L, 1L, 1L, 0L, 1L }, 1L, 1L, (ByteFlag)(byte)0, flag: true, flag2: true)
            }, new GeometryXmlWriter.LinkItem(-27273042329616L, -27273042329609L), new GeometryXmlWriter.LinkItem(-27273042329612L, -27273042329611L));
    }
}
