/*
 * Copies a rectangular block of worksheet cells into ADO.NET DataTables. FillTable writes into a
 * caller-supplied table, whose column count sets the width of the block and whose column types
 * decide how each cell is converted; a wrong cell kind or an out-of-range integer throws
 * FormulaException. CreateTable builds a new table instead: without headers it hands the whole
 * block to ExportRange, and with headers it exports the rows below the first one and then names
 * the columns from the first row's cell text. Both methods check the range with
 * NameValidator.CheckRange before reading, and they read rows through GetRowStorage().GetRow.
 */
using System;
using System.Collections;
using System.Data;

internal partial class RecordTable3 : IEnumerable
{
    /// <summary>
    /// Fills an existing table, taking its width from table.Columns.Count rather than from a
    /// parameter. A cell at sheet column c goes to table column c - primaryColumn, so with
    /// primaryColumn 3 a cell in column 5 lands in table column 2.
    /// </summary>
    public void FillTable(DataTable table, int primaryRow, int primaryColumn, int rowCount, bool columnHeaders)
    {
        int columnsCount = table.Columns.Count;
        // A zero row count or a table with no columns would produce an inverted range for
        // CheckRange, so both are rejected here first.
        if (rowCount == 0 || columnsCount == 0)
            throw new ArgumentException("The range must not be empty.");

        // The end coordinates are inclusive. For example, primaryRow 10 with rowCount 3 gives a
        // last row of 12.
        NameValidator.CheckRange(primaryRow, primaryColumn, primaryRow + rowCount - 1, primaryColumn + columnsCount - 1);

        // With headers, the first row supplies the column names and is not read as data.
        if (columnHeaders)
        {
            int columnIndex = 0;
            while (columnIndex < columnsCount)
            {
                DataColumn column = table.Columns[columnIndex];
                Cell4 headerCell = GetCell(primaryRow, columnIndex + primaryColumn, false);
                // Renames each existing column to its header cell's text. If two header cells hold
                // the same text, the DataColumnCollection rejects the duplicate name and throws.
                column.ColumnName = headerCell.Text();
                columnIndex++;
            }
            // Moves the start past the header row, so data reading begins on the next sheet row.
            primaryRow++;
        }

        CellRow enumerator = null;
        int currentRow = primaryRow;
        while (currentRow < primaryRow + rowCount)
        {
            // NewRow takes the table's schema, and any column this loop does not assign keeps its
            // default value.
            DataRow row = table.NewRow();
            //seek next row
            enumerator = GetRowStorage().GetRow(currentRow, true, false);
            // When GetRow returns null, no DataRow is added for that sheet row, so the table can
            // end up with fewer rows than rowCount.
            if (enumerator != null)
            {
                int currentColumn = primaryColumn;
                while (currentColumn < primaryColumn + columnsCount)
                {
                    Cell4 currentCell = enumerator.GetCell(currentColumn);
                    // An absent cell is simply skipped and its column keeps its default.
                    if (currentCell != null)
                    {
                        // An empty cell is accepted only if the column allows DBNull or its type
                        // is DBNull; otherwise the whole fill is aborted.
                        if (currentCell.GetKind() == CellKind6.Null)
                        {
                            if (!table.Columns[currentColumn - primaryColumn].AllowDBNull
                                && Type.GetTypeCode(table.Columns[currentColumn - primaryColumn].DataType) != TypeCode.DBNull)
                                throw new FormulaException(ErrorCode3.InvalidValue, "Exception during converting value in cell " + currentCell.FormatPosition() + " to DataTable");
                        }
                        else
                        {
                            TypeCode typeCode = Type.GetTypeCode(table.Columns[currentColumn - primaryColumn].DataType);

                            switch (typeCode)
                            {
                                case TypeCode.Boolean:
                                    // Boolean columns accept only Boolean cells, with no
                                    // conversion from numbers or text.
                                    if (currentCell.GetKind() != CellKind6.Boolean)
                                        throw new FormulaException(ErrorCode3.InvalidValue, "Exception during converting value in cell " + currentCell.FormatPosition() + " to DataTable");
                                    row[currentColumn - primaryColumn] = currentCell.ToBoolean();
                                    break;

                                case TypeCode.Char:
                                    // A Char column takes only a string cell of exactly one
                                    // character. Any other cell leaves the column unset without
                                    // raising an error.
                                    if (currentCell.GetKind() == CellKind6.String)
                                    {
                                        string text = currentCell.Text();
                                        if (text.Length == 1)
                                            row[currentColumn - primaryColumn] = text[0];
                                    }
                                    break;

                                case TypeCode.Int16:
                                    {
                                        CellKind6 kind = currentCell.GetKind();
                                        if (kind != CellKind6.Number && kind != CellKind6.DateTime)
                                            throw new FormulaException(ErrorCode3.InvalidValue, "Exception during converting value in cell " + currentCell.FormatPosition() + " to DataTable");
                                        double doubleValue = currentCell.ToDouble();
                                        // The cast check rejects fractions as well as overflow.
                                        // For example, 3.5 casts to 3, which differs from 3.5, so
                                        // it throws; 40000 exceeds 32767 and also throws.
                                        if (doubleValue <= short.MaxValue && doubleValue >= short.MinValue && doubleValue == (short)doubleValue)
                                            row[currentColumn - primaryColumn] = (short)doubleValue;
                                        else
                                            throw new FormulaException(ErrorCode3.InvalidValue, "The value was out of range for cell " + currentCell.FormatPosition() + ".");
                                    }
                                    break;
                                case TypeCode.Int32:
                                    {
                                        CellKind6 kind = currentCell.GetKind();
                                        if (kind != CellKind6.Number && kind != CellKind6.DateTime)
                                            throw new FormulaException(ErrorCode3.InvalidValue, "Exception during converting value in cell " + currentCell.FormatPosition() + " to DataTable");
                                        double doubleValue = currentCell.ToDouble();
                                        // This is the same exactness and range test as the Int16
                                        // case, using the int bounds.
                                        if (doubleValue <= int.MaxValue && doubleValue >= int.MinValue && doubleValue == (int)doubleValue)
                                            row[currentColumn - primaryColumn] = (int)doubleValue;
                                        else
                                            throw new FormulaException(ErrorCode3.InvalidValue, "The value was out of range for cell " + currentCell.FormatPosition() + ".");
                                    }
                                    break;
                                case TypeCode.Int64:
                                    {
                                        CellKind6 kind = currentCell.GetKind();
                                        if (kind != CellKind6.Number && kind != CellKind6.DateTime)
                                            throw new FormulaException(ErrorCode3.InvalidValue, "Exception during converting value in cell " + currentCell.FormatPosition() + " to DataTable");
                                        double doubleValue = currentCell.ToDouble();
                                        if (doubleValue <= long.MaxValue && doubleValue >= long.MinValue && doubleValue == (long)doubleValue)
                                            row[currentColumn - primaryColumn] = (long)doubleValue;
                                        else
                                            throw new FormulaException(ErrorCode3.InvalidValue, "The value was out of range for cell " + currentCell.FormatPosition() + ".");
                                    }
                                    break;
                                case TypeCode.Double:
                                    {
                                        CellKind6 kind = currentCell.GetKind();
                                        if (kind != CellKind6.Number && kind != CellKind6.DateTime)
                                            throw new FormulaException(ErrorCode3.InvalidValue, "Exception during converting value in cell " + currentCell.FormatPosition() + " to DataTable");
                                        // Double columns take the value as is, with no range or
                                        // exactness check.
                                        row[currentColumn - primaryColumn] = currentCell.ToDouble();
                                    }
                                    break;
                                case TypeCode.Decimal:
                                    {
                                        CellKind6 kind = currentCell.GetKind();
                                        if (kind != CellKind6.Number && kind != CellKind6.DateTime)
                                            throw new FormulaException(ErrorCode3.InvalidValue, "Exception during converting value in cell " + currentCell.FormatPosition() + " to DataTable");
                                        double doubleValue = currentCell.ToDouble();
                                        // Only the magnitude is bounded here, so fractional values
                                        // are kept. The double-to-decimal cast may round them.
                                        if (doubleValue <= 7.9228162514264338E+28 && doubleValue >= -7.9228162514264338E+28)
                                            row[currentColumn - primaryColumn] = (decimal)doubleValue;
                                        else
                                            throw new FormulaException(ErrorCode3.InvalidValue, "The value was out of range for cell " + currentCell.FormatPosition() + ".");
                                    }
                                    break;

                                case TypeCode.DateTime:
                                    {
                                        CellKind6 kind = currentCell.GetKind();
                                        if (kind != CellKind6.Number && kind != CellKind6.DateTime)
                                            throw new FormulaException(ErrorCode3.InvalidValue, "Exception during converting value in cell " + currentCell.FormatPosition() + " to DataTable");
                                        // A plain Number cell is also converted through
                                        // ToDateTime.
                                        row[currentColumn - primaryColumn] = currentCell.ToDateTime();
                                    }
                                    break;
                                case TypeCode.String:
                                    // String columns accept a cell of any non-null kind and store
                                    // its displayed text.
                                    row[currentColumn - primaryColumn] = currentCell.Text();
                                    break;
                                // Columns of any other type are left at their default value.
                                default:
                                    break;
                            }
                        }
                    }

                    currentColumn++;
                }

                //add row to data table
                table.Rows.Add(row);
            }
            // The row counter advances even when no DataRow was added, so a missing sheet row does
            // not stretch the range.
            currentRow++;
        }
    }

