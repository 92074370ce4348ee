/*
 * Translates between strings and TokenKind or CellFormatKind values. Classify, ParseFlag and
 * ParseToken turn strings and flags into a TokenKind by running tests in a fixed order, and the
 * first test that matches decides the result. GetLabel, GetAltLabel and GetDescription go the
 * other way, from a kind to a string. Every string compared or returned comes from
 * RecordTableEnumerator.b. The methods are static and share no state, so they can be called in any
 * order.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CodeTranslator
{
    /// <summary>
    /// Never throws: when nothing matches it returns Kind6. The mode argument only sets matched,
    /// which then chooses between the two kinds of a pair.
    /// </summary>
    internal static TokenKind Classify(string mode, string category, bool extended, string value)
    {
        // Computed once and used by every branch except the first extended category block.
        bool matched = mode == RecordTableEnumerator.b("", 7);

        // Without extended, value is ignored and only category decides. For example, if category
        // passes the second test, a matching mode gives Kind16 and any other mode gives Kind8.
        if (!extended)
        {
            if (category == RecordTableEnumerator.b("", 7))
                return matched ? TokenKind.Kind14 : TokenKind.Kind6;
            if (category == RecordTableEnumerator.b("", 7))
                return matched ? TokenKind.Kind16 : TokenKind.Kind8;
            if (category == RecordTableEnumerator.b("", 7))
                return matched ? TokenKind.Kind15 : TokenKind.Kind7;
            // An unrecognised category on the non-extended path ends here.
            return TokenKind.Kind6;
        }

        // On the extended path, category selects one of four blocks and value then selects within
        // it. Unlike the other blocks, this one returns a single kind per value whatever matched
        // is.
        if (category == RecordTableEnumerator.b("", 7))
        {
            if (value == RecordTableEnumerator.b("", 7))
                return TokenKind.Kind17;
            // All three values in this group give the same kind.
            if (value == RecordTableEnumerator.b("", 7)
                || value == RecordTableEnumerator.b("", 7)
                || value == RecordTableEnumerator.b("", 7))
                return TokenKind.Kind27;
            if (value == RecordTableEnumerator.b("", 7))
                return TokenKind.Kind34;
            if (value == RecordTableEnumerator.b("", 7)
                || value == RecordTableEnumerator.b("", 7)
                || value == RecordTableEnumerator.b("", 7))
                return TokenKind.Kind56;
            // Each block falls back to Kind6, the same kind an unrecognised category gets, so a
            // caller cannot tell an unknown value from an unknown category.
            return TokenKind.Kind6;
        }

        // The remaining blocks share one shape: a single value, a group of three, a single value,
        // then a group of three, each giving a matched/unmatched pair. For example, here a value
        // that passes the third test of the first group gives Kind21 when matched and Kind24 when
        // not.
        if (category == RecordTableEnumerator.b("", 7))
        {
            if (value == RecordTableEnumerator.b("", 7))
                return matched ? TokenKind.Kind18 : TokenKind.Kind9;
            if (value == RecordTableEnumerator.b("", 7)
                || value == RecordTableEnumerator.b("", 7)
                || value == RecordTableEnumerator.b("", 7))
                return matched ? TokenKind.Kind21 : TokenKind.Kind24;
            if (value == RecordTableEnumerator.b("", 7))
                return matched ? TokenKind.Kind28 : TokenKind.Kind31;
            if (value == RecordTableEnumerator.b("", 7)
                || value == RecordTableEnumerator.b("", 7)
                || value == RecordTableEnumerator.b("", 7))
                return matched ? TokenKind.Kind50 : TokenKind.Kind53;
            return TokenKind.Kind6;
        }

        if (category == RecordTableEnumerator.b("", 7))
        {
            if (value == RecordTableEnumerator.b("", 7))
                return matched ? TokenKind.Kind20 : TokenKind.Kind11;
            if (value == RecordTableEnumerator.b("", 7)
                || value == RecordTableEnumerator.b("", 7)
                || value == RecordTableEnumerator.b("", 7))
                return matched ? TokenKind.Kind23 : TokenKind.Kind26;
            if (value == RecordTableEnumerator.b("", 7))
                return matched ? TokenKind.Kind30 : TokenKind.Kind33;
            if (value == RecordTableEnumerator.b("", 7)
                || value == RecordTableEnumerator.b("", 7)
                || value == RecordTableEnumerator.b("", 7))
                return matched ? TokenKind.Kind52 : TokenKind.Kind55;
            return TokenKind.Kind6;
        }

        if (category == RecordTableEnumerator.b("", 7))
        {
            if (value == RecordTableEnumerator.b("", 7))
                return matched ? TokenKind.Kind19 : TokenKind.Kind10;
            if (value == RecordTableEnumerator.b("", 7)
                || value == RecordTableEnumerator.b("", 7)
                || value == RecordTableEnumerator.b("", 7))
                return matched ? TokenKind.Kind22 : TokenKind.Kind25;
            if (value == RecordTableEnumerator.b("", 7))
                return matched ? TokenKind.Kind29 : TokenKind.Kind32;
            if (value == RecordTableEnumerator.b("", 7)
                || value == RecordTableEnumerator.b("", 7)
                || value == RecordTableEnumerator.b("", 7))
                return matched ? TokenKind.Kind51 : TokenKind.Kind54;
            return TokenKind.Kind6;
        }

        return TokenKind.Kind6;
    }

    /// <summary>
    /// Works at row level in the opposite direction to ParseFlag. Each pair of kinds that ParseFlag
    /// chooses between by flag maps to one string, so the flag is lost. Any other kind throws.
    /// </summary>
    internal static string GetLabel(TokenKind kind)
    {
        switch (kind)
        {
            case TokenKind.Kind0:
            case TokenKind.Kind3:
                return RecordTableEnumerator.b("", 14);
            case TokenKind.Kind1:
            case TokenKind.Kind4:
                return RecordTableEnumerator.b("", 14);
            case TokenKind.Kind2:
            case TokenKind.Kind5:
                return RecordTableEnumerator.b("", 14);
            default:
                throw new FormulaException(ErrorCode3.InvalidArgument, RecordTableEnumerator.b("", 14));
        }
    }

    /// <summary>
    /// The value chooses one of three rows and flag chooses the column: false gives Kind0 to Kind2,
    /// true gives Kind3 to Kind5. For example, a value passing the second test with flag true gives
    /// Kind4. Unlike Classify, no match throws instead of falling back to a default.
    /// </summary>
    internal static TokenKind ParseFlag(string value, bool flag)
    {
        if (value == RecordTableEnumerator.b("", 5))
            return flag ? TokenKind.Kind3 : TokenKind.Kind0;
        if (value == RecordTableEnumerator.b("", 5))
            return flag ? TokenKind.Kind4 : TokenKind.Kind1;
        if (value == RecordTableEnumerator.b("", 5))
            return flag ? TokenKind.Kind5 : TokenKind.Kind2;
        throw new FormulaException(ErrorCode3.InvalidArgument, RecordTableEnumerator.b("", 5));
    }

    /// <summary>
    /// Gives one string for each row of ParseToken's normal and alternate kinds. Kind43 shares the
    /// first row's string, though ParseToken never returns it.
    /// </summary>
    internal static string GetAltLabel(TokenKind kind)
    {
        switch (kind)
        {
            case TokenKind.Kind37:
            case TokenKind.Kind40:
            case TokenKind.Kind43:
                return RecordTableEnumerator.b("", 1);
            case TokenKind.Kind38:
            case TokenKind.Kind41:
                return RecordTableEnumerator.b("", 1);
            case TokenKind.Kind39:
            case TokenKind.Kind42:
                return RecordTableEnumerator.b("", 1);
            default:
                throw new FormulaException(ErrorCode3.InvalidArgument, RecordTableEnumerator.b("", 1));
        }
    }

    /// <summary>
    /// When alternate is true the result is Kind40 to Kind42, otherwise Kind37 to Kind39. The value
    /// decides which one.
    /// </summary>
    internal static TokenKind ParseToken(bool alternate, string value)
    {
        if (alternate)
        {
            if (value == RecordTableEnumerator.b("", 14))
                return TokenKind.Kind40;
            if (value == RecordTableEnumerator.b("", 14))
                return TokenKind.Kind41;
            if (value == RecordTableEnumerator.b("", 14))
                return TokenKind.Kind42;
        }
        else
        {
            if (value == RecordTableEnumerator.b("", 14))
                return TokenKind.Kind37;
            if (value == RecordTableEnumerator.b("", 14))
                return TokenKind.Kind38;
            if (value == RecordTableEnumerator.b("", 14))
                return TokenKind.Kind39;
        }
        // Reached when no test in the chosen branch matched. An alternate value is not retried
        // against the non-alternate strings.
        throw new FormulaException(ErrorCode3.InvalidArgument, RecordTableEnumerator.b("", 14));
    }

    /// <summary>
    /// Returns one string for each CellFormatKind from Kind1 through Kind10. Any other value throws
    /// FormulaException with InvalidArgument.
    /// </summary>
    internal static string GetDescription(CellFormatKind kind)
    {
        switch (kind)
        {
            case CellFormatKind.Kind1:
                return RecordTableEnumerator.b("", 6);
            case CellFormatKind.Kind2:
                return RecordTableEnumerator.b("", 6);
            case CellFormatKind.Kind3:
                return RecordTableEnumerator.b("", 6);
            case CellFormatKind.Kind4:
                return RecordTableEnumerator.b("", 6);
            case CellFormatKind.Kind5:
                return RecordTableEnumerator.b("", 6);
            case CellFormatKind.Kind6:
                return RecordTableEnumerator.b("", 6);
            case CellFormatKind.Kind7:
                return RecordTableEnumerator.b("", 6);
            case CellFormatKind.Kind8:
                return RecordTableEnumerator.b("", 6);
            case CellFormatKind.Kind9:
                return RecordTableEnumerator.b("", 6);
            case CellFormatKind.Kind10:
                return RecordTableEnumerator.b("", 6);
            default:
                throw new FormulaException(ErrorCode3.InvalidArgument, RecordTableEnumerator.b("", 6));
        }
    }
}
