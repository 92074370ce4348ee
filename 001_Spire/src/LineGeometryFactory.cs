/*
 * Builds the simplest writer of the set: no adjust entries, no packed fields, null adjust items
 * and cells, and one path whose kinds 1 and 2 take four values.
 */
using Spire.Presentation;

internal class LineGeometryFactory
{
    public static GeometryXmlWriter CreateLineGeometry()
    {
        // Unlike every other path here, this one has no closing kind 0 and passes ByteFlag 0. Its
        // two link items repeat the path's two value pairs.
        return new GeometryXmlWriter(new ShapeAdjust[0], new PackedField[0], (GeometryXmlWriter.AdjustItem[])null, (GeometryXmlWriter.CellItem[])null, new GeometryPath[]
        {
            new GeometryPath(new ByteKind[]
            {
                (ByteKind)1,
                (ByteKind)2
            }, new long[]
            {
                -27273042329608L,
                -27273042329609L,
                -27273042329610L,
                -27273042329611L
            }, 0L, 0L, (ByteFlag)0, true, true)
        }, new GeometryXmlWriter.LinkItem(-27273042329608L, -27273042329609L), new GeometryXmlWriter.LinkItem(-27273042329610L, -27273042329611L));
    }
}
