/*
 * Cell5 adjusts a cell's position and its stored CellData3 when the cells around it are copied,
 * filled, inserted or deleted, and reports what kind of value the cell holds. The Extend methods
 * first call Assign with a source cell, then pass the row or column offset to CellWriter2. The
 * Advance, Clip and Write methods move Row or Column themselves and then call WriteCell or
 * CellWriter2 with the old and new positions. Wherever content is rewritten, data.afzs is set to
 * null.
 */
using System;

internal partial class Cell5
{
    /// <summary>
    /// Assign runs before the content check, so a source with no CellData3 is still assigned and
    /// nothing else happens. Later, the cast of Value assumes Assign left a CellData3 there; any
    /// other type throws InvalidCastException. For a source in column 2 copied to column 5,
    /// CellWriter2.aoxr gets an offset of 3 with the source column 2.
    /// </summary>
    internal void ExtendColumns(Cell5 source)
    {
        Assign(source);
        if (!source.HasContent())
        {
            return;
        }
        if (source.IsShared())
        {
            SetInputText(source.GetCachedText());
        }
        if (source.Column == Column)
        {
            return;
        }
        CellData3 data = (CellData3)Value;
        data.afzs = null;
        CellWriter2.aoxr(workbook.agqe(), 0, 0, 0, (int)Column, Column - source.Column, (int)source.Column, data.afzr, -1, -1);
    }

    /// <summary>
    /// Works like ExtendColumns but along rows: for a source in row 4 filled to row 9, aoxr gets
    /// row 9, offset 5 and source row 4, and zeros for the column arguments.
    /// </summary>
    internal void ExtendRows(Cell5 source)
    {
        Assign(source);
        if (!source.HasContent())
        {
            return;
        }
        if (source.IsShared())
        {
            SetInputText(source.GetCachedText());
        }
        if (source.Row == Row)
        {
            return;
        }
        CellData3 data = (CellData3)Value;
        data.afzs = null;
        CellWriter2.aoxr(workbook.agqe(), Row, Row - source.Row, source.Row, 0, 0, 0, data.afzr, -1, -1);
    }

    /// <summary>
    /// The column changes before the content check, so empty cells still move. With shift set,
    /// index 3 and count 2, a cell in column 4 moves to 6 and one in column 2 stays put. The cast
    /// back to short wraps silently in an unchecked context if the sum goes past short's range.
    /// </summary>
    internal void AdvanceColumn(int index, int count, Workbook2 book, bool shift)
    {
        int oldColumn = Column;
        if (shift && Column >= index)
        {
            Column = (short)(Column + count);
        }
        int newColumn = Column;
        if (!HasContent())
        {
            return;
        }
        CellData3 data = (CellData3)Value;
        data.afzs = null;
        // The result of afzw() is fetched twice, so this guard only holds if repeated calls return
        // the same object.
        if (data.afzw() != null)
        {
            data.afzw().aeds(book, shift, oldColumn, newColumn, count, index);
        }
        CellWriter2.aoxr(book, shift, index, count, oldColumn, newColumn, -1, -1, data.afzr);
    }

    /// <summary>
    /// Row counterpart of AdvanceColumn: with shift set and Row at or past index, Row grows by
    /// count, and the old and new rows go to aedq and CellWriter2.aoxt.
    /// </summary>
    internal void AdvanceRow(int index, int count, Workbook2 book, bool shift)
    {
        int oldRow = Row;
        if (shift && Row >= index)
        {
            Row += count;
        }
        int newRow = Row;
        if (!HasContent())
        {
            return;
        }
        CellData3 data = (CellData3)Value;
        data.afzs = null;
        if (data.afzw() != null)
        {
            data.afzw().aedq(book, shift, oldRow, newRow, count, index);
        }
        CellWriter2.aoxt(book, shift, index, count, oldRow, newRow, -1, -1, data.afzr);
    }

    internal void WriteColumnRange(CellRange4 range, int count, Workbook2 book, bool shift)
    {
        int oldRow = Row;
        int oldColumn = Column;
        // The cell moves down by count only when Column lies within range.FirstRow..range.aedi and
        // Row is at least range.FirstColumn. The position from before the move is handed to
        // WriteCell.
        if (Column >= range.FirstRow && Column <= range.aedi && Row >= range.FirstColumn)
        {
            Row += count;
        }
        WriteCell(FillMode.InsertRows, range, count, book, shift, oldRow, oldColumn);
    }

    /// <summary>
    /// Returns 2 when the cell lies inside the bounds and Row is at most range.aedg; in that case
    /// it neither moves nor calls WriteCell. Returns 1 when it moved up, and 0 when it stayed
    /// outside. Example: FirstColumn 5, aedg 7, count 3, Row 10 moves to 7 and returns 1, while Row
    /// 6 returns 2.
    /// </summary>
    internal int ClipRows(CellRange4 range, int count, Workbook2 book, bool shift)
    {
        int result = 0;
        int oldRow = Row;
        int oldColumn = Column;
        if (Column >= range.FirstRow && Column <= range.aedi && Row >= range.FirstColumn)
        {
            if (Row <= range.aedg)
            {
                return 2;
            }
            Row -= count;
            result = 1;
        }
        WriteCell(FillMode.DeleteRows, range, count, book, shift, oldRow, oldColumn);
        return result;
    }

