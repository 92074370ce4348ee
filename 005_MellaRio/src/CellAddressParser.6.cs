internal partial class CellAddressParser
{
    /// <summary>
    /// Results come back zero-based: row is the number minus 1. The four ref flags are only ever
    /// set to true, never cleared, so callers must reset them before each call. Whole-row and
    /// whole-column forms return wholeLineResult; the other forms return whether column is at most
    /// 255.
    /// </summary>
    internal static bool TryParseCellAddress(string address, out int row, out int column, bool wholeLineResult, ref bool isRowAbsolute, ref bool isColumnAbsolute, ref bool isWholeRow, ref bool isWholeColumn)
    {
        row = 0;
        column = 0;
        int digitIndex = 0;
        string columnName;

        // A leading '$' makes the column absolute, unless a digit follows, which makes an absolute
        // whole row: "$5" gives row 4.
        if (address[0] == '$')
        {
            if (address.Length > 1 && char.IsDigit(address, 1))
            {
                isRowAbsolute = true;
                isWholeRow = true;
                row = int.Parse(address.Substring(1)) - 1;
                return wholeLineResult;
            }

            isColumnAbsolute = true;
            // Index 1 is already known not to be a digit, so the scan starts at 2. digitIndex
            // stays 0 when no digit is found, because index 0 is never checked.
            for (int index = 2; index < address.Length; index++)
            {
                if (char.IsDigit(address, index))
                {
                    digitIndex = index;
                    break;
                }
            }

            if (digitIndex == 0)
            {
                // The letters-only absolute form allows a length of 2 to 4, so "$ABC" passes and a
                // lone "$" fails.
                if (address.Length > 4)
                {
                    return false;
                }
                if (address.Length == 1)
                {
                    return false;
                }
                isWholeColumn = true;
                column = DateConverter.avgl(address.Substring(1));
                return wholeLineResult;
            }

            // A '$' just before the digits makes the row absolute and is left out of the column
            // name: "$B$7" gives name "B" and row 6.
            if (address[digitIndex - 1] == '$')
            {
                columnName = address.Substring(1, digitIndex - 2);
                isRowAbsolute = true;
            }
            else
            {
                columnName = address.Substring(1, digitIndex - 1);
            }

            row = int.Parse(address.Substring(digitIndex)) - 1;
            column = DateConverter.avgl(columnName);
            return column <= 255;
        }

        // Text that starts with a digit is a whole row: "12" gives row 11.
        if (char.IsDigit(address, 0))
        {
            isWholeRow = true;
            row = int.Parse(address) - 1;
            return wholeLineResult;
        }

        for (int index = 1; index < address.Length; index++)
        {
            if (char.IsDigit(address, index))
            {
                digitIndex = index;
                break;
            }
        }

        // With no digit after the first character, one to three characters form a whole column.
        if (digitIndex == 0)
        {
            if (address.Length > 3)
            {
                return false;
            }
            isWholeColumn = true;
            column = DateConverter.avgl(address);
            return wholeLineResult;
        }

        // For "C$3", digitIndex is 2, the name is "C" and the row is absolute.
        if (address[digitIndex - 1] == '$')
        {
            columnName = address.Substring(0, digitIndex - 1);
            isRowAbsolute = true;
        }
        else
        {
            columnName = address.Substring(0, digitIndex);
        }

        if (columnName.Length > 3)
        {
            return false;
        }

        string rowText = address.Substring(digitIndex);
        // Every character from the first digit on must be a digit, so "A1B" is rejected before
        // int.Parse runs.
        for (int index = 0; index < rowText.Length; index++)
        {
            if (!char.IsDigit(rowText, index))
            {
                return false;
            }
        }

        row = int.Parse(rowText) - 1;
        column = DateConverter.avgl(columnName);
        return column <= 255;
    }

    static CellAddressParser()
    {
        OperatorChars = new char[] { '+', '-', '*', '/', '<', '>', '=', '^', '&', '(', ')' };
        errorMessage = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
    }
}
