/*
 * Converts rows of cells into ADO.NET DataTables and writes DataTable, DataView or ITableSource
 * data back into the grid. Reading goes row by row through GetRowStorage().GetRowCells, takes each
 * cell by column index, and either converts it to the target column's type (FillTable with a
 * DataTable) or stores it as formatted text (CreateTableRange). CreateTableWithHeader uses
 * CreateTableRange for the rows below a header row, then renames the columns from that header. The
 * three writing overloads wrap their input as an ITableSource and pass it to
 * SpreadsheetWriter.WriteRows together with this grid.
 */
using System;
using System.Data;
using System.Collections;
using MellaRio.Core.Spreadsheet.ExceptionMassage;

/// <summary>
/// This class converts cell data into a DataTable, a DataView or other structured data
/// </summary>
internal partial class CellGrid : IEnumerable
{
    /// <summary>
    /// Fills an existing DataTable with the values of the given columns,
    /// converting every cell to the data type of its target column.
    /// </summary>
    public void FillTable(DataTable dataTable, int startRow, int[] columnIndexes, int rowCount, bool readHeaders, bool ignoreInvalidValues)
    {
        // When ignoreInvalidValues is true, a cell that cannot be converted is left unset in its
        // row instead of raising a RecordException.
        bool throwOnInvalid = !ignoreInvalidValues;

        if (rowCount == 0)
        {
            throw (new ArgumentException(ExceptionMessages.ErrorDataTableShareIsOfZeroLength));
        }

        if (dataTable.Columns.Count == 0)
        {
            throw new ArgumentException(ExceptionMessages.ErrorDataTableHasNoColumns);
        }

        CellInfo4 rowCells = null;
        // Header names are matched by position: the i-th entry of columnIndexes names the i-th
        // DataTable column, so the table needs at least as many columns as columnIndexes has
        // entries. A missing header cell keeps the existing name, and a name already used by
        // another column makes the DataTable throw DuplicateNameException.
        if (readHeaders)
        {
            rowCells = GetRowStorage().GetRowCells(startRow, true, false);
            if (rowCells != null)
            {
                for (int i = 0; i < columnIndexes.Length; i++)
                {
                    DataColumn column = dataTable.Columns[i];
                    CellValue8 recordName = rowCells.GetCell(columnIndexes[i]);
                    if (recordName != null)
                    {
                        column.ColumnName = recordName.FormatText();
                    }
                }
            }
            // The data window starts below the header, so rowCount counts data rows only; for
            // example, startRow 0 and rowCount 3 read the header from row 0 and data from rows 1
            // to 3.
            startRow++;
        }

        // otherwise, there are values too
        for (int tempRow = startRow; tempRow < startRow + rowCount; tempRow++)
        {
            // The row is added only at the end of the loop body, so a source row with no storage
            // (null) is skipped entirely and the table gains fewer than rowCount rows.
            DataRow row = dataTable.NewRow();
            rowCells = GetRowStorage().GetRowCells(tempRow, true, false);
            if (rowCells == null)
            {
                continue;
            }

            for (int n = 0; n < columnIndexes.Length; n++)
            {
                CellValue8 value = rowCells.GetCell(columnIndexes[n]);
                // An absent cell keeps the row's default value and is never checked for validity.
                if (value == null)
                {
                    continue;
                }

                DataColumn column = dataTable.Columns[n];
                CellKind5 kind = value.ValueKind();
                bool valid = true;

                // A blank cell writes nothing; it only counts as invalid when the column forbids
                // DBNull.
                if (kind == CellKind5.Blank)
                {
                    if (!column.AllowDBNull && Type.GetTypeCode(column.DataType) != TypeCode.DBNull)
                    {
                        valid = false;
                    }
                }
                else
                {
                    // DateTime cells are accepted wherever numbers are, so a date cell can fill a
                    // numeric column through NumberValue and a number cell can fill a DateTime
                    // column through DateTimeValue.
                    bool isNumber = kind == CellKind5.Number || kind == CellKind5.DateTime;
                    // Column types without a case here, such as Byte or Single, set no value and
                    // keep valid true, so those cells stay unset without an error.
                    switch (Type.GetTypeCode(column.DataType))
                    {
                        case TypeCode.Boolean:
                            if (kind == CellKind5.Boolean)
                            {
                                row[n] = value.BooleanValue();
                            }
                            else
                            {
                                valid = false;
                            }
                            break;
                        // Only a one-character string fills a Char column; any other cell leaves
                        // it unset and is not marked invalid.
                        case TypeCode.Char:
                            if (kind == CellKind5.String)
                            {
                                string text = value.FormatText();
                                if (text.Length == 1)
                                {
                                    row[n] = text[0];
                                }
                            }
                            break;
                        case TypeCode.Int16:
                            if (isNumber)
                            {
                                double number = value.NumberValue();
                                // The range test runs before the cast, and comparing the cast back
                                // to the double rejects fractions: 3.5 casts to 3, which differs
                                // from 3.5, so it is invalid, while 40000 exceeds 32767 and fails
                                // before any cast.
                                if (number <= short.MaxValue && number >= short.MinValue && number == (short)number)
                                {
                                    row[n] = (short)number;
                                }
                                else
                                {
                                    valid = false;
                                }
                            }
                            else
                            {
                                valid = false;
                            }
                            break;
                        case TypeCode.Int32:
                            if (isNumber)
                            {
                                double number = value.NumberValue();
                                // Same range-then-round-trip check as the Int16 case, here against
                                // the Int32 bounds.
                                if (number <= int.MaxValue && number >= int.MinValue && number == (int)number)
                                {
                                    row[n] = (int)number;
                                }
                                else
                                {
                                    valid = false;
                                }
                            }
                            else
                            {
                                valid = false;
                            }
                            break;
                        case TypeCode.Int64:
                            if (isNumber)
                            {
                                double number = value.NumberValue();
                                if (number <= long.MaxValue && number >= long.MinValue && number == (long)number)
                                {
                                    row[n] = (long)number;
                                }
                                else
                                {
                                    valid = false;
                                }
                            }
                            else
                            {
                                valid = false;
                            }
                            break;
                        case TypeCode.Double:
                            if (isNumber)
                            {
                                row[n] = value.NumberValue();
                            }
                            else
                            {
                                valid = false;
                            }
                            break;
                        case TypeCode.Decimal:
                            if (isNumber)
                            {
                                // The limit keeps the value inside the range of decimal, because
                                // casting a larger double to decimal throws OverflowException;
                                // unlike the integer cases, fractions are kept.
                                const double decimalLimit = 7.922816251426434e+28;
                                double number = value.NumberValue();
                                if (number <= decimalLimit && number >= -decimalLimit)
                                {
                                    row[n] = (decimal)number;
                                }
                                else
                                {
                                    valid = false;
                                }
                            }
                            else
                            {
                                valid = false;
                            }
                            break;
                        case TypeCode.DateTime:
                            if (isNumber)
                            {
                                row[n] = value.DateTimeValue();
                            }
                            else
                            {
                                valid = false;
                            }
                            break;
                        // Every non-blank cell kind fills a string column with its formatted text,
                        // so this case never marks a value invalid.
                        case TypeCode.String:
                            row[n] = value.FormatText();
                            break;
                    }
                }

                // Failure is reported for the first bad cell, with its address in the message;
                // rows added before the failing row stay in the table.
                if (!valid && throwOnInvalid)
                {
                    throw new RecordException(ErrorCode.InvalidCellValue,
                        ExceptionMessages.ErrorCellValuePrefix + value.ToAddress() + ExceptionMessages.ErrorCellValueSuffix);
                }
            }

            dataTable.Rows.Add(row);
        }
    }

