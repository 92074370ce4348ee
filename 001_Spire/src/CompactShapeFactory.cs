/*
 * Builds one fixed geometry description and returns it as a GeometryXmlWriter. The writer receives
 * an empty adjust array, a list of guides, four handles, a single closed path and two link items,
 * all taken from literal constants. Nothing is read from outside, so each call builds new arrays
 * holding the same values.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class CompactShapeFactory {
    public static GeometryXmlWriter CreateCompactGeometry() {
        int nameKey = 4;
        ShapeAdjust[] adjusts = new ShapeAdjust[0];
        // Every guide passes the same key to TextLineFormatCollection.b. Only the first and last
        // operands vary between entries, and the entries flagged true all come after the two
        // flagged false.
        PackedField[] guides = new PackedField[] {
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329602L, 3L, 4L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329603L, 3L, 4L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329602L, 1L, 4L, true),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329603L, 1L, 4L, true)
        };
        GeometryXmlWriter.AdjustItem[] handles = new GeometryXmlWriter.AdjustItem[] {
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329614L),
            new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329615L),
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329616L),
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L)
        };
        // One MoveTo and three LineTo steps need four points; Close takes no values.
        ByteKind[] commands = new ByteKind[] { ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.Close };
        // The eight literals form the points (0,1), (1,0), (2,1) and (1,2), one pair per MoveTo or
        // LineTo. The two 2 values after the array match the largest coordinate used.
        GeometryPath[] paths = new GeometryPath[] {
            new GeometryPath(commands, new long[] { 0L, 1L, 1L, 0L, 2L, 1L, 1L, 2L }, 2L, 2L, ByteFlag.Normal, true, true)
        };
        // Cells are passed as null, and the two link items follow the paths.
        return new GeometryXmlWriter(adjusts, guides, handles, null, paths, new GeometryXmlWriter.LinkItem(-27273042329617L, -27273042329618L), new GeometryXmlWriter.LinkItem(-27273042329612L, -27273042329613L));
    }
}
