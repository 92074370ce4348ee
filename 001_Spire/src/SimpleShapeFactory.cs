/*
 * Builds a fixed geometry from three paths that share one guide table and one handle table, then
 * returns it as a GeometryXmlWriter with an empty adjust array and null cells. Two paths are
 * outlines of one MoveTo and four ArcTo steps over the same point values. The other path draws two
 * separate line segments. The third path gets a cloned array, so the outlines never share one
 * array object.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class SimpleShapeFactory {
    public static GeometryXmlWriter CreateSimpleGeometry() {
        int nameKey = 10;
        ShapeAdjust[] adjusts = new ShapeAdjust[0];
        // The Cosine and Sine entries both take 2700000 and differ only in their first operand.
        // The four AddSubtract entries form two pairs whose second and third operands are swapped,
        // for example (-27273042329606, 0, -27273042329612) and (-27273042329606, -27273042329612,
        // 0).
        PackedField[] guides = new PackedField[] {
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.Cosine, -27273042329618L, 2700000L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.Sine, -27273042329619L, 2700000L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329612L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329606L, -27273042329612L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329613L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329607L, -27273042329613L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329602L, 1L, 2L, true),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329603L, 1L, 2L, true),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true)
        };
        GeometryXmlWriter.AdjustItem[] handles = new GeometryXmlWriter.AdjustItem[] {
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329620L),
            new GeometryXmlWriter.AdjustItem(-27273042329614L, -27273042329616L, -27273042329620L),
            new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329621L),
            new GeometryXmlWriter.AdjustItem(-27273042329614L, -27273042329617L, -27273042329622L),
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329622L),
            new GeometryXmlWriter.AdjustItem(-27273042329615L, -27273042329617L, -27273042329622L),
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L),
            new GeometryXmlWriter.AdjustItem(-27273042329615L, -27273042329616L, -27273042329620L)
        };
        // The eighteen values are two for the MoveTo and four for each of the four ArcTo steps.
        // Every arc group starts with -27273042329618 and -27273042329619, the same values that
        // open the Cosine and Sine guides.
        long[] arcPoints = new long[] { -27273042329608L, -27273042329607L, -27273042329618L, -27273042329619L, -27273042329621L, -27273042329622L, -27273042329618L, -27273042329619L, -27273042329620L, -27273042329622L, -27273042329618L, -27273042329619L, 0L, -27273042329622L, -27273042329618L, -27273042329619L, -27273042329622L, -27273042329622L };
        // The middle path's four points make two MoveTo-LineTo segments: one keeps its first value
        // at -27273042329606, the other keeps its second at -27273042329607. The third path's
        // Clone gives a separate long array with equal values, so a later change to one outline's
        // points does not reach the other.
        GeometryPath[] paths = new GeometryPath[] {
            new GeometryPath(new ByteKind[] { ByteKind.MoveTo, ByteKind.ArcTo, ByteKind.ArcTo, ByteKind.ArcTo, ByteKind.ArcTo, ByteKind.Close }, arcPoints, 0L, 0L, ByteFlag.Normal, false, false),
            new GeometryPath(new ByteKind[] { ByteKind.MoveTo, ByteKind.LineTo, ByteKind.MoveTo, ByteKind.LineTo }, new long[] { -27273042329606L, -27273042329609L, -27273042329606L, -27273042329611L, -27273042329608L, -27273042329607L, -27273042329610L, -27273042329607L }, 0L, 0L, ByteFlag.None, true, false),
            new GeometryPath(new ByteKind[] { ByteKind.MoveTo, ByteKind.ArcTo, ByteKind.ArcTo, ByteKind.ArcTo, ByteKind.ArcTo, ByteKind.Close }, (long[])arcPoints.Clone(), 0L, 0L, ByteFlag.None, true, true)
        };
        return new GeometryXmlWriter(adjusts, guides, handles, null, paths, new GeometryXmlWriter.LinkItem(-27273042329614L, -27273042329616L), new GeometryXmlWriter.LinkItem(-27273042329615L, -27273042329617L));
    }
}
