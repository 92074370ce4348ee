/*
 * Copies a rectangular block of worksheet cells into System.Data tables. ReadRecordsInto fills a
 * table supplied by the caller, whose columns already fix the column count and each column's type,
 * and converts every cell to its column's type. BuildTable makes a new table instead: BuildRange
 * produces the data rows, and when hasHeader is set the first sheet row supplies the column names.
 * Both methods reject zero counts, check the rectangle with NameValidator2.ValidateRange, and
 * fetch rows through GetRowStorage().GetRowInfo before reading any cells.
 */
using System;
using System.Text;
using MellaRio.Base;
using MellaRio.Base.Drawing;
using MellaRio.Base.Security;
using MellaRio.Core.Specification;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Styles;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Subset.Security;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.ExternalBook;
using MellaRio.Core.Spreadsheet.CondFMT;
using MellaRio.Core.Spreadsheet.Sparkline;
using System.Data;
using MellaRio.Core.Spreadsheet.ChartCommon;

internal partial class CellGrid
{
    /// <summary>
    /// Fills dataTable from the sheet starting at (row, column); the width comes from
    /// dataTable.Columns.Count, not from a parameter. Conversion failures throw RecordException
    /// with the cell address, so rows added before the failure remain in the table.
    /// </summary>
    public void ReadRecordsInto(DataTable dataTable, int row, int column, int rowCount, bool hasHeader)
    {
        int columnCount = dataTable.Columns.Count;
        if (rowCount == 0)
            throw new ArgumentException(ResourceManager.GetString("IllegalCalriRiaed"));
        if (columnCount == 0)
            throw new ArgumentException(ResourceManager.GetString("IllegalCalriRiaed"));

        // Checks that the rectangle implied by the row count and the table's column count lies
        // within sheet limits before any cell is read.
        NameValidator2.ValidateRange(row, column, row + rowCount - 1, column + columnCount - 1);

        // The header row renames every column from its formatted cell text and then moves the
        // start down by one. The data loop below still reads rowCount rows from the new start.
        if (hasHeader)
        {
            for (int index = 0; index < columnCount; index++)
            {
                DataColumn dataColumn = dataTable.Columns[index];
                CellValue8 header = GetCellValue(row, index + column, false);
                dataColumn.ColumnName = header.FormatText();
            }
            row++;
        }

        for (int currentRow = row; currentRow < row + rowCount; currentRow++)
        {
            DataRow dataRow = dataTable.NewRow();
            // A sheet row with no stored info is skipped entirely. The DataRow just created is
            // never added, so empty sheet rows produce no table rows.
            CellInfo4 rowInfo = GetRowStorage().GetRowInfo(currentRow, true, false);
            if (rowInfo == null)
                continue;

            for (int currentColumn = column; currentColumn < column + columnCount; currentColumn++)
            {
                CellValue8 cell = rowInfo.GetCell(currentColumn);
                // A missing cell leaves that column at the DataRow's default value and does not
                // raise an error.
                if (cell == null)
                    continue;

                // j maps the sheet column to a zero-based table column. For example, with column =
                // 3, sheet column 5 goes into table column 2.
                int j = currentColumn - column;
                DataColumn dataColumn = dataTable.Columns[j];

                // A blank cell is allowed only if the column accepts DBNull or its type is DBNull,
                // in which case the field stays unset. Any other column type makes a blank cell
                // throw.
                if (cell.ValueKind() == CellKind5.Blank)
                {
                    if (dataColumn.AllowDBNull)
                        continue;
                    if (Type.GetTypeCode(dataColumn.DataType) == TypeCode.DBNull)
                        continue;
                    throw new RecordException(ErrorCode.DataTypeMismatch, Range.ExtractDataMessage + cell.ToAddress() + ResourceManager.GetString("CellException"));
                }

                CellKind5 kind;
                switch (Type.GetTypeCode(dataColumn.DataType))
                {
                    case TypeCode.Boolean:
                        {
                            if (cell.ValueKind() != CellKind5.Boolean)
                                throw new RecordException(ErrorCode.DataTypeMismatch, Range.ExtractDataMessage + cell.ToAddress() + ResourceManager.GetString("CellException"));
                            dataRow[j] = cell.GetBoolean();
                            break;
                        }
                    // Char columns take only string cells whose text is exactly one character.
                    // Longer text, empty text and non-string cells are skipped silently instead of
                    // throwing.
                    case TypeCode.Char:
                        {
                            if (cell.ValueKind() != CellKind5.String)
                                break;
                            string text = cell.FormatText();
                            if (text.Length == 1)
                                dataRow[j] = text[0];
                            break;
                        }
                    // Integer columns accept Number and DateTime cells as their underlying double.
                    // The value must be in range and have no fraction: for Int16, 40000 is above
                    // 32767 and 3.5 casts to 3, which differs from 3.5, so both throw
                    // FormatMismatch.
                    case TypeCode.Int16:
                        {
                            kind = cell.ValueKind();
                            if (kind != CellKind5.Number && kind != CellKind5.DateTime)
                                throw new RecordException(ErrorCode.DataTypeMismatch, Range.ExtractDataMessage + cell.ToAddress() + ResourceManager.GetString("CellException"));
                            double value = cell.GetNumber();
                            if (value >= short.MinValue && value <= short.MaxValue && value == (short)value)
                                dataRow[j] = (short)value;
                            else
                                throw new RecordException(ErrorCode.DataTypeMismatch, Range.ExtractDataMessage + cell.ToAddress() + ResourceManager.GetString("FormatMismatch"));
                            break;
                        }
                    case TypeCode.Int32:
                        {
                            kind = cell.ValueKind();
                            if (kind != CellKind5.Number && kind != CellKind5.DateTime)
                                throw new RecordException(ErrorCode.DataTypeMismatch, Range.ExtractDataMessage + cell.ToAddress() + ResourceManager.GetString("CellException"));
                            double value = cell.GetNumber();
                            if (value >= int.MinValue && value <= int.MaxValue && value == (int)value)
                                dataRow[j] = (int)value;
                            else
                                throw new RecordException(ErrorCode.DataTypeMismatch, Range.ExtractDataMessage + cell.ToAddress() + ResourceManager.GetString("FormatMismatch"));
                            break;
                        }
                    case TypeCode.Int64:
                        {
                            kind = cell.ValueKind();
                            if (kind != CellKind5.Number && kind != CellKind5.DateTime)
                                throw new RecordException(ErrorCode.DataTypeMismatch, Range.ExtractDataMessage + cell.ToAddress() + ResourceManager.GetString("CellException"));
                            double value = cell.GetNumber();
                            if (value >= long.MinValue && value <= long.MaxValue && value == (long)value)
                                dataRow[j] = (long)value;
                            else
                                throw new RecordException(ErrorCode.DataTypeMismatch, Range.ExtractDataMessage + cell.ToAddress() + ResourceManager.GetString("FormatMismatch"));
                            break;
                        }
                    // Double columns take the stored number unchanged, with no range or fraction
                    // check.
                    case TypeCode.Double:
                        {
                            kind = cell.ValueKind();
                            if (kind != CellKind5.Number && kind != CellKind5.DateTime)
                                throw new RecordException(ErrorCode.DataTypeMismatch, Range.ExtractDataMessage + cell.ToAddress() + ResourceManager.GetString("CellException"));
                            dataRow[j] = cell.GetNumber();
                            break;
                        }
                    case TypeCode.Decimal:
                        {
                            kind = cell.ValueKind();
                            if (kind != CellKind5.Number && kind != CellKind5.DateTime)
                                throw new RecordException(ErrorCode.DataTypeMismatch, Range.ExtractDataMessage + cell.ToAddress() + ResourceManager.GetString("CellException"));
                            double value = cell.GetNumber();
                            // Doubles outside the checked bounds throw FormatMismatch before the
                            // decimal cast is attempted; values inside the bounds are converted
                            // and may lose precision.
                            if (value >= -7.922816251426434e+28 && value <= 7.922816251426434e+28)
                                dataRow[j] = (decimal)value;
                            else
                                throw new RecordException(ErrorCode.DataTypeMismatch, Range.ExtractDataMessage + cell.ToAddress() + ResourceManager.GetString("FormatMismatch"));
                            break;
                        }
                    // DateTime columns also accept plain Number cells, which GetDateTime turns
                    // into a date.
                    case TypeCode.DateTime:
                        {
                            kind = cell.ValueKind();
                            if (kind != CellKind5.Number && kind != CellKind5.DateTime)
                                throw new RecordException(ErrorCode.DataTypeMismatch, Range.ExtractDataMessage + cell.ToAddress() + ResourceManager.GetString("CellException"));
                            dataRow[j] = cell.GetDateTime();
                            break;
                        }
                    // String columns accept any cell kind and store its formatted display text.
                    case TypeCode.String:
                        {
                            dataRow[j] = cell.FormatText();
                            break;
                        }
                    // Any other column type, such as Byte or Single, leaves the field unset
                    // without an error.
                    default:
                        break;
                }
            }
            dataTable.Rows.Add(dataRow);
        }
    }

