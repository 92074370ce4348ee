/*
 * Holds one named formula step: an operator kind plus up to three operand values kept as longs. A
 * step can be parsed from text, where the first space-separated token gives the operator's index
 * in OperatorNames. That index selects in OperandCounts how many following tokens are passed to
 * GeometryXmlWriter.ParseReference with nameMap and values; a step can also be built straight from
 * values that are already resolved. FormatText and FormatTextLocalized go the other way, turning
 * FieldKind back into its operator name and each used operand into text through
 * GeometryXmlWriter.FormatReference with the fields and adjusts arrays. The two static arrays must
 * stay parallel, because both directions index them with the same operator index.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal sealed class PackedField
{
    internal enum ValueCode : long
    {
        Code1 = 1L,
        Code2 = 2L,
        Code3 = 3L,
        Code4 = 4L,
        Code5 = 5L,
        Code6 = 6L,
        Code7 = 7L,
        Code8 = 8L,
        Code9 = 9L,
        Code10 = 10L,
        Code11 = 11L,
    }
    internal const long MinOffset = (long)-27273042329600;
    internal const long MaxOffset = (long)27273042316900;


    /// <summary>
    /// The operator, stored as the byte value of its index in OperatorNames; FormatText and
    /// FormatTextLocalized turn it back into that index.
    /// </summary>
    internal ByteCode FieldKind;
    /// <summary>
    /// First, second and third operands in order; after parsing, any operand beyond the operator's
    /// count is 0.
    /// </summary>
    internal long StartOffset;
    internal long EndOffset;
    internal long ExtraOffset;
    internal string label;
    /// <summary>
    /// Set only by the six-argument constructor; the other constructors leave it false.
    /// </summary>
    internal bool Flagged = false;
    /// <summary>
    /// Operator names, indexed in step with OperandCounts, so both arrays must keep seventeen
    /// entries in the same order.
    /// </summary>
    private static readonly NamedIndexList
    OperatorNames = new NamedIndexList(new string[] {TextLineFormatCollection.b("Etr",11),TextLineFormatCollection.b("E`",11),TextLineFormatCollection.b("Ur~y{v",11),TextLineFormatCollection.b("Ux|v}{",11),TextLineFormatCollection.b("Ux|}u|tU{tS",11),TextLineFormatCollection.b("Ux|vrtU{tS",11),TextLineFormatCollection.b("Ur~ytuvty",11),TextLineFormatCollection.b("M~rq}q",11),TextLineFormatCollection.b("GXa",11),TextLineFormatCollection.b("Oyr|m~r|",11),TextLineFormatCollection.b("G{bruOsr",11),TextLineFormatCollection.b("M^Iq}bQIt",11),TextLineFormatCollection.b("Dtqs}SqyruG~Q",11),TextLineFormatCollection.b("G{bruUtrMruur",11),TextLineFormatCollection.b("Et`ruUtrGt`~ym",11),TextLineFormatCollection.b("UtrmrsIm}rtr|Fv{", 11),TextLineFormatCollection.b("UtrmrsIm}rtr|GZ", 11),});
    /// <summary>
    /// Operand count for each operator index; every entry is 1, 2 or 3, which fits the at most
    /// three stored operands.
    /// </summary>
    private static readonly int[] OperandCounts = new int[]

    {3,3,3,3,1,2,3,2,2,2,3,3,3,2,1,2,1};
    /// <summary>
    /// Builds the field by parsing formula; the operand count ParseHeader reports is discarded here
    /// because FieldKind already determines it.
    /// </summary>
    internal PackedField(string name, string formula, IDictionary nameMap, ArrayList values)
    {
        label = name;
        int operandCount;
        ParseHeader(formula, nameMap, values, out FieldKind, out operandCount, out StartOffset,
        out EndOffset, out ExtraOffset);
    }

    /// <summary>
    /// Builds the field from values that are already resolved, with no parsing or range checks.
    /// </summary>
    internal PackedField(string name, ByteCode kind, long start, long end, long extra)
    {
        label = name;
        FieldKind = kind;
        StartOffset = start;
        EndOffset = end;
        ExtraOffset = extra;
    }

    internal PackedField(string name, ByteCode kind, long start, long end, long extra, bool flag) :
    this(name, kind, start, end, extra)
    {
        Flagged = flag;
    }


    /// <summary>
    /// Splits formula on spaces: the first token is the operator, and following tokens are
    /// operands, read only up to the operator's count. For an operator at index 5, OperandCounts
    /// gives 2, so two operands are read and third is set to 0; tokens past the count are ignored.
    /// A null formula throws at the Length read.
    /// </summary>
    internal static void ParseHeader(string formula, IDictionary nameMap, ArrayList values, out ByteCode kind, out int operandCount, out long first, out long second, out long third)
    {
        int position = 0;
        int length = formula.Length;
        // Scans to the first space; with no space, the whole formula is the operator token and
        // every operand read starts at the end.
        while (position < length)
        {
            if (formula[position] == ' ')
            {
                break;
            }
            position++;
        }
        int index;
        // The returned index must lie in 0 to 16, since it indexes OperandCounts directly; any
        // other value throws IndexOutOfRangeException.
        index = OperatorNames.aery(formula.Substring(0,
        position));
        kind = (ByteCode)(byte)index;
        operandCount = OperandCounts[index];
        // The first operand is always read, since every count is at least 1.
        first = ReadOperand(formula, nameMap, values, ref position);
        if (operandCount <= 1)
        {
            third = 0;
            second = 0;
            return;
        }
        second = ReadOperand(formula, nameMap, values, ref position);
        if (operandCount <= 2)
        {
            third = 0;
            return;
        }
        third = ReadOperand(formula, nameMap, values, ref position);
    }

    /// <summary>
    /// Skips any run of spaces, takes characters up to the next space or the end, and leaves
    /// position on that space so the next call resumes there. Past the end of formula the token is
    /// empty, and that empty text still goes to ParseReference together with nameMap and values.
    /// </summary>
    private static long ReadOperand(string formula, IDictionary nameMap, ArrayList values, ref int position)
    {
        int length = formula.Length;
        while (position < length && formula[position] == ' ')
        {
            position++;
        }
        int start = position;
        while (position < length)
        {
            if (formula[position] == ' ')
            {
                break;
            }
            position++;
        }
        return GeometryXmlWriter.ParseReference(formula.Substring(start, position - start),

        nameMap, values);
    }


    public string Name()
    {
        return label;
    }

    /// <summary>
    /// Writes the operator name, then one formatted reference per operand, using the same
    /// OperandCounts entry that parsing used. A parsed field is therefore written back with the
    /// same number of operands. FieldKind must still hold an index in 0 to 16.
    /// </summary>
    internal string FormatText(PackedField[] fields, ShapeAdjust[] adjusts)
    {
        StringBuilder builder = new
        StringBuilder(32);
        builder.Append(OperatorNames.aerz((int)(byte)FieldKind));
        int operandCount = OperandCounts[(int)(byte)FieldKind];
        builder.AppendFormat(TextLineFormatCollection.b("", 17),
        GeometryXmlWriter.FormatReference(StartOffset, fields, adjusts));
        // EndOffset is written only for counts of two or more, and ExtraOffset only for a count of
        // three.
        if (operandCount > 1)
        {
            builder.AppendFormat(TextLineFormatCollection.b("", 17),
            GeometryXmlWriter.FormatReference(EndOffset, fields, adjusts));
        }
        if (operandCount > 2)
        {
            builder.AppendFormat(TextLineFormatCollection.b("", 17),
            GeometryXmlWriter.FormatReference(ExtraOffset, fields, adjusts));
        }
        return builder.ToString();
    }

    /// <summary>
    /// Works like FormatText, but chooses a format per operator through a second shared table and
    /// passes names on to each FormatReference call. The operator name is the lookup key; a null
    /// name, or a name absent from the table, falls through to the single fixed append at the end.
    /// </summary>
    internal string FormatTextLocalized(PackedField[] fields, ShapeAdjust[] adjusts, string[] names)
    {
        StringBuilder builder = new StringBuilder(32);

        string key;
        if ((key = OperatorNames.aerz((int)(byte)FieldKind)) != null)
        {
            int index;
            Dictionary<string, int> table = LookupTables.StringIndexTable017;
            // The seventeen-entry table is built once, by the first call that finds it missing,
            // and stored in LookupTables for later calls.
            if (table == null)
            {
                table = new System.Collections.Generic.Dictionary<string, int>(17);
                table.Add(TextLineFormatCollection.b("", 4), 0);
                table.Add(TextLineFormatCollection.b("", 4), 1);
                table.Add(TextLineFormatCollection.b("", 4), 2);
                table.Add(TextLineFormatCollection.b("", 4), 3);
                table.Add(TextLineFormatCollection.b("", 4), 4);
                table.Add(TextLineFormatCollection.b("", 4), 5);
                table.Add(TextLineFormatCollection.b("", 4), 6);
                table.Add(TextLineFormatCollection.b("", 4), 7);
                table.Add(TextLineFormatCollection.b("", 4), 8);
                table.Add(TextLineFormatCollection.b("", 4), 9);
                table.Add(TextLineFormatCollection.b("", 4), 10);
                table.Add(TextLineFormatCollection.b("", 4),
                11);
                table.Add(TextLineFormatCollection.b("", 4), 12);
                table.Add(TextLineFormatCollection.b("", 4), 13);
                table.Add(TextLineFormatCollection.b("", 4), 14);
                table.Add(TextLineFormatCollection.b("", 4), 15);
                table.Add(TextLineFormatCollection.b("", 4),
                16);
                LookupTables.StringIndexTable017 = table;
            }
            if (LookupTables.StringIndexTable017.TryGetValue(key, out index))
            {
                // Each case passes as many references as OperandCounts holds at the same index,
                // for example one for index 4 and three for index 11, keeping the three offsets in
                // their fixed order.
                switch (index)
                {
                    case 11:
                        {
                            builder.AppendFormat(TextLineFormatCollection.b("", 4), GeometryXmlWriter.FormatReference(StartOffset, fields, adjusts, names), GeometryXmlWriter.FormatReference(EndOffset, fields, adjusts, names), GeometryXmlWriter.FormatReference(ExtraOffset, fields, adjusts,

                            names));
                            break;
                        }
                    case 4:
                        {
                            builder.AppendFormat(TextLineFormatCollection.b("", 4), GeometryXmlWriter.FormatReference(StartOffset, fields, adjusts, names));
                            break;
                        }
                    case 8:
                        {
                            builder.AppendFormat(TextLineFormatCollection.b("", 4), GeometryXmlWriter.FormatReference(StartOffset, fields, adjusts, names), GeometryXmlWriter.FormatReference(EndOffset, fields, adjusts, names));
                            break;
                        }
                    case 15:
                        {
                            builder.AppendFormat(TextLineFormatCollection.b("", 4), GeometryXmlWriter.FormatReference(StartOffset, fields, adjusts, names), GeometryXmlWriter.FormatReference(EndOffset, fields, adjusts, names));
                            break;
                        }
                    case 1:
                        {
                            builder.AppendFormat(TextLineFormatCollection.b("", 4), GeometryXmlWriter.FormatReference(StartOffset, fields, adjusts, names), GeometryXmlWriter.FormatReference(EndOffset, fields, adjusts, names), GeometryXmlWriter.FormatReference(ExtraOffset, fields, adjusts, names));
                            break;
                        }
                    case 14:
                        {
                            builder.AppendFormat(TextLineFormatCollection.b("", 4), GeometryXmlWriter.FormatReference(StartOffset, fields, adjusts, names));
                            break;
                        }
                    case 12:
                        {
                            builder.AppendFormat(TextLineFormatCollection.b("", 4), GeometryXmlWriter.FormatReference(StartOffset, fields, adjusts, names), GeometryXmlWriter.FormatReference(EndOffset, fields, adjusts, names), GeometryXmlWriter.FormatReference(ExtraOffset, fields, adjusts, names));
                            break;
                        }
                    case 3:
                        {
                            builder.AppendFormat(TextLineFormatCollection.b("", 4), GeometryXmlWriter.FormatReference(StartOffset, fields, adjusts, names), GeometryXmlWriter.FormatReference(EndOffset, fields, adjusts, names), GeometryXmlWriter.FormatReference(ExtraOffset, fields, adjusts,
                            names));
                            break;
                        }
                    case 9:
                        {
                            builder.AppendFormat(TextLineFormatCollection.b("", 4), GeometryXmlWriter.FormatReference(StartOffset, fields, adjusts, names), GeometryXmlWriter.FormatReference(EndOffset, fields, adjusts, names));
                            break;
                        }
                    case 16:
                        {
                            builder.AppendFormat(TextLineFormatCollection.b("", 4), GeometryXmlWriter.FormatReference(StartOffset, fields, adjusts, names));
                            break;
                        }
                    case 10:
                        {
                            builder.AppendFormat(TextLineFormatCollection.b("", 4), GeometryXmlWriter.FormatReference(StartOffset, fields, adjusts, names), GeometryXmlWriter.FormatReference(EndOffset, fields, adjusts, names), GeometryXmlWriter.FormatReference(ExtraOffset, fields, adjusts, names));
                            break;
                        }
                    case 13:
                        {
                            builder.AppendFormat(TextLineFormatCollection.b("", 4), GeometryXmlWriter.FormatReference(StartOffset, fields, adjusts, names), GeometryXmlWriter.FormatReference(EndOffset, fields, adjusts, names));
                            break;
                        }
                    case 0:
                        {
                            builder.AppendFormat(TextLineFormatCollection.b("", 4), GeometryXmlWriter.FormatReference(StartOffset, fields, adjusts, names), GeometryXmlWriter.FormatReference(EndOffset, fields, adjusts, names), GeometryXmlWriter.FormatReference(ExtraOffset, fields, adjusts, names));
                            break;
                        }
                    case 6:
                        {
                            builder.AppendFormat(TextLineFormatCollection.b("", 4), GeometryXmlWriter.FormatReference(StartOffset, fields, adjusts, names), GeometryXmlWriter.FormatReference(EndOffset, fields, adjusts, names), GeometryXmlWriter.FormatReference(ExtraOffset, fields, adjusts,
                            names));
                            break;
                        }
                    case 7:
                        {
                            builder.AppendFormat(TextLineFormatCollection.b("", 4), GeometryXmlWriter.FormatReference(StartOffset, fields, adjusts, names), GeometryXmlWriter.FormatReference(EndOffset, fields, adjusts, names));
                            break;
                        }
                    case 5:
                        {
                            builder.AppendFormat(TextLineFormatCollection.b("", 4), GeometryXmlWriter.FormatReference(StartOffset, fields, adjusts, names), GeometryXmlWriter.FormatReference(EndOffset, fields, adjusts, names));
                            break;
                        }
                    case 2:
                        {
                            builder.AppendFormat(TextLineFormatCollection.b("", 4), GeometryXmlWriter.FormatReference(StartOffset, fields, adjusts, names), GeometryXmlWriter.FormatReference(EndOffset, fields, adjusts, names), GeometryXmlWriter.FormatReference(ExtraOffset, fields, adjusts,
                            names));
                            break;
                        }
                    // The table built above holds only 0 to 16, each with its own case, so its
                    // values never reach this branch.
                    default:
                        {
                            builder.Append(TextLineFormatCollection.b("", 4));
                            break;
                        }
                }
                return builder.ToString();
            }
        }
        // Reached when the operator has no name or the name is not in the table; no operand is
        // written in that case.
        builder.Append(TextLineFormatCollection.b("", 4));
        return builder.ToString();
    }
}
