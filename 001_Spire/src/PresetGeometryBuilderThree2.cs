internal class PresetGeometryBuilderThree2
{
    public static GeometryXmlWriter BuildSmallPresetGeometry()
    {
        Spire.Presentation.ShapeAdjust[] adjusts;
        PackedField[] fields;
        GeometryXmlWriter.AdjustItem[] adjustItems;
        GeometryXmlWriter.CellItem[] cellItems;
        GeometryPath[] paths;
        ByteKind[] firstKinds;
        ByteKind[] secondKinds;
        ByteKind[] thirdKinds;
        ByteKind[] fourthKinds;
        int key = 18;
        adjusts = new Spire.Presentation.ShapeAdjust[]
        {
        new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 4653L)
        };
        fields = new PackedField[]
        {
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)11, -4653L, 27273042316901L, 4653L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329602L, 4969L, 21699L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329602L, 6215L, 21600L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329602L, 13135L, 21600L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329602L, 16640L, 21600L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329603L, 7570L, 21600L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329603L, 16515L, 21600L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329603L, -27273042329612L, 100000L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329618L, 0L, -27273042329619L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329618L, -27273042329619L, 0L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329603L, -27273042329612L, 50000L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329621L, -27273042329622L, 0L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)7, -27273042329632L, 2700000L, 0L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)13, -27273042329633L, 2700000L, 0L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329606L, 0L, -27273042329624L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329606L, -27273042329624L, 0L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329607L, 0L, -27273042329625L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)1, -27273042329607L, -27273042329625L, 0L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329602L, 1125L, 21600L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329603L, 1125L, 21600L, false),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329602L, 1L, 2L, true),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329603L, 1L, 2L, true),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329601L, 3L, 4L, true),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329601L, 1L, 2L, true),
        new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), (ByteCode)0, -27273042329601L, 1L, 4L, true)
        };
        adjustItems = new GeometryXmlWriter.AdjustItem[]
        {
        new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329634L),
        new GeometryXmlWriter.AdjustItem(-27273042329626L, -27273042329628L, -27273042329634L),
        new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329635L),
        new GeometryXmlWriter.AdjustItem(-27273042329626L, -27273042329629L, -27273042329636L),
        new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329636L),
        new GeometryXmlWriter.AdjustItem(-27273042329627L, -27273042329629L, -27273042329636L),
        new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L),
        new GeometryXmlWriter.AdjustItem(-27273042329627L, -27273042329628L, -27273042329634L)
        };
        cellItems = new GeometryXmlWriter.CellItem[]
        {
        new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, -4653L, 4653L, -27273042329606L, -27273042329621L)
        };
        paths = new GeometryPath[4];
        firstKinds = new ByteKind[]
        {
        (ByteKind)1,
        (ByteKind)3,
        (ByteKind)0
        };
        paths[0] = new GeometryPath(firstKinds, new long[]
        {
        -27273042329608L, -27273042329607L, -27273042329632L, -27273042329633L, -27273042329635L, 21600000L
        }, 0L, 0L, (ByteFlag)1, false, false);
        secondKinds = new ByteKind[]
        {
        (ByteKind)1,
        (ByteKind)3,
        (ByteKind)1,
        (ByteKind)3
        };
        paths[1] = new GeometryPath(secondKinds, new long[]
        {
        -27273042329614L, -27273042329617L, -27273042329630L, -27273042329631L, -27273042329635L, 21600000L, -27273042329615L, -27273042329617L, -27273042329630L, -27273042329631L,
        -27273042329635L, 21600000L
        }, 0L, 0L, (ByteFlag)5, true, false);
        thirdKinds = new ByteKind[]
        {
        (ByteKind)1,
        (ByteKind)4
        };
        paths[2] = new GeometryPath(thirdKinds, new long[]
        {
        -27273042329613L, -27273042329620L, -27273042329606L, -27273042329623L, -27273042329616L, -27273042329620L
        }, 0L, 0L, (ByteFlag)0, true, false);
        fourthKinds = new ByteKind[]
        {
        (ByteKind)1,
        (ByteKind)3,
        (ByteKind)0
        };
        paths[3] = new GeometryPath(fourthKinds, new long[]
        {
        -27273042329608L, -27273042329607L, -27273042329632L, -27273042329633L, -27273042329635L, 21600000L
        }, 0L, 0L, (ByteFlag)0, true, true);
        return new GeometryXmlWriter(adjusts, fields, adjustItems, cellItems, paths, new GeometryXmlWriter.LinkItem(-27273042329626L, -27273042329628L), new GeometryXmlWriter.LinkItem(-27273042329627L, -27273042329629L));
    }
}
