/*
 * Keeps a cell's position (row, column) and a Payload that is either a plain value or a CellData,
 * and it does two jobs with them. The first job moves the cell when rows or columns are inserted
 * or deleted. After each move, UpdateReferences rewrites the CellData's aezj and aezo references
 * through CellWriter and resets aezk. The second job classifies the payload into value kinds,
 * numeric values and string indexes for callers.
 */
using System;

internal partial class CellRecord3
{
    /// <summary>
    /// When shift is true, a row at or after startRow moves down by count. Both the old and the new
    /// row go to the aezo and CellWriter helpers. For example, with startRow 5 and count 3, row 7
    /// becomes 10 while row 4 stays 4.
    /// </summary>
    internal void ShiftRow(int startRow, int count, Workbook4 book, bool shift)
    {
        int oldRow = row;
        if (shift && row >= startRow)
        {
            row += count;
        }
        int newRow = row;
        // Plain values have no references to rewrite, so such a cell only changes position.
        if (!HasCellData())
        {
            return;
        }
        CellData data = (CellData)Payload;
        // aezk is reset whenever this cell's references are rewritten, both here and in each
        // branch of UpdateReferences.
        data.aezk = null;
        if (data.aezo() != null)
        {
            data.aezo().addp(book, shift, oldRow, newRow, count, startRow);
        }
        CellWriter.anso(book, shift, startRow, count, oldRow, newRow, -1, -1, data.aezj);
    }

    /// <summary>
    /// Only cells whose column lies in addd..adde and whose row is at or after addb move down. With
    /// columns 2..5, addb 10 and count 4, cell (12,3) becomes (16,3) and cell (12,6) stays put.
    /// Either way, references are still updated for the RightDown action.
    /// </summary>
    internal void InsertRowsInRange(CellBounds bounds, int count, Workbook4 book, bool shift)
    {
        int oldRow = row;
        int oldColumn = column;
        if (column >= bounds.addd && column <= bounds.adde && row >= bounds.addb)
        {
            row += count;
        }
        UpdateReferences(CursorAction.RightDown, bounds, count, book, shift, oldRow, oldColumn);
    }

    /// <summary>
    /// Returns 0 when the cell is outside the affected columns or above addb. It returns 1 when the
    /// cell moved up by count. It returns 2, without touching references, when the cell lies in the
    /// deleted rows addb..addc. With addb 10, addc 12 and count 3, row 11 gives 2 and row 15
    /// becomes 12 with result 1.
    /// </summary>
    internal int DeleteRowsInRange(CellBounds bounds, int count, Workbook4 book, bool shift)
    {
        int result = 0;
        int oldRow = row;
        int oldColumn = column;
        if (column >= bounds.addd && column <= bounds.adde && row >= bounds.addb)
        {
            if (row <= bounds.addc)
            {
                return 2;
            }
            row -= count;
            result = 1;
        }
        UpdateReferences(CursorAction.LeftUp, bounds, count, book, shift, oldRow, oldColumn);
        return result;
    }

    /// <summary>
    /// Cells in rows addb..addc at or right of addd move right by count, with the column stored as
    /// a short. The UpRight branch of UpdateReferences does not read oldRow or oldColumn, so the
    /// post-shift values passed here go unused.
    /// </summary>
    internal void InsertColumnsInRange(CellBounds bounds, int count, Workbook4 book, bool shift)
    {
        if (row >= bounds.addb && row <= bounds.addc && column >= bounds.addd)
        {
            column = (short)(column + count);
        }
        UpdateReferences(CursorAction.UpRight, bounds, count, book, shift, row, column);
    }

