/*
 * Holds one named command token: a command kind plus up to three long operand references, built
 * either by parsing a space-separated formula string or from values given directly. Parse reads
 * the leading word as the command name, looks it up in the static name table, takes the operand
 * count from the parallel OperandCounts table, and reads that many references through
 * WorkbookModel.ParseReference. Format walks the same tables the other way, writing the command
 * name and each used operand through WorkbookModel.FormatReference. Both tables must stay in step,
 * index for index.
 */
using System;
using System.Collections;
using System.Text;

/// <summary>
/// Defines a name.
/// </summary>
internal sealed partial class FormulaToken3
{

    internal FormulaToken3(string name, string formula,
        IDictionary values, ArrayList externalList)
    {
        this.Text = name;
        int i;
        // The operand count is only needed inside Parse to decide how many references to read, so
        // it is discarded here; unused operands come back as 0.
        Parse(formula, values, externalList, out Kind,
            out i, out Value, out SecondValue, out ThirdValue);
    }


    internal FormulaToken3(string name, PathCommandKind methodId,
        long innerToken, long ptrgSheet, long ptrgField)
    {
        this.Text = name;
        this.Kind = methodId;
        Value = innerToken;
        this.SecondValue = ptrgSheet;
        this.ThirdValue = ptrgField;
    }

    internal FormulaToken3(string name, PathCommandKind methodId,
        long inner, long ptrgSheet, long ptrgField, bool macroInner)
        : this(name, methodId, inner, ptrgSheet, ptrgField)
    {
        // The five-argument constructor runs first, so only the flag is set here.
        IsFlagged = macroInner;
    }

    internal static void Parse(string formula, IDictionary values,
        ArrayList externalList, out PathCommandKind methodID, out int operandCount,
        out long value, out long secondValue, out long thirdValue)
    {
        int index = 0;
        int length = formula.Length;

        // The command name ends at the first space, or at the end of the string when there are no
        // operands.
        while (index < length && formula[index] != ' ')
            index++;

        int tokenIndex = Names.aygc(formula.Substring(0, index));
        // The lookup result serves both as the kind, truncated to a byte, and as the index into
        // OperandCounts, so it must lie within that table.
        methodID = (PathCommandKind)(byte)tokenIndex;
        operandCount = OperandCounts[tokenIndex];
        // The first operand is read for every kind, since every entry in OperandCounts is at least
        // 1.
        value = ReadReference(formula, values, externalList, ref index);

        // Operands beyond the count are set to 0; for example, a count of 2 reads Value and
        // SecondValue and leaves ThirdValue at 0.
        if (operandCount <= 1)
        {
            thirdValue = 0L;
            secondValue = 0L;
            return;
        }

        secondValue = ReadReference(formula, values, externalList, ref index);

        if (operandCount <= 2)
        {
            thirdValue = 0L;
            return;
        }

        thirdValue = ReadReference(formula, values, externalList, ref index);
    }

    private static long ReadReference(string formula,
        IDictionary values, ArrayList externalList, ref int position)
    {
        while (position < formula.Length && formula[position] == ' ') ++position;
        // Leading spaces have been skipped, so the token runs from here to the next space;
        // position is passed by ref so the next call resumes right after this operand.
        int i = position;
        while (position < formula.Length && formula[position] != ' ') ++position;
        return WorkbookModel.ParseReference(formula.Substring(i, position - i),
            values, externalList);
    }

    public string Name
    {
        get { return Text; }
    }

    internal string Format(FormulaToken3[] tokens,
        NamedValue[] namedValues)
    {
        StringBuilder builder = new StringBuilder(32);

        builder.Append(Names.aygd((int)(byte)Kind));
        // Uses the same count as Parse, so operands that Parse set to 0 are not written out.
        int operandCount = OperandCounts[(int)(byte)Kind];
        builder.AppendFormat("ままW窯戒汧ッ罧蝧讀奣亥菡腡侣蟉膖壄36b639e4",
            WorkbookModel.FormatReference(Value, tokens, namedValues));
        if (operandCount > 1)
        {
            builder.AppendFormat("ままW窯戒汧ッ罧蝧讀奣亥菡腡侣蟉膖壄36b639e4",
                WorkbookModel.FormatReference(SecondValue, tokens, namedValues));
            if (operandCount > 2)
                builder.AppendFormat("ままW窯戒汧ッ罧蝧讀奣亥菡腡侣蟉膖壄36b639e4",
                    WorkbookModel.FormatReference(ThirdValue, tokens, namedValues));
        }

        return builder.ToString();
    }

    internal enum OperandType : long
    {
        Reference = 1,
        Area,
        Name,
        Number,
        Str,
        Boolean,
        Error,
        Array,
        Missing,
        Union,
        Intersection,
    }


    internal PathCommandKind Kind;

    internal long Value;

    internal long SecondValue;

    internal long ThirdValue;

    internal string Text;

    internal bool IsFlagged = false;

    private static readonly StringTable3 Names;
    private static readonly int[] OperandCounts;

    internal const long MinTicks = -27273042329600L;
    internal const long MaxTicks = 27273042316900L;

    static FormulaToken3()
    {
        Names = new StringTable3(new string[]
        {
            "ままW窯戒汧ッ罧蝧讀奣亥菡腡侣蟉膖壄df4ac95f",
            "ままW窯戒汧ッ罧蝧讀奣亥菡腡侣蟉膖壄c33aa315",
            "ままW窯戒汧ッ罧蝧讀奣亥菡腡侣蟉膖壄9314de6b",
            "ままW窯戒汧ッ罧蝧讀奣亥菡腡侣蟉膖壄693aa9f38f4153c6",
            "ままW窯戒汧ッ罧蝧讀奣亥菡腡侣蟉膖壄1dfc5c001dfc5c02",
            "ままW窯戒汧ッ罧蝧讀奣亥菡腡侣蟉膖壄728c168c",
            "ままW窯戒汧ッ罧蝧讀奣亥菡腡侣蟉膖壄2d09aafb2d09aafc",
            "ままW窯戒汧ッ罧蝧讀奣亥菡腡侣蟉膖壄3887f2d5",
            "ままW窯戒汧ッ罧蝧讀奣亥菡腡侣蟉膖壄bc503781",
            "ままW窯戒汧ッ罧蝧讀奣亥菡腡侣蟉膖壄530be4da",
            "ままW窯戒汧ッ罧蝧讀奣亥菡腡侣蟉膖壄0b1e57740b1e5774",
            "ままW窯戒汧ッ罧蝧讀奣亥菡腡侣蟉膖壄eac1d5f3eac1d5f4",
            "ままW窯戒汧ッ罧蝧讀奣亥菡腡侣蟉膖壄c165f7bc",
            "ままW窯戒汧ッ罧蝧讀奣亥菡腡侣蟉膖壄85203d89",
            "ままW窯戒汧ッ罧蝧讀奣亥菡腡侣蟉膖壄c59f776f",
            "ままW窯戒汧ッ罧蝧讀奣亥菡腡侣蟉膖壄05d4e607",
            "ままW窯戒汧ッ罧蝧讀奣亥菡腡侣蟉膖壄c9eb5464"
        });
        // One count per name, in the same order; both tables have 17 entries.
        OperandCounts = new int[]
        {
            3, 3, 3, 3, 1, 2, 3, 2, 2, 2,
            3, 3, 3, 2, 1, 2, 1
        };
    }
}
