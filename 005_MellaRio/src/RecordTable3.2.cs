/*
 * Copies a block of worksheet cells into an ADO.NET DataTable, one DataRow per sheet row, mapping
 * each listed sheet column to the table column at the same position. An optional header row first
 * renames the table columns from its cell text. Each cell's kind is then checked against its
 * column's type, and the value is converted, left unset or rejected with a FormulaException that
 * names the cell's position. Rows are added as they are built, so an exception partway through
 * leaves the rows already added in the table.
 */
using System;
using System.Collections;
using System.Data;

//Fill Data Table
internal partial class RecordTable3 : IEnumerable
{
    public void FillTable(DataTable dt, int firstRow, int[] columns, int rowCount, bool hasHeader)
    {
        CellRow row;
        DataRow dataRow;
        int index;
        Cell4 cell;
        int preRow;
        DataColumn column;
        Cell4 headerCell;
        CellKind6 kind;
        // Passed with every message id to b when building exception text.
        int stringKey = 1;

        // Only zero is rejected here; a negative count skips the data loop and adds nothing.
        if (rowCount == 0)
        {
            throw new ArgumentException(b(0x118, stringKey));
        }
        if (dt.Columns.Count == 0)
        {
            throw new ArgumentException(b(0x118, stringKey));
        }

        row = null;
        if (hasHeader)
        {
            // Header names go by position: columns[i] names dt.Columns[i], so the table needs at
            // least columns.Length columns.
            row = GetCount().wdc(firstRow, true, false);
            if (row != null)
            {
                for (index = 0; index < columns.Length; index++)
                {
                    column = dt.Columns[index];
                    headerCell = row.akdo(columns[index]);
                    if (headerCell != null)
                    {
                        column.ColumnName = headerCell.Text();
                    }
                }
            }
            // The header row is consumed even when it could not be fetched. With firstRow 0 and
            // rowCount 3, the header is row 0 and data comes from rows 1 to 3.
            firstRow++;
        }

        for (preRow = firstRow; preRow < firstRow + rowCount; preRow++)
        {
            dataRow = dt.NewRow();
            row = GetCount().wdc(preRow, true, false);
            // A missing sheet row adds no DataRow, so the table can end up with fewer than
            // rowCount new rows.
            if (row == null)
            {
                continue;
            }

            for (int l = 0; l < columns.Length; l++)
            {
                cell = row.akdo(columns[l]);
                if (cell == null)
                {
                    // A missing cell leaves the column's default value in the new row.
                    continue;
                }

                kind = cell.GetKind();
                if (kind == CellKind6.Blank)
                {
                    // Blank cells stay unset, which is allowed only for nullable columns or a
                    // column whose type is DBNull.
                    if (!dt.Columns[l].AllowDBNull
                        && Type.GetTypeCode(dt.Columns[l].DataType) != TypeCode.DBNull)
                    {
                        throw new FormulaException(ErrorCode3.Value, b(0x134, stringKey) + cell.FormatPosition() + b(0x11f, stringKey));
                    }
                    continue;
                }

                switch (Type.GetTypeCode(dt.Columns[l].DataType))
                {
                    case TypeCode.Boolean:
                        if (kind != CellKind6.Boolean)
                        {
                            throw new FormulaException(ErrorCode3.Value, b(0x105, stringKey) + cell.FormatPosition() + b(0x11f, stringKey));
                        }
                        dataRow[l] = cell.ToBoolean();
                        break;

                    // Only single-character text is stored; other kinds or lengths leave the field
                    // unset without an error.
                    case TypeCode.Char:
                        if (kind == CellKind6.Text)
                        {
                            string text = cell.Text();
                            if (text.Length == 1)
                            {
                                dataRow[l] = text[0];
                            }
                        }
                        break;

                    case TypeCode.Int16:
                    {
                        if (kind != CellKind6.Number && kind != CellKind6.DateTime)
                        {
                            throw new FormulaException(ErrorCode3.Value, b(0x105, stringKey) + cell.FormatPosition() + b(0x11f, stringKey));
                        }
                        double valued = cell.ToDouble();
                        // The range test comes before the cast, so the cast is only reached for
                        // in-range values, and the cast then rejects fractions: 3.5 casts to 3, so
                        // the inequality throws. NaN fails both comparisons and throws as well.
                        if (!(valued <= 32767d) || !(valued >= -32768d) || valued != (short)valued)
                        {
                            throw new FormulaException(ErrorCode3.Value, b(0x105, stringKey) + cell.FormatPosition() + b(0x11f, stringKey));
                        }
                        dataRow[l] = (short)valued;
                        break;
                    }

                    case TypeCode.Int32:
                    {
                        if (kind != CellKind6.Number && kind != CellKind6.DateTime)
                        {
                            throw new FormulaException(ErrorCode3.Value, b(0x105, stringKey) + cell.FormatPosition() + b(0x11f, stringKey));
                        }
                        double valued = cell.ToDouble();
                        // Same whole-number test as Int16: 2147483647 passes, 2147483648 or 7.25
                        // throws.
                        if (!(valued <= 2.147483647e+09) || !(valued >= -2.147483648e+09) || valued != (int)valued)
                        {
                            throw new FormulaException(ErrorCode3.Value, b(0x105, stringKey) + cell.FormatPosition() + b(0x11f, stringKey));
                        }
                        dataRow[l] = (int)valued;
                        break;
                    }

                    case TypeCode.Int64:
                    {
                        if (kind != CellKind6.Number && kind != CellKind6.DateTime)
                        {
                            throw new FormulaException(ErrorCode3.Value, b(0x105, stringKey) + cell.FormatPosition() + b(0x11f, stringKey));
                        }
                        double valued = cell.ToDouble();
                        // Same range-then-whole-number test as Int16, against the Int64 bounds
                        // written as doubles.
                        if (!(valued <= 9.223372036854776e+18) || !(valued >= -9.223372036854776e+18) || valued != (long)valued)
                        {
                            throw new FormulaException(ErrorCode3.Value, b(0x105, stringKey) + cell.FormatPosition() + b(0x11f, stringKey));
                        }
                        dataRow[l] = (long)valued;
                        break;
                    }

                    // Doubles take the cell value as is, with no range or fraction check.
                    case TypeCode.Double:
                        if (kind != CellKind6.Number && kind != CellKind6.DateTime)
                        {
                            throw new FormulaException(ErrorCode3.Value, b(0x105, stringKey) + cell.FormatPosition() + b(0x11f, stringKey));
                        }
                        dataRow[l] = cell.ToDouble();
                        break;

                    case TypeCode.Decimal:
                    {
                        if (kind != CellKind6.Number && kind != CellKind6.DateTime)
                        {
                            throw new FormulaException(ErrorCode3.Value, b(0x105, stringKey) + cell.FormatPosition() + b(0x11f, stringKey));
                        }
                        double valued = cell.ToDouble();
                        // Only the range is tested here, so fractional values such as 2.5 are
                        // kept.
                        if (!(valued <= 7.922816251426434e+28) || !(valued >= -7.922816251426434e+28))
                        {
                            throw new FormulaException(ErrorCode3.Value, b(0x105, stringKey) + cell.FormatPosition() + b(0x11f, stringKey));
                        }
                        dataRow[l] = (decimal)valued;
                        break;
                    }

                    // Plain numbers are accepted as well as date cells; the stored value comes
                    // from ubd.
                    case TypeCode.DateTime:
                        if (kind != CellKind6.Number && kind != CellKind6.DateTime)
                        {
                            throw new FormulaException(ErrorCode3.Value, b(0x105, stringKey) + cell.FormatPosition() + b(0x11f, stringKey));
                        }
                        dataRow[l] = cell.ubd();
                        break;

                    case TypeCode.String:
                        // Any non-blank cell kind is accepted and stored as its text.
                        dataRow[l] = cell.Text();
                        break;
                }
            }

            // Each row is added as soon as it is filled, before the next sheet row is read.
            dt.Rows.Add(dataRow);
        }
    }
}