    /// <summary>
    /// Builds a new table from the block, with the width given by columnCount. It validates the
    /// range the same way FillTable does.
    /// </summary>
    public DataTable CreateTable(int primaryRow, int primaryColumn, int rowCount, int columnCount, bool columnHeaders)
    {
        if (rowCount == 0 || columnCount == 0)
            throw new ArgumentException("The range must not be empty.");

        NameValidator.CheckRange(primaryRow, primaryColumn, primaryRow + rowCount - 1, primaryColumn + columnCount - 1);
        CellRow enumerator = null;

        // Without headers, the whole block goes through ExportRange unchanged.
        if (!columnHeaders)
            return ExportRange(primaryRow, primaryColumn, rowCount, columnCount);

        DataTable table;
        Cell4 currentCell;
        int currentColumn;

        // When primaryRow equals 1048575 or the block is one row tall, there are no data rows to
        // export, so only header columns are created.
        if (primaryRow == 1048575 || rowCount == 1)
        {
            table = new DataTable();
            enumerator = GetRowStorage().GetRow(primaryRow, true, false);
            currentColumn = primaryColumn;
            //get column name
            while (currentColumn < primaryColumn + columnCount)
            {
                // Columns.Add() creates an untyped string column with an automatic name, and that
                // name stays when the header cell is missing.
                DataColumn col = table.Columns.Add();
                if (enumerator != null)
                {
                    currentCell = enumerator.GetCell(currentColumn);
                    if (currentCell != null)
                        col.ColumnName = currentCell.Text();
                }
                currentColumn++;
            }
            return table;
        }

        // The data rows are those below the header, which is why both the start row and the count
        // are shifted by one.
        table = ExportRange(primaryRow + 1, primaryColumn, rowCount - 1, columnCount);
        int columnIndex = 0;
        enumerator = GetRowStorage().GetRow(primaryRow, true, false);
        currentColumn = primaryColumn;
        //get column name
        while (currentColumn < primaryColumn + columnCount)
        {
            DataColumn col = table.Columns[columnIndex];
            if (enumerator != null)
            {
                currentCell = enumerator.GetCell(currentColumn);
                if (currentCell != null)
                    col.ColumnName = currentCell.Text();
                // columnIndex advances only when the header row exists. If the header row is
                // missing, no column is renamed and ExportRange's names remain.
                columnIndex++;
            }
            currentColumn++;
        }
        return table;
    }
}
