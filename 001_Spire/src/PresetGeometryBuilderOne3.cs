internal class PresetGeometryBuilderOne3
{
    public static GeometryXmlWriter BuildPresetGeometry()
    {
        Spire.Presentation.ShapeAdjust[] adjusts;
        PackedField[] fields;
        GeometryXmlWriter.AdjustItem[] adjustItems;
        GeometryXmlWriter.CellItem[] cellItems;
        GeometryPath[] paths;
        ByteKind[] kinds;
        int key = 2;
        adjusts = new Spire.Presentation.ShapeAdjust[5];
        adjusts[0] = new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 25000L);
        adjusts[1] = new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 25000L);
        adjusts[2] = new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 25000L);
        adjusts[3] = new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 43750L);
        adjusts[4] = new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 75000L);
        Spire.Presentation.ShapeAdjust[] shapeAdjusts = adjusts;
        fields = new PackedField[]
        {
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)11, 0L, 27273042316902L, 25000L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329612L, 2L, 1L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)11, 0L, 27273042316901L, -27273042329613L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329614L, -27273042329604L, -27273042329603L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, 100000L, 0L, -27273042329615L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329616L, -27273042329603L, -27273042329604L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)11, 0L, 27273042316903L, -27273042329617L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329618L, -27273042329614L, 0L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329619L, -27273042329604L, -27273042329603L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)11, -27273042329620L, 27273042316905L, 100000L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329604L, -27273042329614L, 100000L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329604L, -27273042329612L, 100000L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329622L, 1L, 2L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329623L, 0L, -27273042329624L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329603L, -27273042329621L, 100000L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329604L, -27273042329618L, 100000L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329626L, 0L, -27273042329627L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329610L, 0L, -27273042329625L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329629L, 1L, 2L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)9, -27273042329630L, -27273042329628L, 0L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329631L, 100000L, -27273042329604L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)11, 0L, 27273042316904L, -27273042329632L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329604L, -27273042329633L, 100000L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329634L, 0L, -27273042329622L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)8, -27273042329635L, 0L, 0L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329622L, -27273042329636L, 0L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329610L, 0L, -27273042329623L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329638L, 0L, -27273042329623L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329639L, -27273042329625L, 0L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329629L, 0L, -27273042329634L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329640L, 0L, -27273042329636L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)2, -27273042329622L, -27273042329640L, 2L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329601L, 1L, 4L, true),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329601L, 3L, 4L, true),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329601L, 1L, 2L, true)
        };
        adjustItems = new GeometryXmlWriter.AdjustItem[]
        {
        new GeometryXmlWriter.AdjustItem(-27273042329639L, -27273042329628L, -27273042329644L),
        new GeometryXmlWriter.AdjustItem(-27273042329638L, -27273042329626L, -27273042329644L),
        new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329628L, 0L),
        new GeometryXmlWriter.AdjustItem(-27273042329643L, -27273042329609L, -27273042329645L),
        new GeometryXmlWriter.AdjustItem(-27273042329624L, -27273042329611L, -27273042329644L)
        };
        cellItems = new GeometryXmlWriter.CellItem[]
        {
        new GeometryXmlWriter.CellItem(false, 27273042316901L, 0L, -27273042329613L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329622L, -27273042329611L),
        new GeometryXmlWriter.CellItem(false, 27273042316902L, 0L, 25000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329639L, -27273042329611L),
        new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316903L, 0L, -27273042329617L, -27273042329639L, -27273042329628L),
        new GeometryXmlWriter.CellItem(false, 27273042316904L, 0L, -27273042329632L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329634L, -27273042329609L),
        new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316905L, -27273042329620L, 100000L, -27273042329610L, -27273042329626L)
        };
        paths = new GeometryPath[1];
        int pathIndex = 0;
        kinds = new ByteKind[16];
        kinds[0] = (ByteKind)1;
        kinds[1] = (ByteKind)2;
        kinds[2] = (ByteKind)3;
        kinds[3] = (ByteKind)2;
        kinds[4] = (ByteKind)3;
        kinds[5] = (ByteKind)2;
        kinds[6] = (ByteKind)2;
        kinds[7] = (ByteKind)2;
        kinds[8] = (ByteKind)2;
        kinds[9] = (ByteKind)2;
        kinds[10] = (ByteKind)2;
        kinds[11] = (ByteKind)3;
        kinds[12] = (ByteKind)2;
        kinds[13] = (ByteKind)3;
        kinds[14] = (ByteKind)2;
        paths[pathIndex] = new GeometryPath(kinds, new long[]
        {
        -27273042329608L, -27273042329611L, -27273042329608L, -27273042329634L, -27273042329634L, -27273042329634L, -27273042329646L, -27273042329644L, -27273042329641L, -27273042329609L,
        -27273042329634L, -27273042329634L, -27273042329645L, -27273042329644L, -27273042329629L, -27273042329628L, -27273042329610L, -27273042329628L, -27273042329638L, -27273042329626L,
        -27273042329639L, -27273042329628L, -27273042329640L, -27273042329628L, -27273042329640L, -27273042329637L, -27273042329636L, -27273042329636L, 0L, -5400000L,
        -27273042329637L, -27273042329622L, -27273042329636L, -27273042329636L, -27273042329645L, -5400000L, -27273042329622L, -27273042329611L
        }, 0L, 0L, (ByteFlag)1, true, true);
        return new GeometryXmlWriter(shapeAdjusts, fields, adjustItems, cellItems, paths, new GeometryXmlWriter.LinkItem(-27273042329608L, -27273042329609L), new GeometryXmlWriter.LinkItem(-27273042329610L, -27273042329611L));
    }
}