    /// <summary>
    /// Returns true, skipping reference updates, for a cell in rows addb..addc whose column lies in
    /// the deleted columns addd..adde. Cells right of adde move left by count. With addd 3, adde 4
    /// and count 2, column 6 becomes 4 and column 3 returns true.
    /// </summary>
    internal bool DeleteColumnsInRange(CellBounds bounds, int count, Workbook4 book, bool shift)
    {
        if (row >= bounds.addb && row <= bounds.addc)
        {
            if (column > bounds.adde)
            {
                column = (short)(column - count);
            }
            else if (column >= bounds.addd)
            {
                return true;
            }
        }
        UpdateReferences(CursorAction.DownRight, bounds, count, book, shift, row, column);
        return false;
    }

    /// <summary>
    /// Each branch returns early for payloads that are not CellData and rewrites aezj through one
    /// CellWriter method: anso for RightDown, ansm for DownRight and UpRight, and ansp for LeftUp.
    /// RightDown and LeftUp also hand the old and new positions to aezo().addm. UpRight rewrites
    /// aezo().addp() with the same ansm overload. DownRight leaves aezo untouched, and any other
    /// action does nothing.
    /// </summary>
    internal void UpdateReferences(CursorAction action, CellBounds bounds, int count, Workbook4 book, bool shift, int oldRow, int oldColumn)
    {
        CellData data;
        switch (action)
        {
            case CursorAction.RightDown:
                if (!HasCellData())
                {
                    return;
                }
                data = (CellData)Payload;
                CellWriter.anso(bounds, count, book, shift, data.aezj, -1, -1);
                data.aezk = null;
                if (data.aezo() != null)
                {
                    data.aezo().addm(book, shift, bounds, count, CursorAction.RightDown, oldRow, oldColumn, row, column);
                }
                break;
            case CursorAction.DownRight:
                if (!HasCellData())
                {
                    return;
                }
                data = (CellData)Payload;
                CellWriter.ansm(bounds, count, book, shift, data.aezj, -1, -1);
                data.aezk = null;
                break;
            case CursorAction.UpRight:
                if (!HasCellData())
                {
                    return;
                }
                data = (CellData)Payload;
                CellWriter.ansm(bounds, count, book, shift, data.aezj, -1, -1, 0, 0, 0, 0);
                data.aezk = null;
                if (data.aezo() != null)
                {
                    CellWriter.ansm(bounds, count, book, shift, data.aezo().addp(), -1, -1, 0, 0, 0, 0);
                }
                break;
            case CursorAction.LeftUp:
                if (!HasCellData())
                {
                    return;
                }
                data = (CellData)Payload;
                CellWriter.ansp(bounds, count, book, shift, data.aezj, -1, -1);
                data.aezk = null;
                if (data.aezo() != null)
                {
                    data.aezo().addm(book, shift, bounds, count, CursorAction.LeftUp, oldRow, oldColumn, row, column);
                }
                break;
        }
    }

    public bool HasCellData()
    {
        if (Payload != null)
        {
            return Payload is CellData;
        }
        return false;
    }

    /// <summary>
    /// When other is given, the result comes from other.CheckReferences(null) and says nothing
    /// about this cell. Otherwise it checks this cell's own references against workbook.afpy(). The
    /// aezo().addp() value is preferred over aezj, and the result is false when neither exists.
    /// </summary>
    internal bool CheckReferences(CellRecord3 other)
    {
        if (other != null)
        {
            return other.CheckReferences(null);
        }
        if (Payload == null || !(Payload is CellData))
        {
            return false;
        }
        CellData data = (CellData)Payload;
        if (data.aezo() != null)
        {
            return CellWriter.ansp(workbook.afpy(), data.aezo().addp(), -1);
        }
        if (data.aezj == null)
        {
            return false;
        }
        return CellWriter.ansp(workbook.afpy(), data.aezj, -1);
    }

    /// <summary>
    /// Returns null for plain values, so callers need not repeat the type test.
    /// </summary>
    internal CellData GetCellData()
    {
        if (Payload == null || !(Payload is CellData))
        {
            return null;
        }
        return (CellData)Payload;
    }

