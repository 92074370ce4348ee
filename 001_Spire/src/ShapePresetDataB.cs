/*
 * Builds a second shape geometry description the same way as the first factory, and returns a new
 * GeometryXmlWriter. The method fills two ShapeAdjust defaults, 39 PackedField guides, four
 * connection entries, two handles and one GeometryPath drawn with MoveTo, LineTo and CubicBezierTo
 * commands. It then passes them and two LinkItems to the writer's constructor. Each call builds
 * everything afresh. Literals shared between guides and handles are separate copies that must be
 * kept in step by hand.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

/// <summary>
/// Stateless holder for a single static factory.
/// </summary>
internal class ShapePresetDataB
{
    /// <summary>
    /// Returns a newly allocated writer on every call, with no input or shared state.
    /// </summary>
    public static GeometryXmlWriter BuildPresetB()
    {
        // Second argument to every TextLineFormatCollection.b call in this method, always paired
        // with the same empty first argument.
        int key = 6;

        // The defaults are 6250 and 0. guides[0] pairs 0 with 12500, and guides[1] pairs -10000
        // with 10000. Each default sits between its pair, and the second default is the midpoint
        // of its pair.
        ShapeAdjust[] adjustValues = new ShapeAdjust[2];
        adjustValues[0] = new ShapeAdjust(TextLineFormatCollection.b("", key), 6250L);
        adjustValues[1] = new ShapeAdjust(TextLineFormatCollection.b("", key), 0L);

        // Unlike the first factory, this guide list uses Abs, IfElse and Min as well as the Pin,
        // MultiplyDivide, AddSubtract, Max and AddDivide operations. Only the last three entries
        // pass true as the final flag.
        PackedField[] guides = new PackedField[39];
        // The constants and literal pairs in guides[0] and guides[1] reappear in handles[0] and
        // handles[1].
        guides[0]  = new PackedField(TextLineFormatCollection.b("", key), ByteCode.Pin, 0L, 27273042316901L, 12500L, false);
        guides[1]  = new PackedField(TextLineFormatCollection.b("", key), ByteCode.Pin, -10000L, 27273042316902L, 10000L, false);
        guides[2]  = new PackedField(TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329603L, -27273042329612L, 100000L, false);
        // The only entry here with the literal pair 10 and 3.
        guides[3]  = new PackedField(TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329614L, 10L, 3L, false);
        guides[4]  = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329614L, 0L, -27273042329615L, false);
        guides[5]  = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329614L, -27273042329615L, 0L, false);
        guides[6]  = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329614L, false);
        guides[7]  = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329618L, 0L, -27273042329615L, false);
        guides[8]  = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329618L, -27273042329615L, 0L, false);
        guides[9]  = new PackedField(TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329602L, -27273042329613L, 100000L, false);
        guides[10] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329602L, -27273042329613L, 50000L, false);
        // Abs reads only its first operand here; the other two are 0.
        guides[11] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.Abs, -27273042329621L, 0L, 0L, false);
        // This entry and guides[14] take the same nonzero operand twice. The 0 sits in the middle
        // here and last there.
        guides[12] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.IfElse, -27273042329622L, 0L, -27273042329622L, false);
        guides[13] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329608L, 0L, -27273042329624L, false);
        guides[14] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.IfElse, -27273042329622L, -27273042329622L, 0L, false);
        guides[15] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329626L, false);
        // This entry and guides[18] share their first two operands and differ only in the divisor,
        // 6 here and 3 there.
        guides[16] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddDivide, -27273042329624L, -27273042329627L, 6L, false);
        guides[17] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329625L, -27273042329628L, 0L, false);
        guides[18] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddDivide, -27273042329624L, -27273042329627L, 3L, false);
        guides[19] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329625L, -27273042329630L, 0L, false);
        guides[20] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddDivide, -27273042329625L, -27273042329627L, 2L, false);
        guides[21] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329632L, -27273042329628L, 0L, false);
        guides[22] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddDivide, -27273042329633L, -27273042329627L, 2L, false);
        guides[23] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329608L, -27273042329626L, 0L, false);
        guides[24] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329610L, -27273042329624L, 0L, false);
        guides[25] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329635L, -27273042329628L, 0L, false);
        guides[26] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329635L, -27273042329630L, 0L, false);
        guides[27] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddDivide, -27273042329635L, -27273042329636L, 2L, false);
        guides[28] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329639L, -27273042329628L, 0L, false);
        guides[29] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddDivide, -27273042329640L, -27273042329636L, 2L, false);
        guides[30] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329623L, false);
        guides[31] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329606L, -27273042329621L, 0L, false);
        // These Max and Min entries each take two guide-style constants and leave the third
        // operand 0.
        guides[32] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.Max, -27273042329625L, -27273042329635L, 0L, false);
        guides[33] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.Min, -27273042329627L, -27273042329636L, 0L, false);
        guides[34] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329603L, -27273042329612L, 50000L, false);
        guides[35] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329646L, false);
        // The trailing entries use the literal pairs 1 and 4, 1 and 2, and 3 and 4, with the same
        // first operand and the final flag set.
        guides[36] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true);
        guides[37] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true);
        guides[38] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true);

        // Four entries of three values. As in the first factory, the last entry passes 0L as its
        // third value.
        GeometryXmlWriter.AdjustItem[] connections = new GeometryXmlWriter.AdjustItem[4];
        connections[0] = new GeometryXmlWriter.AdjustItem(-27273042329639L, -27273042329614L, -27273042329648L);
        connections[1] = new GeometryXmlWriter.AdjustItem(-27273042329623L, -27273042329607L, -27273042329649L);
        connections[2] = new GeometryXmlWriter.AdjustItem(-27273042329632L, -27273042329618L, -27273042329650L);
        connections[3] = new GeometryXmlWriter.AdjustItem(-27273042329642L, -27273042329607L, 0L);

        // handles[0] fills its first group with long.MaxValue and repeats guides[0]'s literals in
        // the second. handles[1] does the opposite with guides[1]'s literals.
        GeometryXmlWriter.CellItem[] handles = new GeometryXmlWriter.CellItem[2];
        handles[0] = new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 12500L, -27273042329608L, -27273042329614L);
        handles[1] = new GeometryXmlWriter.CellItem(false, 27273042316902L, -10000L, 10000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329643L, -27273042329611L);

        // A single path, so fill and outline share one command list.
        GeometryPath[] paths = new GeometryPath[1];

        // Six commands are assigned: MoveTo, two CubicBezierTo, LineTo, then two more
        // CubicBezierTo.
        ByteKind[] commands = new ByteKind[7];
        commands[0] = ByteKind.MoveTo;
        commands[1] = ByteKind.CubicBezierTo;
        commands[2] = ByteKind.CubicBezierTo;
        commands[3] = ByteKind.LineTo;
        commands[4] = ByteKind.CubicBezierTo;
        commands[5] = ByteKind.CubicBezierTo;
        // Twenty-eight coordinate values with ByteFlag.Normal. This path passes true for both
        // booleans, a combination none of the first factory's paths uses.
        paths[0] = new GeometryPath(commands, new long[] { -27273042329625L, -27273042329614L, -27273042329629L, -27273042329616L, -27273042329631L, -27273042329617L, -27273042329632L, -27273042329614L, -27273042329633L, -27273042329616L, -27273042329634L, -27273042329617L, -27273042329627L, -27273042329614L, -27273042329636L, -27273042329618L, -27273042329641L, -27273042329620L, -27273042329640L, -27273042329619L, -27273042329639L, -27273042329618L, -27273042329638L, -27273042329620L, -27273042329637L, -27273042329619L, -27273042329635L, -27273042329618L }, 0L, 0L, ByteFlag.Normal, true, true);

        // Argument order matches the first factory: adjusts, guides, connections, handles, paths,
        // then the two LinkItems.
        return new GeometryXmlWriter(adjustValues, guides, connections, handles, paths, new GeometryXmlWriter.LinkItem(-27273042329644L, -27273042329646L), new GeometryXmlWriter.LinkItem(-27273042329645L, -27273042329647L));
    }
}
