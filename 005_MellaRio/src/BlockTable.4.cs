/*
 * Copies a rectangle of worksheet cells into a DataTable whose columns already exist, with the
 * table's column count setting the rectangle's width. If a header row is requested, its cells
 * first rename the table's columns and reading moves down one row. Each cell in the next rows is
 * converted according to its column's TypeCode. When a value does not fit its column, the method
 * either throws a SpreadsheetException2 or leaves that field unset, depending on
 * ignoreTypeMismatch.
 */
using System;
using System.Collections;
using System.Data;
using MellaRio.Core;

internal partial class BlockTable : IEnumerable
{
    /// <summary>
    /// The row and column arguments give the top-left sheet position, and rowCount is the number of
    /// data rows read after any header row. Each sheet row that is found becomes one new DataRow
    /// appended to dt.
    /// </summary>
    public void PopulateTable(DataTable dt, int row, int column,
        int rowCount, bool isFieldNameShown, bool ignoreTypeMismatch)
    {
        int clength = dt.Columns.Count;

        // Zero rows or a table with no columns is rejected before any sheet row is looked up.
        if (rowCount == 0 || clength == 0)
            throw new ArgumentException(OfficeKnownError.ConvertRecordArrayPara_DataTableCanNotBeNull);

        // The corners passed here are inclusive: for row 5, rowCount 3, column 2 and four table
        // columns, the last row is 7 and the last column is 5.
        RangeHelper.babo(row, column, row + rowCount - 1, column + clength - 1);
        bool throwOnMismatch = !ignoreTypeMismatch;
        Row2 rowRecord = null;

        if (isFieldNameShown)
        {
            // A null result means the header row is absent, so every column keeps its existing
            // name.
            rowRecord = afqt().viw(row, true, false);
            if (rowRecord != null)
            {
                for (int i = 0; i < clength; i++)
                {
                    DataColumn dc = dt.Columns[i];
                    // Table column i maps to sheet column column + i, so with column 2, table
                    // column 0 reads sheet column 2.
                    Cell2 headerCell = rowRecord.ajbw(i + column);
                    if (headerCell != null)
                        dc.ColumnName = headerCell.tsj();
                }
            }
            // Data reading starts below the header, and the loop below still reads rowCount rows
            // from that point.
            row++;
        }

        for (int iRow = row; iRow < row + rowCount; iRow++)
        {
            DataRow dr = dt.NewRow();
            rowRecord = afqt().viw(iRow, true, false);
            // An absent sheet row adds no DataRow, so dt can gain fewer than rowCount rows.
            if (rowRecord == null)
                continue;

            for (int iColumn = column; iColumn < column + clength; iColumn++)
            {
                Cell2 cell = rowRecord.ajbw(iColumn);
                // A missing cell leaves that field at the DataRow's initial value.
                if (cell == null)
                    continue;

                DataColumn dc = dt.Columns[iColumn - column];
                CellValueType2 valueType = cell.tse();

                if (valueType == CellValueType2.Blank)
                {
                    // A blank cell is accepted silently when the column allows DBNull. Otherwise
                    // it throws only in strict mode and leaves the field unset when mismatches are
                    // ignored.
                    if (!dc.AllowDBNull
                        && Type.GetTypeCode(dc.DataType) != TypeCode.DBNull
                        && throwOnMismatch)
                        throw CreateTypeMismatchException(cell);
                    continue;
                }

                // DateTime cells count as numeric, so numeric columns read them through tsq and
                // DateTime columns read them through trs.
                bool isNumeric = valueType == CellValueType2.Number || valueType == CellValueType2.DateTime;

                switch (Type.GetTypeCode(dc.DataType))
                {
                    case TypeCode.Boolean:
                        if (valueType == CellValueType2.Boolean)
                            dr[iColumn - column] = cell.tss();
                        else if (throwOnMismatch)
                            throw CreateTypeMismatchException(cell);
                        break;

                    case TypeCode.Char:
                        // Only a one-character string is stored here.
                        if (valueType == CellValueType2.String)
                        {
                            string text = cell.tsj();
                            if (text.Length == 1)
                                dr[iColumn - column] = text[0];
                        }
                        break;

                    case TypeCode.Int16:
                        if (isNumeric)
                        {
                            double db = cell.tsq();
                            // The range test prevents an overflowing cast, and comparing the value
                            // with its cast rejects fractions. For example, 3.0 is stored as 3,
                            // while 3.5 fails because (short)3.5 is 3.
                            if (db <= short.MaxValue && db >= short.MinValue && db == (short)db)
                                dr[iColumn - column] = (short)db;
                            else if (throwOnMismatch)
                                throw CreateTypeMismatchException(cell);
                        }
                        else if (throwOnMismatch)
                            throw CreateTypeMismatchException(cell);
                        break;

                    case TypeCode.Int32:
                        if (isNumeric)
                        {
                            double db = cell.tsq();
                            if (db <= int.MaxValue && db >= int.MinValue && db == (int)db)
                                dr[iColumn - column] = (int)db;
                            else if (throwOnMismatch)
                                throw CreateTypeMismatchException(cell);
                        }
                        else if (throwOnMismatch)
                            throw CreateTypeMismatchException(cell);
                        break;

                    case TypeCode.Int64:
                        if (isNumeric)
                        {
                            double db = cell.tsq();
                            if (db <= (double)long.MaxValue && db >= (double)long.MinValue && db == (long)db)
                                dr[iColumn - column] = (long)db;
                            else if (throwOnMismatch)
                                throw CreateTypeMismatchException(cell);
                        }
                        else if (throwOnMismatch)
                            throw CreateTypeMismatchException(cell);
                        break;

                    case TypeCode.Double:
                        if (isNumeric)
                            dr[iColumn - column] = cell.tsq();
                        else if (throwOnMismatch)
                            throw CreateTypeMismatchException(cell);
                        break;

                    case TypeCode.Decimal:
                        if (isNumeric)
                        {
                            double db = cell.tsq();
                            // Decimal columns check only the range, so a fractional value such as
                            // 2.5 is kept as 2.5m.
                            if (db <= (double)decimal.MaxValue && db >= (double)decimal.MinValue)
                                dr[iColumn - column] = (decimal)db;
                            else if (throwOnMismatch)
                                throw CreateTypeMismatchException(cell);
                        }
                        else if (throwOnMismatch)
                            throw CreateTypeMismatchException(cell);
                        break;

                    case TypeCode.DateTime:
                        if (isNumeric)
                            dr[iColumn - column] = cell.trs();
                        else if (throwOnMismatch)
                            throw CreateTypeMismatchException(cell);
                        break;

                    case TypeCode.String:
                        // String columns accept every non-blank cell type, storing the text that
                        // tsj returns.
                        dr[iColumn - column] = cell.tsj();
                        break;
                }
            }

            // The row is appended even when some of its fields stayed unset.
            dt.Rows.Add(dr);
        }
    }

    /// <summary>
    /// The exception carries ErrorCode2.InvalidDataType, and its message places the cell's tsh()
    /// text between two fixed message parts.
    /// </summary>
    private static SpreadsheetException2 CreateTypeMismatchException(Cell2 cell)
    {
        return new SpreadsheetException2(ErrorCode2.InvalidDataType,
            OfficeKnownError.ConvertRecordArrayPara_TypeMismatchBegin + cell.tsh()
            + OfficeKnownError.ConvertRecordArrayPara_TypeMismatchEnd);
    }
}
