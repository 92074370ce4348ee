/*
 * Assembles one preset shape geometry and returns it as a new GeometryXmlWriter. Adjust values,
 * packed formula fields, adjust items, one cell item, one path and two link items are built as
 * arrays and passed together to the writer's constructor. Each call builds fresh arrays, and no
 * state is kept between calls.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class FirstPresetGeometryFactory {
    public static GeometryXmlWriter CreateFirstPresetGeometry() {
        // Every name in the adjust and field entries comes from TextLineFormatCollection.b with
        // this same key, so changing it changes all of them together.
        int key = 3;
        // A single adjust, whose value is given as 50000.
        ShapeAdjust[] adjusts = new ShapeAdjust[] {
            new ShapeAdjust(TextLineFormatCollection.b("", key), 50000L)
        };
        // Nine fields in all: the first six pass false as the last argument and the final three
        // pass true.
        PackedField[] fields = new PackedField[] {
            new PackedField(TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, 100000L, -27273042329602L, -27273042329604L, false),
            new PackedField(TextLineFormatCollection.b("", key), ByteCode.Pin, 0L, 27273042316901L, -27273042329612L, false),
            new PackedField(TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false),
            new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329614L, false),
            new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddDivide, -27273042329615L, -27273042329610L, 2L, false),
            new PackedField(TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329615L, 1L, 2L, false),
            new PackedField(TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true),
            new PackedField(TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new PackedField(TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true)
        };
        GeometryXmlWriter.AdjustItem[] adjustItems = new GeometryXmlWriter.AdjustItem[] {
            new GeometryXmlWriter.AdjustItem(-27273042329617L, -27273042329609L, -27273042329618L),
            new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329619L),
            new GeometryXmlWriter.AdjustItem(-27273042329615L, -27273042329611L, -27273042329620L),
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L)
        };
        GeometryXmlWriter.CellItem[] cells = new GeometryXmlWriter.CellItem[] {
            new GeometryXmlWriter.CellItem(false, 27273042316901L, 0L, -27273042329612L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329615L, -27273042329609L)
        };
        GeometryPath[] paths = new GeometryPath[1];
        // One MoveTo and four LineTo entries, followed by a default entry.
        ByteKind[] kinds = new ByteKind[] {
            ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, default(ByteKind)
        };
        // The ten longs form five coordinate pairs, one for each MoveTo or LineTo entry in kinds.
        paths[0] = new GeometryPath(kinds, new long[] {
            -27273042329608L, -27273042329609L, -27273042329615L, -27273042329609L, -27273042329610L,
            -27273042329607L, -27273042329615L, -27273042329611L, -27273042329608L, -27273042329611L
        }, 0L, 0L, ByteFlag.Normal, true, true);
        // The two LinkItem arguments have the same type, so swapping them would still compile.
        return new GeometryXmlWriter(adjusts, fields, adjustItems, cells, paths,
            new GeometryXmlWriter.LinkItem(-27273042329608L, -27273042329609L),
            new GeometryXmlWriter.LinkItem(-27273042329616L, -27273042329611L));
    }
}