    /// <summary>
    /// Extracts the data as System.Data.DataTable.
    /// </summary>
    public DataTable BuildTable(int row, int column, int rowCount, int columnCount, bool hasHeader)
    {
        // Unlike ReadRecordsInto, the width here comes from columnCount, and zero in either
        // dimension is rejected with an InvalidRectangle message.
        if (rowCount == 0)
            throw new ArgumentException(ResourceManager.GetString("InvalidRectangle"));
        if (columnCount == 0)
            throw new ArgumentException(ResourceManager.GetString("InvalidRectangle"));

        NameValidator2.ValidateRange(row, column, row + rowCount - 1, column + columnCount - 1);
        CellInfo4 headerRow = null;

        // Without a header, BuildRange handles the whole rectangle and no column naming happens.
        if (!hasHeader)
            return BuildRange(row, column, rowCount, columnCount);

        DataTable returned;
        // When row is that value or the block is a single row, the block holds no data below the
        // header. The result is an empty table whose columns are named from the header cells, with
        // default names where the header row or a cell is missing.
        if (row == 1048575 || rowCount == 1)
        {
            returned = new DataTable();
            headerRow = GetRowStorage().GetRowInfo(row, true, false);
            for (int c = column; c < column + columnCount; c++)
            {
                DataColumn added = returned.Columns.Add();
                if (headerRow == null)
                    continue;
                CellValue8 headerCell = headerRow.GetCell(c);
                if (headerCell == null)
                    continue;
                added.ColumnName = headerCell.FormatText();
            }
            return returned;
        }

        // Data starts one row below the header, so BuildRange gets rowCount - 1 rows and its
        // columns are then renamed in order from the header cells.
        returned = BuildRange(row + 1, column, rowCount - 1, columnCount);
        int index = 0;
        headerRow = GetRowStorage().GetRowInfo(row, true, false);
        for (int c = column; c < column + columnCount; c++)
        {
            // index tracks the table column matching sheet column c. A header cell that is missing
            // keeps the name BuildRange gave that column.
            DataColumn dataColumn = returned.Columns[index];
            if (headerRow == null)
                continue;
            CellValue8 headerCell = headerRow.GetCell(c);
            if (headerCell != null)
                dataColumn.ColumnName = headerCell.FormatText();
            index++;
        }
        return returned;
    }
}
