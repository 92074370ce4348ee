/*
 * Builds a fixed geometry from one adjust value, eleven formula entries, four AdjustItem entries,
 * one CellItem and one closed six-point path, and returns them in a new GeometryXmlWriter. Its two
 * LinkItem values start with the constants ending 618 and 619, while the other builders shown
 * start theirs with 608 and 610. Each call creates fresh arrays with the same contents.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal partial class ChevronGeometry
{
    public static GeometryXmlWriter BuildSingleAdjustGeometry()
    {
        // Shared second argument for every TextLineFormatCollection.b call below.
        int _lineW = 14;
        // The single adjust entry has the default 50000.
        ShapeAdjust[] adjustVal = new ShapeAdjust[]
        {
            new ShapeAdjust(TextLineFormatCollection.b("", _lineW), 50000L)
        };
        // The Pin entry takes 0 as its first operand and the only positive constant as its second.
        // The two IfElse entries share the same first operand and choose between different pairs
        // of negative constants. As in the other builders, only the final three MultiplyDivide
        // entries set the last flag, here with the ratios 3/4, 1/2 and 1/4.
        PackedField[] xYLst = new PackedField[]
        {
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.MultiplyDivide, 100000L, -27273042329602L, -27273042329604L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.Pin, 0L, 27273042316901L, -27273042329612L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329614L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.MultiplyDivide, -27273042329615L, 1L, 2L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.AddSubtract, -27273042329615L, 0L, -27273042329614L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.IfElse, -27273042329617L, -27273042329614L, -27273042329608L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.IfElse, -27273042329617L, -27273042329615L, -27273042329610L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true)
        };
        // Only the last AdjustItem has 0 as its third value; the first three end with three
        // consecutive negative constants.
        GeometryXmlWriter.AdjustItem[] connectPosiLst = new GeometryXmlWriter.AdjustItem[]
        {
            new GeometryXmlWriter.AdjustItem(-27273042329616L, -27273042329609L, -27273042329620L),
            new GeometryXmlWriter.AdjustItem(-27273042329614L, -27273042329607L, -27273042329621L),
            new GeometryXmlWriter.AdjustItem(-27273042329616L, -27273042329611L, -27273042329622L),
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L)
        };
        // The single CellItem fills only its first triple and leaves the second at long.MaxValue;
        // its bounds are 0 and a negative constant, where the other builders use the fixed
        // ±2147483647.
        GeometryXmlWriter.CellItem[] geoList = new GeometryXmlWriter.CellItem[]
        {
            new GeometryXmlWriter.CellItem(false, 27273042316901L, 0L, -27273042329612L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329615L, -27273042329609L)
        };
        // Six point commands plus Close give twelve longs; the flag is Normal and both trailing
        // bools are true.
        GeometryPath[] pathLst = new GeometryPath[]
        {
            new GeometryPath(
                new ByteKind[] { ByteKind.MoveTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.Close },
                new long[] { -27273042329608L, -27273042329609L, -27273042329615L, -27273042329609L, -27273042329610L, -27273042329607L, -27273042329615L, -27273042329611L, -27273042329608L, -27273042329611L, -27273042329614L, -27273042329607L },
                0L, 0L, ByteFlag.Normal, true, true)
        };
        return new GeometryXmlWriter(adjustVal, xYLst, connectPosiLst, geoList, pathLst,
            new GeometryXmlWriter.LinkItem(-27273042329618L, -27273042329609L),
            new GeometryXmlWriter.LinkItem(-27273042329619L, -27273042329611L));
    }
}
