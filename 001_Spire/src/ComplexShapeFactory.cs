/*
 * Builds a fixed geometry and returns it as a GeometryXmlWriter. It has one adjust value, a long
 * guide list, sixteen handles, one cell entry and a single closed path of thirty-two points.
 * Guides come in runs that reuse a few base constants with repeated factors or with two operands
 * swapped. The path alternates between points named by the handle entries and points drawn from
 * another run of constants. Each call builds new arrays from literals and reads no state.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class ComplexShapeFactory {
    public static GeometryXmlWriter CreateComplexGeometry() {
        // The same key goes to TextLineFormatCollection.b for the adjust and for every guide.
        int nameKey = 4;
        // The sole adjust holds 37500. That lies between the 0 and 50000 that appear next to
        // 27273042316901 in both the leading Pin guide and the cell entry.
        ShapeAdjust[] adjusts = new ShapeAdjust[] {
            new ShapeAdjust(TextLineFormatCollection.b("", nameKey), 37500L)
        };
        // After the leading Pin entry, the guides come in runs. MultiplyDivide entries pair one
        // base constant with 92388, 70711 and 38268 over 100000, then a second base with the same
        // factors; later, four factors from 98079 to 19509 are used the same way. In the
        // AddSubtract runs, constants first sit in the third operand with a zero second, then come
        // back in reverse order in the second operand with a zero third. A Cosine and Sine pair
        // both take 2700000. The five entries flagged true come last.
        PackedField[] guides = new PackedField[] {
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.Pin, 0L, 27273042316901L, 50000L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329664L, 92388L, 100000L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329664L, 70711L, 100000L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329664L, 38268L, 100000L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329665L, 92388L, 100000L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329665L, 70711L, 100000L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329665L, 38268L, 100000L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329613L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329614L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329615L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329606L, -27273042329615L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329606L, -27273042329614L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329606L, -27273042329613L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329616L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329617L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329618L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329607L, -27273042329618L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329607L, -27273042329617L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329607L, -27273042329616L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329664L, -27273042329612L, 50000L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329665L, -27273042329612L, 50000L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329631L, 98079L, 100000L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329631L, 83147L, 100000L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329631L, 55557L, 100000L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329631L, 19509L, 100000L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329632L, 98079L, 100000L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329632L, 83147L, 100000L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329632L, 55557L, 100000L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329632L, 19509L, 100000L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329633L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329634L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329635L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329636L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329606L, -27273042329636L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329606L, -27273042329635L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329606L, -27273042329634L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329606L, -27273042329633L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329637L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329638L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329639L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329640L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329607L, -27273042329640L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329607L, -27273042329639L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329607L, -27273042329638L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329607L, -27273042329637L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.Cosine, -27273042329631L, 2700000L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.Sine, -27273042329632L, 2700000L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329657L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329658L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329606L, -27273042329657L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329607L, -27273042329658L, 0L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.AddSubtract, -27273042329607L, 0L, -27273042329632L, false),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329602L, 1L, 2L, true),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329603L, 1L, 2L, true),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new PackedField(TextLineFormatCollection.b("", nameKey), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true)
        };
        // The first two values of each of the sixteen handles reappear as every other point of the
        // path below, so a handle and its point stay equal only when both are edited. The third
        // value is 0 for the first five entries. After that, -27273042329666, -27273042329667 and
        // -27273042329668 each fill a run of three, five and three entries.
        GeometryXmlWriter.AdjustItem[] handles = new GeometryXmlWriter.AdjustItem[] {
            new GeometryXmlWriter.AdjustItem(-27273042329623L, -27273042329626L, 0L),
            new GeometryXmlWriter.AdjustItem(-27273042329624L, -27273042329627L, 0L),
            new GeometryXmlWriter.AdjustItem(-27273042329610L, -27273042329607L, 0L),
            new GeometryXmlWriter.AdjustItem(-27273042329624L, -27273042329628L, 0L),
            new GeometryXmlWriter.AdjustItem(-27273042329623L, -27273042329629L, 0L),
            new GeometryXmlWriter.AdjustItem(-27273042329622L, -27273042329630L, -27273042329666L),
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329666L),
            new GeometryXmlWriter.AdjustItem(-27273042329621L, -27273042329630L, -27273042329666L),
            new GeometryXmlWriter.AdjustItem(-27273042329620L, -27273042329629L, -27273042329667L),
            new GeometryXmlWriter.AdjustItem(-27273042329619L, -27273042329628L, -27273042329667L),
            new GeometryXmlWriter.AdjustItem(-27273042329608L, -27273042329607L, -27273042329667L),
            new GeometryXmlWriter.AdjustItem(-27273042329619L, -27273042329627L, -27273042329667L),
            new GeometryXmlWriter.AdjustItem(-27273042329620L, -27273042329626L, -27273042329667L),
            new GeometryXmlWriter.AdjustItem(-27273042329621L, -27273042329625L, -27273042329668L),
            new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329609L, -27273042329668L),
            new GeometryXmlWriter.AdjustItem(-27273042329622L, -27273042329625L, -27273042329668L)
        };
        // The one cell entry starts with false and three long.MaxValue values. It then repeats the
        // Pin guide's 27273042316901, 0 and 50000 in the same order, so those must change together
        // with the guide.
        GeometryXmlWriter.CellItem[] cells = new GeometryXmlWriter.CellItem[] {
            new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 50000L, -27273042329606L, -27273042329663L)
        };
        // One MoveTo and thirty-one LineTo steps give thirty-two points; Close ends the outline
        // and takes no values.
        ByteKind[] commands = new ByteKind[] {
            ByteKind.MoveTo,
            ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo,
            ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo,
            ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo,
            ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo,
            ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo,
            ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo,
            ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo,
            ByteKind.LineTo, ByteKind.LineTo, ByteKind.LineTo,
            ByteKind.Close
        };
        // The sixty-four values are thirty-two pairs. Points one, three, five and so on are the
        // handle positions in the order eleventh through sixteenth, then first through tenth.
        // Between them, the first values of the other points run from -27273042329641 to
        // -27273042329648 and back again. Their second values step through -27273042329649 to
        // -27273042329656.
        GeometryPath[] paths = new GeometryPath[] {
            new GeometryPath(commands, new long[] { -27273042329608L, -27273042329607L, -27273042329641L, -27273042329652L, -27273042329619L, -27273042329627L, -27273042329642L, -27273042329651L, -27273042329620L, -27273042329626L, -27273042329643L, -27273042329650L, -27273042329621L, -27273042329625L, -27273042329644L, -27273042329649L, -27273042329606L, -27273042329609L, -27273042329645L, -27273042329649L, -27273042329622L, -27273042329625L, -27273042329646L, -27273042329650L, -27273042329623L, -27273042329626L, -27273042329647L, -27273042329651L, -27273042329624L, -27273042329627L, -27273042329648L, -27273042329652L, -27273042329610L, -27273042329607L, -27273042329648L, -27273042329653L, -27273042329624L, -27273042329628L, -27273042329647L, -27273042329654L, -27273042329623L, -27273042329629L, -27273042329646L, -27273042329655L, -27273042329622L, -27273042329630L, -27273042329645L, -27273042329656L, -27273042329606L, -27273042329611L, -27273042329644L, -27273042329656L, -27273042329621L, -27273042329630L, -27273042329643L, -27273042329655L, -27273042329620L, -27273042329629L, -27273042329642L, -27273042329654L, -27273042329619L, -27273042329628L, -27273042329641L, -27273042329653L }, 0L, 0L, ByteFlag.Normal, true, true)
        };
        // Unlike the other factories, this one passes a real cells array in the slot after
        // handles. The two link items use the constants -27273042329659 through -27273042329662.
        return new GeometryXmlWriter(adjusts, guides, handles, cells, paths, new GeometryXmlWriter.LinkItem(-27273042329659L, -27273042329660L), new GeometryXmlWriter.LinkItem(-27273042329661L, -27273042329662L));
    }
}
