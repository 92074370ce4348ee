/*
 * Builds one shape geometry description and returns it as a new GeometryXmlWriter. The method
 * fills plain arrays in a fixed order: three ShapeAdjust defaults, 47 PackedField guide entries,
 * four connection entries, three handles, and three GeometryPath objects. It then passes them all,
 * together with two LinkItems, to a single constructor. Nothing is cached or shared between calls,
 * so each call allocates fresh arrays and a fresh writer. Several literals are repeated between
 * guides, handles, connections and paths, and every repeated copy is an independent literal that
 * has to be edited on its own.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

/// <summary>
/// Holds no state; its only member is the static factory below.
/// </summary>
internal class ShapePresetDataA
{
    /// <summary>
    /// The result depends on nothing outside this method, so two calls return equal but separate
    /// objects.
    /// </summary>
    public static GeometryXmlWriter BuildPresetA()
    {
        // Passed as the second argument to every TextLineFormatCollection.b call in this method,
        // always with the same empty first argument.
        int key = 7;

        // The defaults are 25000, 50000 and 12500. guides[0] pairs 0 with 100000, and guides[1]
        // pairs 25000 with 75000. The first default lies between the first pair and the second
        // default between the second pair, so a change to a default should be checked against
        // those literals.
        ShapeAdjust[] adjustValues = new ShapeAdjust[3];
        adjustValues[0] = new ShapeAdjust(TextLineFormatCollection.b("", key), 25000L);
        adjustValues[1] = new ShapeAdjust(TextLineFormatCollection.b("", key), 50000L);
        adjustValues[2] = new ShapeAdjust(TextLineFormatCollection.b("", key), 12500L);

        // Each entry takes a ByteCode operation, three long operands and a final flag. The
        // operands mix small literals (0, 1, 2, 100000, 200000) with long negative constants that
        // recur across the file. Entries 0 to 42 pass false as the flag and entries 43 to 46 pass
        // true. The array size must match the highest index assigned, so adding a guide means
        // growing the 47.
        PackedField[] guides = new PackedField[47];
        // The constant 27273042316901 here also appears in handles[0], the same way as
        // 27273042316902 in guides[1] reappears in handles[1]. guides[6]'s three operands are
        // repeated in handles[2].
        guides[0]  = new PackedField(TextLineFormatCollection.b("", key), ByteCode.Pin, 0L, 27273042316901L, 100000L, false);
        guides[1]  = new PackedField(TextLineFormatCollection.b("", key), ByteCode.Pin, 25000L, 27273042316902L, 75000L, false);
        guides[2]  = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, 100000L, 0L, -27273042329612L, false);
        guides[3]  = new PackedField(TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329614L, 1L, 2L, false);
        guides[4]  = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329612L, 0L, -27273042329615L, false);
        // Only Max entry in this file; its first and third operands are both 0.
        guides[5]  = new PackedField(TextLineFormatCollection.b("", key), ByteCode.Max, 0L, -27273042329616L, 0L, false);
        guides[6]  = new PackedField(TextLineFormatCollection.b("", key), ByteCode.Pin, -27273042329617L, 27273042316903L, -27273042329612L, false);
        guides[7]  = new PackedField(TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329602L, -27273042329613L, 200000L, false);
        guides[8]  = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329606L, 0L, -27273042329619L, false);
        guides[9]  = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329620L, -27273042329655L, 0L, false);
        guides[10] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329621L, false);
        guides[11] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329620L, false);
        guides[12] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329655L, false);
        guides[13] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329603L, -27273042329618L, 100000L, false);
        guides[14] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, 4L, -27273042329625L, -27273042329602L, false);
        guides[15] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329621L, -27273042329621L, -27273042329602L, false);
        guides[16] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329621L, 0L, -27273042329627L, false);
        guides[17] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329626L, -27273042329628L, 1L, false);
        guides[18] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329621L, 1L, 2L, false);
        guides[19] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329626L, -27273042329630L, 1L, false);
        guides[20] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329630L, false);
        guides[21] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329603L, -27273042329612L, 100000L, false);
        guides[22] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329633L, 0L, -27273042329625L, false);
        guides[23] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329620L, -27273042329620L, -27273042329602L, false);
        guides[24] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329620L, 0L, -27273042329635L, false);
        guides[25] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329626L, -27273042329636L, 1L, false);
        guides[26] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329637L, -27273042329634L, 0L, false);
        guides[27] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329625L, -27273042329634L, -27273042329638L, false);
        guides[28] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329639L, -27273042329625L, 0L, false);
        guides[29] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329640L, -27273042329634L, 0L, false);
        guides[30] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329633L, false);
        guides[31] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329625L, 14L, 16L, false);
        // Only AddDivide entry in this file, with the small literal 2 as its third operand.
        guides[32] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddDivide, -27273042329643L, -27273042329642L, 2L, false);
        guides[33] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329637L, -27273042329642L, 0L, false);
        guides[34] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329638L, -27273042329642L, 0L, false);
        guides[35] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329620L, 1L, 2L, false);
        guides[36] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329626L, -27273042329647L, 1L, false);
        guides[37] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329648L, -27273042329642L, 0L, false);
        guides[38] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329610L, 0L, -27273042329647L, false);
        guides[39] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329641L, -27273042329642L, 0L, false);
        guides[40] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329629L, -27273042329634L, 0L, false);
        guides[41] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329633L, -27273042329633L, -27273042329652L, false);
        guides[42] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.AddSubtract, -27273042329611L, 0L, -27273042329625L, false);
        guides[43] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329602L, 1L, 8L, true);
        guides[44] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329601L, 3L, 4L, true);
        guides[45] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329601L, 1L, 2L, true);
        guides[46] = new PackedField(TextLineFormatCollection.b("", key), ByteCode.MultiplyDivide, -27273042329601L, 1L, 4L, true);

        // Four entries of three values each. connections[0]'s first two values equal the last two
        // values of handles[0]. connections[3]'s first two values equal a consecutive pair in the
        // fill path's coordinates, and it alone passes 0L as its third value.
        GeometryXmlWriter.AdjustItem[] connections = new GeometryXmlWriter.AdjustItem[4];
        connections[0] = new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329633L, -27273042329656L);
        connections[1] = new GeometryXmlWriter.AdjustItem(-27273042329655L, -27273042329644L, -27273042329657L);
        connections[2] = new GeometryXmlWriter.AdjustItem(-27273042329606L, -27273042329611L, -27273042329658L);
        connections[3] = new GeometryXmlWriter.AdjustItem(-27273042329624L, -27273042329644L, 0L);

        // Each CellItem has a flag, two groups of three longs and two trailing values. One group
        // is filled with long.MaxValue and the other repeats a guide's literals. handles[0] and
        // handles[2] fill the first group this way, and handles[1] fills the second. The repeated
        // literals are not linked to the guides, so editing either side leaves the other as it
        // was.
        GeometryXmlWriter.CellItem[] handles = new GeometryXmlWriter.CellItem[3];
        handles[0] = new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 100000L, -27273042329606L, -27273042329633L);
        handles[1] = new GeometryXmlWriter.CellItem(false, 27273042316902L, 25000L, 75000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329620L, -27273042329611L);
        handles[2] = new GeometryXmlWriter.CellItem(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316903L, -27273042329617L, -27273042329612L, -27273042329608L, -27273042329654L);

        // Built in the order fill, DarkenLess and outline. This array order is the order the
        // constructor receives them.
        GeometryPath[] paths = new GeometryPath[3];

        // After the MoveTo come three ArcTo/LineTo pairs, then a single LineTo, then three more
        // ArcTo/LineTo pairs. The outline path repeats this sequence at the same indices.
        ByteKind[] fillCommands = new ByteKind[15];
        fillCommands[0]  = ByteKind.MoveTo;
        fillCommands[1]  = ByteKind.ArcTo;
        fillCommands[2]  = ByteKind.LineTo;
        fillCommands[3]  = ByteKind.ArcTo;
        fillCommands[4]  = ByteKind.LineTo;
        fillCommands[5]  = ByteKind.ArcTo;
        fillCommands[6]  = ByteKind.LineTo;
        fillCommands[7]  = ByteKind.LineTo;
        fillCommands[8]  = ByteKind.ArcTo;
        fillCommands[9]  = ByteKind.LineTo;
        fillCommands[10] = ByteKind.ArcTo;
        fillCommands[11] = ByteKind.LineTo;
        fillCommands[12] = ByteKind.ArcTo;
        fillCommands[13] = ByteKind.LineTo;
        // Forty coordinate values with ByteFlag.Normal and both booleans false. The outline path
        // starts with the same forty values in the same order, so any change here must be copied
        // there to keep the two in step.
        paths[0] = new GeometryPath(fillCommands, new long[] { -27273042329608L, -27273042329609L, -27273042329630L, -27273042329631L, -27273042329621L, -27273042329629L, -27273042329620L, -27273042329638L, -27273042329606L, -27273042329641L, -27273042329623L, -27273042329638L, -27273042329622L, -27273042329629L, -27273042329632L, -27273042329631L, -27273042329610L, -27273042329609L, -27273042329624L, -27273042329644L, -27273042329610L, -27273042329642L, -27273042329650L, -27273042329649L, -27273042329623L, -27273042329645L, -27273042329623L, -27273042329646L, -27273042329606L, -27273042329651L, -27273042329620L, -27273042329646L, -27273042329620L, -27273042329645L, -27273042329647L, -27273042329649L, -27273042329608L, -27273042329642L, -27273042329655L, -27273042329644L }, 0L, 0L, ByteFlag.Normal, false, false);

        // The sequence is MoveTo, two LineTo, ArcTo, two LineTo, then ArcTo, which is shorter than
        // the fill sequence.
        ByteKind[] shadeCommands = new ByteKind[8];
        shadeCommands[0] = ByteKind.MoveTo;
        shadeCommands[1] = ByteKind.LineTo;
        shadeCommands[2] = ByteKind.LineTo;
        shadeCommands[3] = ByteKind.ArcTo;
        shadeCommands[4] = ByteKind.LineTo;
        shadeCommands[5] = ByteKind.LineTo;
        shadeCommands[6] = ByteKind.ArcTo;
        // Eighteen values under ByteFlag.DarkenLess. The first and last value pairs are both
        // -27273042329621 and -27273042329652, so the sequence ends on the pair it starts from.
        paths[1] = new GeometryPath(shadeCommands, new long[] { -27273042329621L, -27273042329652L, -27273042329621L, -27273042329629L, -27273042329620L, -27273042329638L, -27273042329606L, -27273042329641L, -27273042329623L, -27273042329638L, -27273042329622L, -27273042329629L, -27273042329622L, -27273042329652L, -27273042329606L, -27273042329653L, -27273042329621L, -27273042329652L }, 0L, 0L, ByteFlag.DarkenLess, false, false);

        // Indices 0 to 13 copy the fill sequence. Indices 15 to 22 add four MoveTo/LineTo pairs.
        ByteKind[] outlineCommands = new ByteKind[23];
        outlineCommands[0]  = ByteKind.MoveTo;
        outlineCommands[1]  = ByteKind.ArcTo;
        outlineCommands[2]  = ByteKind.LineTo;
        outlineCommands[3]  = ByteKind.ArcTo;
        outlineCommands[4]  = ByteKind.LineTo;
        outlineCommands[5]  = ByteKind.ArcTo;
        outlineCommands[6]  = ByteKind.LineTo;
        outlineCommands[7]  = ByteKind.LineTo;
        outlineCommands[8]  = ByteKind.ArcTo;
        outlineCommands[9]  = ByteKind.LineTo;
        outlineCommands[10] = ByteKind.ArcTo;
        outlineCommands[11] = ByteKind.LineTo;
        outlineCommands[12] = ByteKind.ArcTo;
        outlineCommands[13] = ByteKind.LineTo;
        outlineCommands[15] = ByteKind.MoveTo;
        outlineCommands[16] = ByteKind.LineTo;
        outlineCommands[17] = ByteKind.MoveTo;
        outlineCommands[18] = ByteKind.LineTo;
        outlineCommands[19] = ByteKind.MoveTo;
        outlineCommands[20] = ByteKind.LineTo;
        outlineCommands[21] = ByteKind.MoveTo;
        outlineCommands[22] = ByteKind.LineTo;
        // Fifty-six values: the fill path's forty, then sixteen more for the four MoveTo/LineTo
        // pairs. Of the three paths in this method, only this one passes true as the first
        // boolean, and it uses ByteFlag.None.
        paths[2] = new GeometryPath(outlineCommands, new long[] { -27273042329608L, -27273042329609L, -27273042329630L, -27273042329631L, -27273042329621L, -27273042329629L, -27273042329620L, -27273042329638L, -27273042329606L, -27273042329641L, -27273042329623L, -27273042329638L, -27273042329622L, -27273042329629L, -27273042329632L, -27273042329631L, -27273042329610L, -27273042329609L, -27273042329624L, -27273042329644L, -27273042329610L, -27273042329642L, -27273042329650L, -27273042329649L, -27273042329623L, -27273042329645L, -27273042329623L, -27273042329646L, -27273042329606L, -27273042329651L, -27273042329620L, -27273042329646L, -27273042329620L, -27273042329645L, -27273042329647L, -27273042329649L, -27273042329608L, -27273042329642L, -27273042329655L, -27273042329644L, -27273042329620L, -27273042329645L, -27273042329620L, -27273042329638L, -27273042329623L, -27273042329638L, -27273042329623L, -27273042329645L, -27273042329621L, -27273042329629L, -27273042329621L, -27273042329652L, -27273042329622L, -27273042329652L, -27273042329622L, -27273042329629L }, 0L, 0L, ByteFlag.None, true, false);

        // Arguments go in the order adjusts, guides, connections, handles, paths, then two
        // LinkItems. The second LinkItem's pair matches a consecutive pair in the fill and outline
        // coordinate arrays.
        return new GeometryXmlWriter(adjustValues, guides, connections, handles, paths, new GeometryXmlWriter.LinkItem(-27273042329620L, -27273042329633L), new GeometryXmlWriter.LinkItem(-27273042329623L, -27273042329646L));
    }
}