    /// <summary>
    /// This method converts the data contained in this table into a DataTable,
    /// starting from a specific position. Every column is of type string.
    /// </summary>
    /// <param name="row">The initial row from which the copy begins</param>
    /// <param name="column">The initial column from which the copy begins</param>
    /// <param name="rowCount">How many rows are to be copied</param>
    /// <param name="columnCount">How many columns are to be copied</param>
    /// <exception cref="System.ArgumentException">
    /// Thrown if rowCount or columnCount is 0
    /// </exception>
    /// <returns>A DataTable instance with the copied data</returns>
    public DataTable CreateTableRange(int row, int column, int rowCount, int columnCount)
    {
        if (rowCount == 0)
        {
            throw new ArgumentException(ExceptionMessages.ErrorDataTableShareIsOfZeroLength);
        }
        if (columnCount == 0)
        {
            throw new ArgumentException(ExceptionMessages.ErrorDataTableShareIsOfZeroLength);
        }

        // The range is checked as inclusive corners, so row 2 with rowCount 3 covers rows 2 to 4.
        NameValidator2.CheckRange(row, column, row + rowCount - 1, column + columnCount - 1);
        DataTable result = new DataTable();

        // Each column keeps its default name and gets type string, so every value is stored as
        // formatted text.
        for (int index = column; index < column + columnCount; index++)
        {
            result.Columns.Add();
            result.Columns[index - column].DataType = typeof(string);
        }

        for (int tempIndex = row; tempIndex < row + rowCount; tempIndex++)
        {
            DataRow dataRow = result.NewRow();
            // The row is added before its cells are read, so a grid row with no storage still
            // yields an empty DataRow and the result always has rowCount rows.
            result.Rows.Add(dataRow);
            CellInfo4 rowCells = GetRowStorage().GetRowCells(tempIndex, true, false);
            if (rowCells == null)
            {
                continue;
            }

            for (int index = column; index < column + columnCount; index++)
            {
                CellValue8 recordObject = rowCells.GetCell(index);
                if (recordObject != null)
                {
                    // Grid columns map to table positions by offset: with column 4, the cell at
                    // index 4 goes to position 0 and index 5 to position 1.
                    dataRow[index - column] = recordObject.FormatText();
                }
            }
        }

        return result;
    }