    internal void ClipColumns(CellRange4 range, int count, Workbook2 book, bool shift)
    {
        // Cells whose Row lies within range.FirstColumn..range.aedg and whose Column is at least
        // range.FirstRow shift right by count.
        if (Row >= range.FirstColumn && Row <= range.aedg && Column >= range.FirstRow)
        {
            Column = (short)(Column + count);
        }
        // Row and Column are read after the shift, so WriteCell's old-position arguments get the
        // new column here.
        WriteCell(FillMode.InsertColumns, range, count, book, shift, Row, (int)Column);
    }

    /// <summary>
    /// Returns true, without writing anything, for a cell inside both the row and the column
    /// bounds. Cells in those rows to the right of range.aedi move left by count. Every other cell
    /// keeps its place and is still passed to WriteCell, which then returns false.
    /// </summary>
    internal bool TryClip(CellRange4 range, int count, Workbook2 book, bool shift)
    {
        if (Row >= range.FirstColumn && Row <= range.aedg)
        {
            if (Column <= range.aedi)
            {
                if (Column >= range.FirstRow)
                {
                    return true;
                }
            }
            else
            {
                Column = (short)(Column - count);
            }
        }
        WriteCell(FillMode.DeleteColumns, range, count, book, shift, Row, (int)Column);
        return false;
    }

    /// <summary>
    /// Each mode skips cells without a CellData3. It rewrites data.afzr through the matching
    /// CellWriter2 overload and then clears afzs. Both row modes also forward old and new positions
    /// to afzw().aedq. InsertColumns also rewrites afzw().aedt(), but DeleteColumns leaves afzw
    /// untouched. Any other FillMode does nothing.
    /// </summary>
    internal void WriteCell(FillMode mode, CellRange4 range, int count, Workbook2 book, bool shift, int oldRow, int oldColumn)
    {
        switch (mode)
        {
            case FillMode.InsertRows:
            {
                if (!HasContent())
                {
                    return;
                }
                CellData3 data = (CellData3)Value;
                CellWriter2.aoxt(range, count, book, shift, data.afzr, -1, -1);
                data.afzs = null;
                if (data.afzw() != null)
                {
                    data.afzw().aedq(book, shift, range, count, FillMode.InsertRows, oldRow, oldColumn, Row, (int)Column);
                }
                break;
            }
            case FillMode.DeleteRows:
            {
                if (!HasContent())
                {
                    return;
                }
                CellData3 data = (CellData3)Value;
                CellWriter2.aoxu(range, count, book, shift, data.afzr, -1, -1);
                data.afzs = null;
                if (data.afzw() != null)
                {
                    data.afzw().aedq(book, shift, range, count, FillMode.DeleteRows, oldRow, oldColumn, Row, (int)Column);
                }
                break;
            }
            case FillMode.InsertColumns:
            {
                if (!HasContent())
                {
                    return;
                }
                CellData3 data = (CellData3)Value;
                CellWriter2.aoxr(range, count, book, shift, data.afzr, -1, -1, 0, 0, 0, 0);
                data.afzs = null;
                if (data.afzw() != null)
                {
                    CellWriter2.aoxr(range, count, book, shift, data.afzw().aedt(), -1, -1, 0, 0, 0, 0);
                }
                break;
            }
            case FillMode.DeleteColumns:
            {
                if (!HasContent())
                {
                    return;
                }
                CellData3 data = (CellData3)Value;
                CellWriter2.aoxr(range, count, book, shift, data.afzr, -1, -1);
                data.afzs = null;
                break;
            }
        }
    }

    public bool HasContent()
    {
        if (Value == null)
        {
            return false;
        }
        return Value is CellData3;
    }

    /// <summary>
    /// When other is non-null, the answer is computed from other's value alone by calling its own
    /// SameLayout with null. Otherwise afzw().aedt() is checked before afzr, and false comes back
    /// when neither is present.
    /// </summary>
    internal bool SameLayout(Cell5 other)
    {
        if (other != null)
        {
            return other.SameLayout((Cell5)null);
        }
        if (Value == null)
        {
            return false;
        }
        if (!(Value is CellData3))
        {
            return false;
        }
        CellData3 data = (CellData3)Value;
        if (data.afzw() != null)
        {
            return CellWriter2.aoxu(workbook.agqe(), data.afzw().aedt(), -1);
        }
        if (data.afzr != null)
        {
            return CellWriter2.aoxu(workbook.agqe(), data.afzr, -1);
        }
        return false;
    }

    internal CellData3 Cell()
    {
        if (Value == null || !(Value is CellData3))
        {
            return null;
        }
        return (CellData3)Value;
    }

