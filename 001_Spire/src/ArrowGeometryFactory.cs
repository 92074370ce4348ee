/*
 * Builds a new GeometryXmlWriter on every call from constant tables passed to its constructor in a
 * fixed order: adjust entries (none here), packed fields, adjust items, cell items (null here),
 * drawing paths and two link items. Every table is an array literal inside the single static
 * method, so each call allocates fresh arrays and a fresh writer, and no state carries over
 * between calls. Because the constructor arguments are positional, an array placed in the wrong
 * slot will still compile whenever the element types happen to match.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

/// <summary>
/// Holds only the static factory below and has no fields, so nothing needs to be set up before the
/// method is called.
/// </summary>
internal class ArrowGeometryFactory
{
    /// <summary>
    /// The returned writer gets an empty ShapeAdjust array, seven packed fields, sixteen adjust
    /// items, a null cell array and four paths. Each path uses the same kind sequence 1, 2, 2, 2, 0
    /// with eight values. That fits the pattern seen across these factories, in which kinds 1 and 2
    /// each line up with two values and kind 0 with none.
    /// </summary>
    public static GeometryXmlWriter CreateArrowGeometry()
    {
        // The same value goes to every TextLineFormatCollection.b call in this method, always with
        // the same empty first argument, so all seven b results here share it; each other factory
        // passes its own value.
        int key = 12;
        // Only the last three packed fields are flagged true, and they carry small literal pairs
        // (1 and 2, 3 and 4, 1 and 4) where the others carry large negative values. Only the first
        // field uses ByteCode 10. Values such as -27273042329613 recur in the fields, the adjust
        // items, the paths and the first link item, which passes that value twice. An edit to one
        // occurrence therefore does not carry over to the others.
        return new GeometryXmlWriter(new ShapeAdjust[0], new PackedField[]
        {
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)10, -27273042329602L, -27273042329603L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, 1L, -27273042329612L, 20L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)1, 0L, -27273042329611L, -27273042329613L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)1, 0L, -27273042329610L, -27273042329613L, false),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, -27273042329601L, 1L, 2L, true),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, -27273042329601L, 3L, 4L, true),
            new PackedField(TextLineFormatCollection.b("", key), (ByteCode)(byte)0, -27273042329601L, 1L, 4L, true)
        }, new GeometryXmlWriter.AdjustItem[]
        {
            new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329609L, -27273042329616L),
            new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329613L, -27273042329616L),
            new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329614L, -27273042329616L),
            new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329611L, -27273042329616L),
            new GeometryXmlWriter.AdjustItem(-27273042329613L, -27273042329613L, -27273042329616L),
            new GeometryXmlWriter.AdjustItem(-27273042329613L, -27273042329615L, -27273042329616L),
            new GeometryXmlWriter.AdjustItem(-27273042329613L, -27273042329609L, -27273042329617L),
            new GeometryXmlWriter.AdjustItem(-27273042329615L, -27273042329609L, -27273042329617L),
            new GeometryXmlWriter.AdjustItem(-27273042329613L, -27273042329611L, -27273042329618L),
            new GeometryXmlWriter.AdjustItem(-27273042329615L, -27273042329611L, -27273042329618L),
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329609L, 0L),
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329613L, 0L),
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329614L, 0L),
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329611L, 0L),
            new GeometryXmlWriter.AdjustItem(-27273042329615L, -27273042329613L, 0L),
            new GeometryXmlWriter.AdjustItem(-27273042329615L, -27273042329614L, 0L)
        }, (GeometryXmlWriter.CellItem[])null, new GeometryPath[]
        {
            new GeometryPath(new ByteKind[]
            {
                (ByteKind)1,
                (ByteKind)2,
                (ByteKind)2,
                (ByteKind)2,
                (ByteKind)0
            }, new long[]
            {
                -27273042329608L,
                -27273042329609L,
                -27273042329613L,
                -27273042329609L,
                -27273042329613L,
                -27273042329613L,
                -27273042329608L,
                -27273042329613L
            }, 0L, 0L, (ByteFlag)1, true, true),
            new GeometryPath(new ByteKind[]
            {
                (ByteKind)1,
                (ByteKind)2,
                (ByteKind)2,
                (ByteKind)2,
                (ByteKind)0
            }, new long[]
            {
                -27273042329608L,
                -27273042329614L,
                -27273042329613L,
                -27273042329614L,
                -27273042329613L,
                -27273042329611L,
                -27273042329608L,
                -27273042329611L
            }, 0L, 0L, (ByteFlag)1, true, true),
            new GeometryPath(new ByteKind[]
            {
                (ByteKind)1,
                (ByteKind)2,
                (ByteKind)2,
                (ByteKind)2,
                (ByteKind)0
            }, new long[]
            {
                -27273042329615L,
                -27273042329609L,
                -27273042329610L,
                -27273042329609L,
                -27273042329610L,
                -27273042329613L,
                -27273042329615L,
                -27273042329613L
            }, 0L, 0L, (ByteFlag)1, true, true),
            new GeometryPath(new ByteKind[]
            {
                (ByteKind)1,
                (ByteKind)2,
                (ByteKind)2,
                (ByteKind)2,
                (ByteKind)0
            }, new long[]
            {
                -27273042329615L,
                -27273042329614L,
                -27273042329610L,
                -27273042329614L,
                -27273042329610L,
                -27273042329611L,
                -27273042329615L,
                -27273042329611L
            }, 0L, 0L, (ByteFlag)1, true, true)
        }, new GeometryXmlWriter.LinkItem(-27273042329613L, -27273042329613L), new GeometryXmlWriter.LinkItem(-27273042329615L, -27273042329614L));
    }
}