    /// <summary>
    /// This method converts the data contained in this table into a DataTable,
    /// optionally taking the column names from the first row.
    /// </summary>
    public DataTable CreateTableWithHeader(int row, int column, int rowCount, int columnCount, bool hasHeader)
    {
        const int lastRowIndex = 1048575;
        DataTable result;

        if (rowCount == 0)
        {
            throw new ArgumentException(ExceptionMessages.ErrorDataTableShareIsOfZeroLength);
        }
        if (columnCount == 0)
        {
            throw new ArgumentException(ExceptionMessages.ErrorDataTableShareIsOfZeroLength);
        }

        // Validation runs before the no-header shortcut, so on that path CreateTableRange repeats
        // the same checks.
        NameValidator2.CheckRange(row, column, row + rowCount - 1, column + columnCount - 1);

        if (!hasHeader)
        {
            return CreateTableRange(row, column, rowCount, columnCount);
        }

        DataColumn column1;
        CellValue8 recordObject;

        // A header on lastRowIndex has no row below it for data, so only the named columns are
        // built and the table has no rows.
        if (row == lastRowIndex)
        {
            result = new DataTable();
            for (int index = column; index < column + columnCount; index++)
            {
                column1 = result.Columns.Add();
                recordObject = GetCell(row, index, false);
                // Only String cells rename a column; header cells of other kinds leave the default
                // column name.
                if (recordObject.GetValueKind2() == CellKind4.String)
                {
                    column1.ColumnName = recordObject.FormatText();
                }
            }
            return result;
        }

        // With a single row the range is only the header, so an empty table of string columns is
        // built here, since calling CreateTableRange with rowCount 0 would throw.
        if (rowCount <= 1)
        {
            result = new DataTable();
            for (int index = column; index < column + columnCount; index++)
            {
                result.Columns.Add();
                result.Columns[index - column].DataType = typeof(string);
            }
        }
        else
        {
            // Data starts below the header: row 5 with rowCount 4 takes names from row 5 and data
            // from rows 6 to 8.
            result = CreateTableRange(row + 1, column, rowCount - 1, columnCount);
        }

        // columnCounter is the table position that moves in step with the grid column index.
        int columnCounter = 0;
        for (int index = column; index < column + columnCount; index++)
        {
            column1 = result.Columns[columnCounter];
            recordObject = GetCell(row, index, false);
            if (recordObject.GetValueKind2() == CellKind4.String)
            {
                column1.ColumnName = recordObject.FormatText();
            }
            columnCounter++;
        }

        return result;
    }

    /// <summary>
    /// Writes the data of the given source into this table
    /// </summary>
    public int FillTable(ITableSource dataReceiver, int row, int column, DataBuffer buffer)
    {
        // row, column and buffer are passed through unchanged, and the result is whatever
        // WriteRows returns.
        return SpreadsheetWriter.WriteRows(dataReceiver, this, row, column, buffer);
    }

    /// <summary>
    /// Writes the data of the given DataTable into this table
    /// </summary>
    public int FillTable(DataTable sheet, int row, int column, DataBuffer buffer)
    {
        // Wrapping the DataTable as an ITableSource lets all three overloads share one writer
        // path.
        ITableSource dataReceiver = new DataTableSource(sheet);
        return SpreadsheetWriter.WriteRows(dataReceiver, this, row, column, buffer);
    }

    /// <summary>
    /// Writes the data of the given DataView into this table
    /// </summary>
    public int FillTable(DataView dataview, int row, int column, DataBuffer buffer)
    {
        // Same path as the DataTable overload, with the view wrapped in a DataViewSource.
        ITableSource dataReceiver = new DataViewSource(dataview);
        return SpreadsheetWriter.WriteRows(dataReceiver, this, row, column, buffer);
    }
}
