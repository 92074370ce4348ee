using MellaRio.Core.Spreadsheet.Collections;

internal partial class CodeTranslator
{
    internal static TokenKind5 Classify(string mode, string category, bool extended, string value)
    {
        bool matched = mode == RecordTableEnumerator.b("", 7);

        if (!extended)
        {
            if (category == RecordTableEnumerator.b("", 7))
                return matched ? TokenKind5.Kind14 : TokenKind5.Kind6;
            if (category == RecordTableEnumerator.b("", 7))
                return matched ? TokenKind5.Kind16 : TokenKind5.Kind8;
            if (category == RecordTableEnumerator.b("", 7))
                return matched ? TokenKind5.Kind15 : TokenKind5.Kind7;
            return TokenKind5.Kind6;
        }

        if (category == RecordTableEnumerator.b("", 7))
        {
            if (value == RecordTableEnumerator.b("", 7))
                return TokenKind5.Kind17;
            if (value == RecordTableEnumerator.b("", 7)
                || value == RecordTableEnumerator.b("", 7)
                || value == RecordTableEnumerator.b("", 7))
                return TokenKind5.Kind27;
            if (value == RecordTableEnumerator.b("", 7))
                return TokenKind5.Kind34;
            if (value == RecordTableEnumerator.b("", 7)
                || value == RecordTableEnumerator.b("", 7)
                || value == RecordTableEnumerator.b("", 7))
                return TokenKind5.Kind56;
            return TokenKind5.Kind6;
        }

        if (category == RecordTableEnumerator.b("", 7))
        {
            if (value == RecordTableEnumerator.b("", 7))
                return matched ? TokenKind5.Kind18 : TokenKind5.Kind9;
            if (value == RecordTableEnumerator.b("", 7)
                || value == RecordTableEnumerator.b("", 7)
                || value == RecordTableEnumerator.b("", 7))
                return matched ? TokenKind5.Kind21 : TokenKind5.Kind24;
            if (value == RecordTableEnumerator.b("", 7))
                return matched ? TokenKind5.Kind28 : TokenKind5.Kind31;
            if (value == RecordTableEnumerator.b("", 7)
                || value == RecordTableEnumerator.b("", 7)
                || value == RecordTableEnumerator.b("", 7))
                return matched ? TokenKind5.Kind50 : TokenKind5.Kind53;
            return TokenKind5.Kind6;
        }

        if (category == RecordTableEnumerator.b("", 7))
        {
            if (value == RecordTableEnumerator.b("", 7))
                return matched ? TokenKind5.Kind20 : TokenKind5.Kind11;
            if (value == RecordTableEnumerator.b("", 7)
                || value == RecordTableEnumerator.b("", 7)
                || value == RecordTableEnumerator.b("", 7))
                return matched ? TokenKind5.Kind23 : TokenKind5.Kind26;
            if (value == RecordTableEnumerator.b("", 7))
                return matched ? TokenKind5.Kind30 : TokenKind5.Kind33;
            if (value == RecordTableEnumerator.b("", 7)
                || value == RecordTableEnumerator.b("", 7)
                || value == RecordTableEnumerator.b("", 7))
                return matched ? TokenKind5.Kind52 : TokenKind5.Kind55;
            return TokenKind5.Kind6;
        }

        if (category == RecordTableEnumerator.b("", 7))
        {
            if (value == RecordTableEnumerator.b("", 7))
                return matched ? TokenKind5.Kind19 : TokenKind5.Kind10;
            if (value == RecordTableEnumerator.b("", 7)
                || value == RecordTableEnumerator.b("", 7)
                || value == RecordTableEnumerator.b("", 7))
                return matched ? TokenKind5.Kind22 : TokenKind5.Kind25;
            if (value == RecordTableEnumerator.b("", 7))
                return matched ? TokenKind5.Kind29 : TokenKind5.Kind32;
            if (value == RecordTableEnumerator.b("", 7)
                || value == RecordTableEnumerator.b("", 7)
                || value == RecordTableEnumerator.b("", 7))
                return matched ? TokenKind5.Kind51 : TokenKind5.Kind54;
            return TokenKind5.Kind6;
        }

        return TokenKind5.Kind6;
    }

    internal static string GetLabel(TokenKind5 kind)
    {
        switch (kind)
        {
            case TokenKind5.Kind0:
            case TokenKind5.Kind3:
                return RecordTableEnumerator.b("", 14);
            case TokenKind5.Kind1:
            case TokenKind5.Kind4:
                return RecordTableEnumerator.b("", 14);
            case TokenKind5.Kind2:
            case TokenKind5.Kind5:
                return RecordTableEnumerator.b("", 14);
            default:
                throw new FormulaException(ErrorCode3.InvalidArgument, RecordTableEnumerator.b("", 14));
        }
    }

    internal static TokenKind5 ParseFlag(string value, bool flag)
    {
        if (value == RecordTableEnumerator.b("", 5))
            return flag ? TokenKind5.Kind3 : TokenKind5.Kind0;
        if (value == RecordTableEnumerator.b("", 5))
            return flag ? TokenKind5.Kind4 : TokenKind5.Kind1;
        if (value == RecordTableEnumerator.b("", 5))
            return flag ? TokenKind5.Kind5 : TokenKind5.Kind2;
        throw new FormulaException(ErrorCode3.InvalidArgument, RecordTableEnumerator.b("", 5));
    }

    internal static string GetAltLabel(TokenKind5 kind)
    {
        switch (kind)
        {
            case TokenKind5.Kind37:
            case TokenKind5.Kind40:
            case TokenKind5.Kind43:
                return RecordTableEnumerator.b("", 1);
            case TokenKind5.Kind38:
            case TokenKind5.Kind41:
                return RecordTableEnumerator.b("", 1);
            case TokenKind5.Kind39:
            case TokenKind5.Kind42:
                return RecordTableEnumerator.b("", 1);
            default:
                throw new FormulaException(ErrorCode3.InvalidArgument, RecordTableEnumerator.b("", 1));
        }
    }

    internal static TokenKind5 ParseToken(bool alternate, string value)
    {
        if (alternate)
        {
            if (value == RecordTableEnumerator.b("", 14))
                return TokenKind5.Kind40;
            if (value == RecordTableEnumerator.b("", 14))
                return TokenKind5.Kind41;
            if (value == RecordTableEnumerator.b("", 14))
                return TokenKind5.Kind42;
        }
        else
        {
            if (value == RecordTableEnumerator.b("", 14))
                return TokenKind5.Kind37;
            if (value == RecordTableEnumerator.b("", 14))
                return TokenKind5.Kind38;
            if (value == RecordTableEnumerator.b("", 14))
                return TokenKind5.Kind39;
        }
        throw new FormulaException(ErrorCode3.InvalidArgument, RecordTableEnumerator.b("", 14));
    }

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
