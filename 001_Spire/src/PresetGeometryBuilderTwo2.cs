internal class PresetGeometryBuilderTwo2
{
    public static GeometryXmlWriter BuildAlternatePresetGeometry()
    {
        Spire.Presentation.ShapeAdjust[] adjusts;
        PackedField[] fields;
        GeometryXmlWriter.AdjustItem[] adjustItems;
        GeometryXmlWriter.CellItem[] cellItems;
        GeometryPath[] paths;
        ByteKind[] kinds;
        int key = 16;
        adjusts = new Spire.Presentation.ShapeAdjust[3];
        adjusts[0] = new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 19098L);
        adjusts[1] = new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 105146L);
        adjusts[2] = new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 110557L);
        Spire.Presentation.ShapeAdjust[] shapeAdjusts = adjusts;
        fields = new PackedField[]
        {
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)11, 0L, 27273042316901L, 50000L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329640L, 27273042316902L, 100000L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329641L, 27273042316903L, 100000L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329607L, 27273042316903L, 100000L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)7, -27273042329613L, 1080000L, 0L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)7, -27273042329613L, 18360000L, 0L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)13, -27273042329614L, 1080000L, 0L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)13, -27273042329614L, 18360000L, 0L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329606L, 0L, -27273042329616L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329606L, 0L, -27273042329617L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329606L, -27273042329617L, 0L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329606L, -27273042329616L, 0L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329615L, 0L, -27273042329618L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329615L, 0L, -27273042329619L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329613L, -27273042329612L, 50000L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329614L, -27273042329612L, 50000L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)7, -27273042329626L, 20520000L, 0L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)7, -27273042329626L, 3240000L, 0L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)13, -27273042329627L, 3240000L, 0L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)13, -27273042329627L, 20520000L, 0L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329606L, 0L, -27273042329628L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329606L, 0L, -27273042329629L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329606L, -27273042329629L, 0L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329606L, -27273042329628L, 0L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329615L, 0L, -27273042329630L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329615L, 0L, -27273042329631L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329615L, -27273042329627L, 0L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329615L, 0L, -27273042329627L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329602L, 1L, 2L, true),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329603L, 1L, 2L, true),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329601L, 3L, 4L, true),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329601L, 1L, 2L, true),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329601L, 1L, 4L, true)
        };
        adjustItems = new GeometryXmlWriter.AdjustItem[]
        {
        new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329642L),
        new GeometryXmlWriter.AdjustItem(-27273042329620L, -27273042329624L, -27273042329643L),
        new GeometryXmlWriter.AdjustItem(-27273042329621L, -27273042329625L, -27273042329644L),
        new GeometryXmlWriter.AdjustItem(-27273042329622L, -27273042329625L, -27273042329644L),
        new GeometryXmlWriter.AdjustItem(-27273042329623L, -27273042329624L, 0L)
        };
        cellItems = new GeometryXmlWriter.CellItem[]
        {
        new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 50000L, -27273042329606L, -27273042329639L)
        };
        paths = new GeometryPath[1];
        int pathIndex = 0;
        kinds = new ByteKind[11];
        kinds[0] = (ByteKind)1;
        kinds[1] = (ByteKind)2;
        kinds[2] = (ByteKind)2;
        kinds[3] = (ByteKind)2;
        kinds[4] = (ByteKind)2;
        kinds[5] = (ByteKind)2;
        kinds[6] = (ByteKind)2;
        kinds[7] = (ByteKind)2;
        kinds[8] = (ByteKind)2;
        kinds[9] = (ByteKind)2;
        paths[pathIndex] = new GeometryPath(kinds, new long[]
        {
        -27273042329620L, -27273042329624L, -27273042329633L, -27273042329636L, -27273042329606L, -27273042329609L, -27273042329634L, -27273042329636L, -27273042329623L, -27273042329624L,
        -27273042329635L, -27273042329637L, -27273042329622L, -27273042329625L, -27273042329606L, -27273042329638L, -27273042329621L, -27273042329625L, -27273042329632L, -27273042329637L
        }, 0L, 0L, (ByteFlag)1, true, true);
        return new GeometryXmlWriter(shapeAdjusts, fields, adjustItems, cellItems, paths, new GeometryXmlWriter.LinkItem(-27273042329632L, -27273042329636L), new GeometryXmlWriter.LinkItem(-27273042329635L, -27273042329638L));
    }
}
