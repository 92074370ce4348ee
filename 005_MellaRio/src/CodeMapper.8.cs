/*
 * Converts enum values to and from their text forms, builds a joined text from a record's values,
 * compares two formats and strips a leading equals sign from formula text. Every method is static
 * and keeps no state between calls. Each text lookup gets its strings from RecordTableEnumerator.b
 * using one integer key fixed inside that method. Most converters throw FormulaException with
 * ErrorCode3.InvalidArgument for input they do not handle, while BuildNumberFormat returns null
 * instead. JoinBorderTexts is the only method that changes its argument, and it puts the changed
 * value back before it returns.
 */
using System;

internal partial class CodeMapper
{
    /// <summary>
    /// Returns the text for a ContentKind by switching over its eighteen named members, Kind0
    /// through Kind17, each answered by a lookup with this method's key.
    /// </summary>
    internal static string FormatKindName(ContentKind kind)
    {
        // This one key serves every lookup in the method, including the text of the exception
        // message, so changing it affects all branches together.
        int stringKey = 1;
        switch (kind)
        {
            case ContentKind.Kind0:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case ContentKind.Kind1:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case ContentKind.Kind2:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case ContentKind.Kind3:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case ContentKind.Kind4:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case ContentKind.Kind5:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case ContentKind.Kind6:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case ContentKind.Kind7:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case ContentKind.Kind8:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case ContentKind.Kind9:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case ContentKind.Kind10:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case ContentKind.Kind11:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case ContentKind.Kind12:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case ContentKind.Kind13:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case ContentKind.Kind14:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case ContentKind.Kind15:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case ContentKind.Kind16:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case ContentKind.Kind17:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
        }
        // This is reached only when kind holds a value outside the eighteen cases, for example an
        // integer cast to ContentKind.
        throw new FormulaException(ErrorCode3.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
    }

    /// <summary>
    /// Builds one string from eight values read from the record, in the fixed order fst, ftt, fsq,
    /// ftx, ftc, ftg, fsy, fth. Each value goes through ToInvariantString, and the separator text
    /// from key 19 goes between neighbours, so the result has eight parts and seven separators.
    /// </summary>
    internal static string JoinBorderTexts(RecordBase record)
    {
        int stringKey = 19;
        // The current alignment is saved before any change, because the reads below run with the
        // alignment forced to Right.
        Alignment savedAlignment = record.fsp();
        // All eight reads happen while the record is set to Right; if one of them throws, nothing
        // restores the saved alignment, since no try/finally surrounds the reads.
        record.fql(Alignment.Right);
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        builder.Append(ToInvariantString(record.fst()));
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        builder.Append(ToInvariantString(record.ftt()));
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        builder.Append(ToInvariantString(record.fsq()));
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        builder.Append(ToInvariantString(record.ftx()));
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        builder.Append(ToInvariantString(record.ftc()));
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        builder.Append(ToInvariantString(record.ftg()));
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        builder.Append(ToInvariantString(record.fsy()));
        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        builder.Append(ToInvariantString(record.fth()));
        // Puts back the alignment saved at the start, so a caller sees the record as it was before
        // the call.
        record.fql(savedAlignment);
        return builder.ToString();
    }

    /// <summary>
    /// Returns true only when all three pairs agree: the anvn values, then the anvr colors, then
    /// the anvq colors. Later pairs are read only if the earlier ones matched.
    /// System.Drawing.Color.Equals also compares the known-color and name state, so two colors with
    /// the same ARGB value can still differ, for example a named color and one built with FromArgb.
    /// </summary>
    internal static bool ColorsMatch(CellFormat7 first, CellFormat7 second)
    {
        if (first.anvn() == second.anvn())
        {
            System.Drawing.Color firstColor = first.anvr();
            if (firstColor.Equals(second.anvr()))
            {
                System.Drawing.Color otherColor = first.anvq();
                if (otherColor.Equals(second.anvq()))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns formula text with surrounding whitespace trimmed and at most one leading '='
    /// removed. For example, "  = A1+B1 " gives "A1+B1", "==A1" gives "=A1", and null stays null.
    /// </summary>
    internal static string StripFormulaEquals(string formula)
    {
        if (formula == null)
        {
            return null;
        }
        formula = formula.Trim();
        // A trimmed text of zero or one character is returned unchanged, so a lone "=" comes back
        // as "=" and not as an empty string.
        if (formula.Length <= 1)
        {
            return formula;
        }
        if (formula[0] != '=')
        {
            return formula;
        }
        // The text after the '=' is trimmed again, so spaces between the sign and the expression
        // are dropped.
        return formula.Substring(1).Trim();
    }

    /// <summary>
    /// Returns the text for five ValueKind3 members: Kind0, Kind1, Kind3, Kind6 and Kind9, using
    /// key 4. Any other member, such as Kind7 or Kind8, throws.
    /// </summary>
    internal static string ToTypeText(ValueKind3 kind)
    {
        int stringKey = 4;
        switch (kind)
        {
            case ValueKind3.Kind0:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case ValueKind3.Kind1:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case ValueKind3.Kind3:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case ValueKind3.Kind6:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case ValueKind3.Kind9:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
        }
        throw new FormulaException(ErrorCode3.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
    }

    /// <summary>
    /// Maps text back to one of the five kinds that ToTypeText handles, using key 15. The checks
    /// run in order and the first equal text wins. The comparison is the string == operator, which
    /// is ordinal and case-sensitive.
    /// </summary>
    internal static ValueKind3 ParseValueKind2(string text)
    {
        int stringKey = 15;
        // A null text matches nothing and falls through to the same exception as an unknown text.
        if (text != null)
        {
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            {
                return ValueKind3.Kind0;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            {
                return ValueKind3.Kind1;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            {
                return ValueKind3.Kind3;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            {
                return ValueKind3.Kind6;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            {
                return ValueKind3.Kind9;
            }
        }
        throw new FormulaException(ErrorCode3.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
    }

    /// <summary>
    /// Returns the text for Kind1, Kind3, Kind6, Kind7 and Kind8, using key 10. This set differs
    /// from ToTypeText's: Kind0 and Kind9 throw here, while Kind7 and Kind8 are accepted.
    /// </summary>
    internal static string ToKindText(ValueKind3 kind)
    {
        int stringKey = 10;
        switch (kind)
        {
            case ValueKind3.Kind1:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case ValueKind3.Kind3:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case ValueKind3.Kind6:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case ValueKind3.Kind7:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case ValueKind3.Kind8:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
        }
        throw new FormulaException(ErrorCode3.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
    }

    /// <summary>
    /// Parses text into the same five kinds that ToKindText emits, using key 8. Kind7 accepts any
    /// of three texts, so several inputs can lead to one result. Null or unmatched text throws.
    /// </summary>
    internal static ValueKind3 ParseKindLookup(string text)
    {
        int stringKey = 8;
        if (text != null)
        {
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            {
                return ValueKind3.Kind8;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            {
                return ValueKind3.Kind1;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            {
                return ValueKind3.Kind3;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            {
                return ValueKind3.Kind6;
            }
            // Any of these three alternatives gives Kind7, so parsing is not one to one even
            // though ToKindText produces a single text for Kind7.
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)
                || text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)
                || text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            {
                return ValueKind3.Kind7;
            }
        }
        throw new FormulaException(ErrorCode3.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
    }

    /// <summary>
    /// Chooses a format text from two inputs. The kind first selects a group through ColorGroup
    /// predicates tested in order, and the code then selects a text within that group. A code not
    /// listed for its group returns null, and so does a kind that fits no group, so this method
    /// never throws for unmatched input.
    /// </summary>
    internal static string BuildNumberFormat(FormatCode code, RecordKind2 kind)
    {
        int stringKey = 19;
        // Groups are tested in order, so a kind that passes both aljm and a later predicate is
        // handled here. For example, Code1 then returns null even if aljq is also true.
        if (ColorGroup.aljm(kind))
        {
            switch (code)
            {
                case FormatCode.Code0:
                    return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                case FormatCode.Code2:
                    return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                case FormatCode.Code3:
                    return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                case FormatCode.Code8:
                    return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            }
            return null;
        }
        // This second group is the only one that accepts Code1 without also accepting Code4
        // through Code8.
        if (ColorGroup.aljq(kind) || ColorGroup.aljh(kind))
        {
            switch (code)
            {
                case FormatCode.Code0:
                    return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                case FormatCode.Code1:
                    return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                case FormatCode.Code2:
                    return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                case FormatCode.Code3:
                    return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            }
            return null;
        }
        // This third group accepts Code0 and Code4 through Code7. No group handles Code9, so it
        // always gives null.
        if (ColorGroup.aljx(kind) || ColorGroup.alju(kind) || ColorGroup.alji(kind))
        {
            switch (code)
            {
                case FormatCode.Code0:
                    return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                case FormatCode.Code4:
                    return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                case FormatCode.Code5:
                    return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                case FormatCode.Code6:
                    return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                case FormatCode.Code7:
                    return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            }
            return null;
        }
        return null;
    }

    /// <summary>
    /// Parses text into one of ten codes, Code0 through Code9, using key 4, with the first equal
    /// text winning. Code9 can be parsed here even though BuildNumberFormat returns null for it.
    /// Null or unmatched text throws.
    /// </summary>
    internal static FormatCode ParseFormatCode(string text)
    {
        int stringKey = 4;
        if (text != null)
        {
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            {
                return FormatCode.Code3;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            {
                return FormatCode.Code4;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            {
                return FormatCode.Code5;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            {
                return FormatCode.Code8;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            {
                return FormatCode.Code0;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            {
                return FormatCode.Code1;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            {
                return FormatCode.Code2;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            {
                return FormatCode.Code6;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            {
                return FormatCode.Code7;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            {
                return FormatCode.Code9;
            }
        }
        throw new FormulaException(ErrorCode3.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
    }

    /// <summary>
    /// Returns the text for Left, Center and Right, using key 11. Any other Alignment5 value,
    /// including an integer cast to the enum, reaches the exception.
    /// </summary>
    internal static string ToAlignmentText(Alignment5 alignment)
    {
        int stringKey = 11;
        switch (alignment)
        {
            case Alignment5.Left:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case Alignment5.Center:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            case Alignment5.Right:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
        }
        throw new FormulaException(ErrorCode3.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
    }
}
