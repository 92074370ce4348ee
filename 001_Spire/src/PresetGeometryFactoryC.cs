/// <summary>
/// two adj values; two adj handles; four connection sites
/// </summary>
internal partial class PresetGeometryFactoryC
{
    /// <summary>
    /// Builds and returns the preset geometry definition.
    /// </summary>
    public static GeometryXmlWriter BuildCompactGeometry()
    {
        // The two defaults of 50000 match PresetGeometryFactoryB. The names here come from
        // TextLineFormatCollection.b("", 5) instead.
        Spire.Presentation.ShapeAdjust[] vals = new Spire.Presentation.ShapeAdjust[]
        {
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (long)50000L),
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (long)50000L),
        };
        // There are 14 PackedField entries, ten with the flag false and four with it true. The
        // first entry starts from 100000, where PresetGeometryFactoryB's starts from 50000. The
        // four true entries are B's four in a different order. As in B, the ByteCode 11 entries
        // keyed 27273042316901 and 27273042316902 are repeated in gd_data.
        PackedField[] ft_data = new PackedField[]
        {
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (ByteCode)0, 100000L, (long)-27273042329602L, (long)-27273042329604L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (ByteCode)11, 0L, (long)27273042316901L, 100000L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (ByteCode)11, 0L, (long)27273042316902L, (long)-27273042329612L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (ByteCode)0, (long)-27273042329604L, (long)-27273042329614L, 100000L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (ByteCode)1, (long)-27273042329608L, (long)-27273042329615L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (ByteCode)0, (long)-27273042329603L, (long)-27273042329613L, 200000L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (ByteCode)1, (long)-27273042329607L, 0L, (long)-27273042329617L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (ByteCode)1, (long)-27273042329607L, (long)-27273042329617L, 0L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (ByteCode)0, (long)-27273042329618L, (long)-27273042329615L, (long)-27273042329622L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (ByteCode)1, (long)-27273042329616L, 0L, (long)-27273042329620L, false),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (ByteCode)0, (long)-27273042329603L, 1L, 2L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (ByteCode)0, (long)-27273042329601L, 3L, 4L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (ByteCode)0, (long)-27273042329601L, 1L, 2L, true),
            new PackedField(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), (ByteCode)0, (long)-27273042329601L, 1L, 4L, true),
        };
        // Of the four AdjustItem entries, the one with 0 as its third value is last here rather
        // than first. The second entry's first pair, -27273042329608 and -27273042329607, is also
        // the opening pair of the path coordinates.
        GeometryXmlWriter.AdjustItem[] ch_data = new GeometryXmlWriter.AdjustItem[]
        {
            new GeometryXmlWriter.AdjustItem((long)-27273042329616L, (long)-27273042329609L, (long)-27273042329623L),
            new GeometryXmlWriter.AdjustItem((long)-27273042329608L, (long)-27273042329607L, (long)-27273042329624L),
            new GeometryXmlWriter.AdjustItem((long)-27273042329616L, (long)-27273042329611L, (long)-27273042329625L),
            new GeometryXmlWriter.AdjustItem((long)-27273042329610L, (long)-27273042329607L, 0L),
        };
        // The cells carry the same key triples as in PresetGeometryFactoryB. Only their trailing
        // longs differ: -27273042329610, -27273042329618 in the first cell and -27273042329616,
        // -27273042329609 in the second.
        GeometryXmlWriter.CellItem[] gd_data = new GeometryXmlWriter.CellItem[]
        {
            new GeometryXmlWriter.CellItem(false, (long)9223372036854775807L, (long)9223372036854775807L, (long)9223372036854775807L, (long)27273042316901L, 0L, 100000L, (long)-27273042329610L, (long)-27273042329618L),
            new GeometryXmlWriter.CellItem(false, (long)27273042316902L, 0L, (long)-27273042329612L, (long)9223372036854775807L, (long)9223372036854775807L, (long)9223372036854775807L, (long)-27273042329616L, (long)-27273042329609L),
        };
        // The path has 8 ByteKind entries (a 1, six 2s and a final 0) and 14 longs, which form
        // seven coordinate pairs. The fourth and fifth pairs pair -27273042329610 with
        // -27273042329618 and with -27273042329619.
        GeometryPath[] pl_data = new GeometryPath[]
        {
            new GeometryPath(new ByteKind[]
            {
                (ByteKind)1,
                (ByteKind)2,
                (ByteKind)2,
                (ByteKind)2,
                (ByteKind)2,
                (ByteKind)2,
                (ByteKind)2,
                (ByteKind)0,
            },
            new long[]
            {
                -27273042329608L,
                -27273042329607L,
                -27273042329616L,
                -27273042329609L,
                -27273042329616L,
                -27273042329618L,
                -27273042329610L,
                -27273042329618L,
                -27273042329610L,
                -27273042329619L,
                -27273042329616L,
                -27273042329619L,
                -27273042329616L,
                -27273042329611L,
            },
            0L, 0L, (ByteFlag)1, true, true),
        };
        // The first LinkItem equals PresetGeometryFactoryB's first. The second LinkItem,
        // -27273042329610 and -27273042329619, is the path's fifth coordinate pair, so the two
        // must be changed together.
        return new GeometryXmlWriter(vals, ft_data, ch_data, gd_data, pl_data, new GeometryXmlWriter.LinkItem((long)-27273042329621L, (long)-27273042329618L), new GeometryXmlWriter.LinkItem((long)-27273042329610L, (long)-27273042329619L));
    }
}
