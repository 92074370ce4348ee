/*
 * Builds a fixed geometry from two adjust values, thirty formula entries, three AdjustItem
 * entries, two CellItem entries and one path, and returns them in a new GeometryXmlWriter with two
 * LinkItem values. The path is made of a MoveTo, an ArcTo and a Close. The formula list mixes Pin,
 * AddSubtract, IfElse, Sin, Cos, Cat2, Sat2, AddDivide and MultiplyDivide steps. Every call
 * creates new arrays with the same contents.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class ChordGeometry
{
    public static GeometryXmlWriter BuildQuadrantGeometry()
    {
        // Passed as the second argument of every TextLineFormatCollection.b call in this method.
        int _lineW = 14;
        // The defaults 2700000 and 16200000 both lie inside the range 0 to 21599999 that both Pin
        // entries and both CellItem bounds use.
        ShapeAdjust[] adjustVal = new ShapeAdjust[]
        {
            new ShapeAdjust(TextLineFormatCollection.b("", _lineW), 2700000L),
            new ShapeAdjust(TextLineFormatCollection.b("", _lineW), 16200000L)
        };
        // The Sin, Cos, Cat2 and Sat2 entries come as two four-entry groups that have the same
        // shape and differ only in their negative operands. The AddSubtract entry with 21600000 is
        // immediately followed by an IfElse whose first two operands are the same constant. A
        // further Cos and Sin pair takes the literal 2700000. Only the last three entries set the
        // final flag, each taking 1/2 of a different first operand.
        PackedField[] xYLst = new PackedField[]
        {
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.Pin, 0L, 27273042316901L, 21599999L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.Pin, 0L, 27273042316902L, 21599999L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.AddSubtract, -27273042329613L, 0L, -27273042329612L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.AddSubtract, -27273042329614L, 21600000L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.IfElse, -27273042329614L, -27273042329614L, -27273042329615L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.Sin, -27273042329639L, -27273042329612L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.Cos, -27273042329640L, -27273042329612L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.Cat2, -27273042329639L, -27273042329618L, -27273042329617L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.Sat2, -27273042329640L, -27273042329618L, -27273042329617L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.Sin, -27273042329639L, -27273042329613L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.Cos, -27273042329640L, -27273042329613L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.Cat2, -27273042329639L, -27273042329622L, -27273042329621L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.Sat2, -27273042329640L, -27273042329622L, -27273042329621L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.AddSubtract, -27273042329606L, -27273042329619L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.AddSubtract, -27273042329607L, -27273042329620L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.AddSubtract, -27273042329606L, -27273042329623L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.AddSubtract, -27273042329607L, -27273042329624L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.AddDivide, -27273042329625L, -27273042329627L, 2L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.AddDivide, -27273042329626L, -27273042329628L, 2L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.MultiplyDivide, -27273042329616L, 1L, 2L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.AddSubtract, -27273042329612L, -27273042329631L, -27273042329641L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.Cos, -27273042329639L, 2700000L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.Sin, -27273042329640L, 2700000L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329633L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.AddSubtract, -27273042329606L, -27273042329633L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329634L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.AddSubtract, -27273042329607L, -27273042329634L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.MultiplyDivide, -27273042329602L, 1L, 2L, true),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.MultiplyDivide, -27273042329603L, 1L, 2L, true),
            new PackedField(TextLineFormatCollection.b("", _lineW), ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true)
        };
        // Each AdjustItem ends with a negative constant rather than 0. The first two entries
        // repeat the coordinate pairs that end the two CellItem entries, so the first ends with
        // the same pair as the first CellItem and the second with the same pair as the second.
        GeometryXmlWriter.AdjustItem[] connectPosiLst = new GeometryXmlWriter.AdjustItem[]
        {
            new GeometryXmlWriter.AdjustItem(-27273042329625L, -27273042329626L, -27273042329612L),
            new GeometryXmlWriter.AdjustItem(-27273042329627L, -27273042329628L, -27273042329613L),
            new GeometryXmlWriter.AdjustItem(-27273042329629L, -27273042329630L, -27273042329632L)
        };
        // Both entries set the leading bool to true, unlike every other CellItem shown. Both fill
        // only the second triple, bounded by 0 and 21599999, and leave the first triple at
        // long.MaxValue.
        GeometryXmlWriter.CellItem[] geoList = new GeometryXmlWriter.CellItem[]
        {
            new GeometryXmlWriter.CellItem(true, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 21599999L, -27273042329625L, -27273042329626L),
            new GeometryXmlWriter.CellItem(true, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, 0L, 21599999L, -27273042329627L, -27273042329628L)
        };
        // The ArcTo takes four longs, so with the MoveTo pair the array holds six and Close adds
        // none. The MoveTo pair matches the pair that ends the first CellItem. The ArcTo's first
        // two operands are the two constants used as the first operand of every Sin, Cos, Cat2 and
        // Sat2 entry.
        GeometryPath[] pathLst = new GeometryPath[]
        {
            new GeometryPath(
                new ByteKind[] { ByteKind.MoveTo, ByteKind.ArcTo, ByteKind.Close },
                new long[] { -27273042329625L, -27273042329626L, -27273042329639L, -27273042329640L, -27273042329612L, -27273042329616L },
                0L, 0L, ByteFlag.Normal, true, true)
        };
        // The LinkItem values use the constants ending 635 to 638, a different set from the
        // builders whose links start with 608.
        return new GeometryXmlWriter(adjustVal, xYLst, connectPosiLst, geoList, pathLst,
            new GeometryXmlWriter.LinkItem(-27273042329635L, -27273042329637L),
            new GeometryXmlWriter.LinkItem(-27273042329636L, -27273042329638L));
    }
}
