/*
 * Reads a sheet-name token from a format string and returns the index where parsing continues.
 * Both GetAddress overloads return the name that ParseOffset stored, so ParseOffset has to run
 * first.
 */
using System;
using System.Globalization;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

class ExternalReferenceParser : FormatTokenBase
{
    private const char EscapeChar = '\\';
    private const char LiteralMarker = '@';

    public override int ParseOffset(string offset, int offsetStartIndex)
    {
        if (offset == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("龿閜閝隅閞閛隃閞閜陙閃", 12));
        }
        int length = offset.Length;
        if (length == 0)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        }
        // After a backslash, the single next character becomes the name. The index skips both
        // characters unless that character is '@', in which case the index comes back unchanged.
        if (offset[offsetStartIndex] == EscapeChar)
        {
            this.sheetName = offset[offsetStartIndex + 1].ToString();
            if (this.sheetName != LiteralMarker.ToString())
            {
                offsetStartIndex += 2;
            }
            return offsetStartIndex;
        }
        // For a "[$name-...]" block, the name is the text between "[$" and the first '-', and
        // parsing resumes after the next ']'. For "[$abc-409]x" at index 0 the name is "abc" and
        // 10 is returned. Any other text leaves both the index and the stored name untouched.
        if ((offset[offsetStartIndex] == '[') && (offset[offsetStartIndex + 1] == '$'))
        {
            this.sheetName = offset.Substring(offsetStartIndex + 2, offset.IndexOf('-', offsetStartIndex) - (offsetStartIndex + 2));
            offsetStartIndex = offset.IndexOf(']', offsetStartIndex + 3) + 1;
        }
        return offsetStartIndex;
    }

    public override string GetAddress(ref double rowOffset, bool row_abs, CultureInfo loc, FormatContext3 context)
    {
        return this.sheetName;
    }

    public override string GetAddress(string offset, bool col_abs)
    {
        return this.sheetName;
    }

    internal override TokenKind2 Kind
    {
        get
        {
            return TokenKind2.SheetSeperator;
        }
    }
}