    /// <summary>
    /// For a CellData, the kind comes from its aezl value, and a null aezl is Blank. Int32 and
    /// Double both count as Number. Strings that ErrorFactory.xmc accepts are Error, ListValue is
    /// Text, and any other type is Other.
    /// </summary>
    internal ValueKind6 GetValueKind()
    {
        if (Payload == null)
        {
            return ValueKind6.Blank;
        }
        object value = Payload;
        if (value is CellData)
        {
            value = ((CellData)Payload).aezl;
            if (value == null)
            {
                return ValueKind6.Blank;
            }
        }
        TypeCode code = Type.GetTypeCode(value.GetType());
        if (code == TypeCode.Boolean)
        {
            return ValueKind6.Boolean;
        }
        if (code == TypeCode.Int32)
        {
            return ValueKind6.Number;
        }
        switch (code)
        {
            case TypeCode.Double:
                return ValueKind6.Number;
            case TypeCode.DateTime:
                return ValueKind6.DateTime;
            case TypeCode.String:
                if (ErrorFactory.xmc((string)value))
                {
                    return ValueKind6.Error;
                }
                return ValueKind6.Text;
        }
        if (value is ListValue)
        {
            return ValueKind6.Text;
        }
        return ValueKind6.Other;
    }

    /// <summary>
    /// Same classification as GetValueKind, except that Int32 or Double values report DateTime
    /// whenever tqq().anxg() is true.
    /// </summary>
    public ValueKind6 GetFormattedValueKind()
    {
        if (Payload == null)
        {
            return ValueKind6.Blank;
        }
        object value = Payload;
        if (value is CellData)
        {
            value = ((CellData)Payload).aezl;
            if (value == null)
            {
                return ValueKind6.Blank;
            }
        }
        TypeCode code = Type.GetTypeCode(value.GetType());
        if (code == TypeCode.Boolean)
        {
            return ValueKind6.Boolean;
        }
        if (code == TypeCode.Int32 || code == TypeCode.Double)
        {
            if (tqq().anxg())
            {
                return ValueKind6.DateTime;
            }
            return ValueKind6.Number;
        }
        switch (code)
        {
            case TypeCode.DateTime:
                return ValueKind6.DateTime;
            case TypeCode.String:
                if (ErrorFactory.xmc((string)value))
                {
                    return ValueKind6.Error;
                }
                return ValueKind6.Text;
        }
        if (value is ListValue)
        {
            return ValueKind6.Text;
        }
        return ValueKind6.Other;
    }