    /// <summary>
    /// For a CellData3 the kind comes from its afzt value, and a null afzt counts as Empty. Int32
    /// and Double both map to Number. Strings accepted by TextHelper.yha become SpecialText.
    /// ErrorValue is reported as Text, and anything else as Other.
    /// </summary>
    internal StepKind ResolveValueKind()
    {
        if (Value == null)
        {
            return StepKind.Empty;
        }
        object value = Value;
        if (value is CellData3)
        {
            value = ((CellData3)Value).afzt;
            if (value == null)
            {
                return StepKind.Empty;
            }
        }
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Boolean:
                return StepKind.Boolean;
            case TypeCode.Int32:
            case TypeCode.Double:
                return StepKind.Number;
            case TypeCode.DateTime:
                return StepKind.DateTime;
            case TypeCode.String:
                if (TextHelper.yha((string)value))
                {
                    return StepKind.SpecialText;
                }
                return StepKind.Text;
        }
        if (value is ErrorValue)
        {
            return StepKind.Text;
        }
        return StepKind.Other;
    }

    /// <summary>
    /// Same mapping as ResolveValueKind, except that an Int32 or Double reports DateTime when
    /// BuildFormula().apch() is true.
    /// </summary>
    public StepKind ValueKind()
    {
        if (Value == null)
        {
            return StepKind.Empty;
        }
        object value = Value;
        if (value is CellData3)
        {
            value = ((CellData3)Value).afzt;
            if (value == null)
            {
                return StepKind.Empty;
            }
        }
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Boolean:
                return StepKind.Boolean;
            case TypeCode.Int32:
            case TypeCode.Double:
                if (BuildFormula().apch())
                {
                    return StepKind.DateTime;
                }
                return StepKind.Number;
            case TypeCode.DateTime:
                return StepKind.DateTime;
            case TypeCode.String:
                if (TextHelper.yha((string)value))
                {
                    return StepKind.SpecialText;
                }
                return StepKind.Text;
        }
        if (value is ErrorValue)
        {
            return StepKind.Text;
        }
        return StepKind.Other;
    }

    /// <summary>
    /// Inspects Value directly, not a CellData3's afzt, so a cell holding CellData3 gives CellData
    /// with number left at 0. number is always assigned before returning.
    /// </summary>
    internal ReadResult ReadNumber(out double number)
    {
        number = 0.0;
        if (Value == null)
        {
            return ReadResult.None;
        }
        TypeCode typeCode = Type.GetTypeCode(Value.GetType());
        switch (typeCode)
        {
            case TypeCode.Boolean:
            {
                int flag;
                if ((bool)Value)
                {
                    flag = 1;
                }
                else
                {
                    flag = 0;
                }
                number = flag;
                return ReadResult.Boolean;
            }
            case TypeCode.Int32:
            {
                int integer = (int)Value;
                number = integer;
                // Int32 and Double values are tested by different ScaledValueCodec checks to
                // decide between SmallNumber and Number.
                if (ScaledValueCodec.IsWithinSmallRange(integer))
                {
                    return ReadResult.SmallNumber;
                }
                return ReadResult.Number;
            }
            case TypeCode.Double:
                number = (double)Value;
                if (ScaledValueCodec.IsEncodableSmallDouble(number))
                {
                    return ReadResult.SmallNumber;
                }
                return ReadResult.Number;
            case TypeCode.DateTime:
                // Dates are converted with a setting read from the workbook through
                // agqe().tby().afmz().zpp(), so the same DateTime can give different numbers in
                // different workbooks.
                number = AddressParser.avfc((DateTime)Value, workbook.agqe().tby().afmz().zpp());
                if (ScaledValueCodec.IsEncodableSmallDouble(number))
                {
                    return ReadResult.SmallNumber;
                }
                return ReadResult.Number;
            case TypeCode.String:
            {
                string text = (string)Value;
                int code;
                // Strings missing from LookupTables.bcex, like codes outside 0..6, yield Error
                // with number -1. Each known code maps to a fixed number returned as ErrorText.
                if (text == null || !LookupTables.bcex.TryGetValue(text, out code))
                {
                    number = -1.0;
                    return ReadResult.Error;
                }
                switch (code)
                {
                    case 0:
                        number = 7.0;
                        return ReadResult.ErrorText;
                    case 1:
                        number = 42.0;
                        return ReadResult.ErrorText;
                    case 2:
                        number = 29.0;
                        return ReadResult.ErrorText;
                    case 3:
                        number = 0.0;
                        return ReadResult.ErrorText;
                    case 4:
                        number = 36.0;
                        return ReadResult.ErrorText;
                    case 5:
                        number = 23.0;
                        return ReadResult.ErrorText;
                    case 6:
                        number = 15.0;
                        return ReadResult.ErrorText;
                }
                number = -1.0;
                return ReadResult.Error;
            }
        }
        // Type codes with no case above fall through to these type tests. An ErrorValue gives its
        // akda as the number, and unknown types give None.
        if (Value is ErrorValue)
        {
            number = ((ErrorValue)Value).akda;
            return ReadResult.Error;
        }
        if (Value is CellData3)
        {
            return ReadResult.CellData;
        }
        return ReadResult.None;
    }
}
