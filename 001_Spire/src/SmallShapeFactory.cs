/*
 * Builds a fixed geometry whose one closed path mixes literal coordinates with constant values
 * inside a single ArcTo step. It is returned as a GeometryXmlWriter with an empty adjust array and
 * null cells.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class SmallShapeFactory {
    public static GeometryXmlWriter CreateSmallGeometry() {
        int nameKey = 1;
        ShapeAdjust[] adjusts = new ShapeAdjust[0];
        // Two guides on -27273042329602 use the factor pairs 5, 6 and 1, 6; the other three share
        // -27273042329601.
        PackedField[] guides = new PackedField[] {
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329602L, 5L, 6L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329602L, 1L, 6L, true)
        };
        GeometryXmlWriter.AdjustItem[] handles = new GeometryXmlWriter.AdjustItem[] {
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329613L),
            new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329614L),
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329615L),
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L)
        };
        ByteKind[] commands = new ByteKind[] { ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.ArcTo, ByteKind.LineTo, ByteKind.Close };
        // The twelve values are two each for the MoveTo and the three LineTo steps, and four for
        // the ArcTo. The arc's last two values are the third values of the first two handle
        // entries. The literal coordinates reach 6, matching the two 6 values after the array.
        GeometryPath[] paths = new GeometryPath[] {
            new GeometryPath(commands, new long[] { 0L, 3L, 1L, 0L, 5L, 0L, 1L, 3L, -27273042329613L, -27273042329614L, 1L, 6L }, 6L, 6L, ByteFlag.Normal, true, true)
        };
        return new GeometryXmlWriter(adjusts, guides, handles, null, paths, new GeometryXmlWriter.LinkItem(-27273042329616L, -27273042329609L), new GeometryXmlWriter.LinkItem(-27273042329612L, -27273042329611L));
    }
}