    /// <summary>
    /// Reads Payload directly, so a CellData yields Formula with value left at 0. Booleans give 1
    /// or 0, and DateTime values are converted through DateConverter.atxy with a workbook setting.
    /// Numeric results are checked by ValueChecker.azzg. When that check fails, the value is still
    /// set but the result is InvalidNumber.
    /// </summary>
    internal ValueResultKind TryGetNumericValue(out double value)
    {
        value = 0d;
        if (Payload == null)
        {
            return ValueResultKind.None;
        }
        TypeCode code = Type.GetTypeCode(Payload.GetType());
        if (code == TypeCode.Boolean)
        {
            value = (bool)Payload ? 1 : 0;
            return ValueResultKind.Boolean;
        }
        if (code == TypeCode.Int32)
        {
            int number = (int)Payload;
            value = number;
            if (ValueChecker.azzg(number))
            {
                return ValueResultKind.Number;
            }
            return ValueResultKind.InvalidNumber;
        }
        switch (code)
        {
            case TypeCode.Double:
                value = (double)Payload;
                if (ValueChecker.azzg(value))
                {
                    return ValueResultKind.Number;
                }
                return ValueResultKind.InvalidNumber;
            case TypeCode.DateTime:
                value = DateConverter.atxy((DateTime)Payload, workbook.afpy().srs().aems().yuf());
                if (ValueChecker.azzg(value))
                {
                    return ValueResultKind.Number;
                }
                return ValueResultKind.InvalidNumber;
            case TypeCode.String:
                string text = (string)Payload;
                int errorIndex;
                // A string missing from LookupTables.bavo, or a missing table, reports Text with
                // value -1.
                if (text == null || LookupTables.bavo == null || !LookupTables.bavo.TryGetValue(text, out errorIndex))
                {
                    value = -1d;
                    return ValueResultKind.Text;
                }
                // Indexes 0 to 6 map to fixed numeric codes reported as Error. Any other index
                // falls through to Text with -1.
                switch (errorIndex)
                {
                    case 0:
                        value = 7d;
                        return ValueResultKind.Error;
                    case 1:
                        value = 42d;
                        return ValueResultKind.Error;
                    case 2:
                        value = 29d;
                        return ValueResultKind.Error;
                    case 3:
                        value = 0d;
                        return ValueResultKind.Error;
                    case 4:
                        value = 36d;
                        return ValueResultKind.Error;
                    case 5:
                        value = 23d;
                        return ValueResultKind.Error;
                    case 6:
                        value = 15d;
                        return ValueResultKind.Error;
                }
                value = -1d;
                return ValueResultKind.Text;
        }
        // The ListValue's ajam becomes the value, the same index that GetStringIndex returns.
        if (Payload is ListValue)
        {
            value = ((ListValue)Payload).ajam;
            return ValueResultKind.Text;
        }
        if (Payload is CellData)
        {
            return ValueResultKind.Formula;
        }
        return ValueResultKind.None;
    }

    /// <summary>
    /// Unlike GetValueKind, this does not look inside a CellData and reports it as Formula. Int32
    /// (Integer) is kept apart from Double (Number), and both become DateTime when tqq().anxg() is
    /// true. Unrecognised types fall back to Blank.
    /// </summary>
    internal CalcMode GetCellType()
    {
        if (Payload == null)
        {
            return CalcMode.Blank;
        }
        TypeCode code = Type.GetTypeCode(Payload.GetType());
        if (code == TypeCode.Boolean)
        {
            return CalcMode.Boolean;
        }
        if (code == TypeCode.Int32)
        {
            if (tqq().anxg())
            {
                return CalcMode.DateTime;
            }
            return CalcMode.Integer;
        }
        switch (code)
        {
            case TypeCode.Double:
                if (tqq().anxg())
                {
                    return CalcMode.DateTime;
                }
                return CalcMode.Number;
            case TypeCode.DateTime:
                return CalcMode.DateTime;
            case TypeCode.String:
                if (ErrorFactory.xmc((string)Payload))
                {
                    return CalcMode.Error;
                }
                return CalcMode.Text;
        }
        if (Payload is ListValue)
        {
            return CalcMode.Text;
        }
        if (Payload is CellData)
        {
            return CalcMode.Formula;
        }
        return CalcMode.Blank;
    }

    /// <summary>
    /// Gives -1 for anything but a ListValue, including plain strings.
    /// </summary>
    internal int GetStringIndex()
    {
        if (Payload is ListValue)
        {
            return ((ListValue)Payload).ajam;
        }
        return -1;
    }

    /// <summary>
    /// The int cast on column selects the (int, int) overload of DateConverter.atxy rather than its
    /// DateTime one.
    /// </summary>
    public string GetAddress()
    {
        return DateConverter.atxy(row, (int)column);
    }

    /// <summary>
    /// True only for a CellData whose aezl is a string that ErrorFactory.xmc accepts. A plain error
    /// string held directly in Payload returns false here, although GetValueKind reports it as
    /// Error.
    /// </summary>
    public bool HasErrorResult()
    {
        if (!HasCellData())
        {
            return false;
        }
        CellData data = (CellData)Payload;
        object value = data.aezl;
        if (value == null)
        {
            return false;
        }
        if (!(value is string))
        {
            return false;
        }
        return ErrorFactory.xmc((string)value);
    }
}
