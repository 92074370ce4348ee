/*
 * Reads and writes a column's width in several units and copies a block of worksheet cells into
 * System.Data.DataTable objects. Character widths pass through NameValidator conversions against
 * the owning book. Widths in character units are rounded to whole pixels before SetRawWidth stores
 * them and marks the column dirty. Point and pixel widths share one integer count of twentieths of
 * a point plus a flag bit. The export methods first create and type every DataTable column, then
 * add rows, converting each cell by its kind to suit its column's type; when CreateTable does not
 * delegate, it lays the range out transposed through FillRows.
 */
using System;
using System.Collections;
using System.Data;

internal partial class RecordTable3 : IEnumerable
{
    /// <summary>Gets column width in number of characters of digits that can display in standard font.</summary>
    public int CharWidth()
    {
        // Reads the same stored width that Width returns and has NameValidator turn it into a
        // character count for this column's book.
        double width = Styles().GetWidth();
        return NameValidator.WidthToCharacters(width, Book());
    }

    /// <summary>Sets column width in number of characters of digits that can display in standard font.</summary>
    public void SetCharWidth(int value)
    {
        // Skips the range check and pixel rounding of SetWidth: the converted width goes straight
        // to SetRawWidth, which still marks the column dirty.
        double width = NameValidator.CharactersToWidth((double)value, Book());
        SetRawWidth(width);
    }

    /// <summary>Gets the stored column width.</summary>
    public double Width()
    {
        return Styles().GetWidth();
    }

    /// <summary>Sets the column width, rounded to whole pixels of the standard digit width.</summary>
    public void SetWidth(double value)
    {
        // Written as negated comparisons so that NaN, negative values and anything from 256 up are
        // all rejected; the call then returns without touching the width or the dirty flag.
        if (!(value >= 0d) || !(value < 256d))
        {
            return;
        }
        double width = value;
        // The width is snapped to what a whole number of pixels can show, using the book's digit
        // width plus a fixed padding of 5 pixels.
        int digitWidth = Book().GetDigitWidth();
        int padding = 5;
        int pixels;
        // For a digit width of 7 and a width of 8.43: pixels = (int)(9.43 * 7 + 5 + 0.5) = 71,
        // then width = (int)((71 - 5 - 7) * 100 / 7 + 0.5) / 100 = 8.43, so the value survives the
        // round trip at two decimals.
        if (width >= 1d)
        {
            pixels = (int)((width + 1d) * digitWidth + padding + 0.5);
            width = (int)((pixels - padding - digitWidth) * 100d / digitWidth + 0.5) / 100d;
        }
        else
        {
            // Below one character the padding is spread proportionally: with digit width 7, width
            // 0.5 gives pixels = (int)(0.5 * 12 + 0.5) = 6 and width = (int)(600 / 12 + 0.5) / 100
            // = 0.5.
            pixels = (int)(width * (digitWidth + padding) + 0.5);
            width = (int)(pixels * 100d / (digitWidth + padding) + 0.5) / 100d;
        }
        SetRawWidth(width);
    }

    /// <summary>
    /// Both character-unit setters end here, so each of them sets the flag that IsDirty reports;
    /// the point and pixel setters do not pass through this method.
    /// </summary>
    internal void SetRawWidth(double value)
    {
        dirty = true;
        keyLookup.SetWidth(value);
    }

    /// <summary>
    /// True once SetRawWidth has run; none of these methods clears it.
    /// </summary>
    internal bool IsDirty()
    {
        return dirty;
    }

    /// <summary>Gets column width in points.</summary>
    public double PointWidth()
    {
        // Bit 1 of flags is set by SetPointWidth; while it is set, the stored twentieths of a
        // point are returned exactly, so 310 gives 15.5.
        if ((flags & 1) != 0)
        {
            return agpl / 20d;
        }
        // Otherwise the width is rounded up to whole pixels at the book's DPI and converted back:
        // with 310 and 96 DPI, 15.5 * 96 / 72 = 20.67, ceiling 21, and 21 * 72 / 96 = 15.75
        // points.
        return Math.Ceiling(agpl / 20d * Book().GetDpi() / 72d) * 72d / Book().GetDpi();
    }

    /// <summary>Sets column width in points.</summary>
    public void SetPointWidth(double value)
    {
        // Negated comparisons reject NaN as well as values outside 0 to 409.5; a rejected value
        // leaves the width and the flag untouched.
        if (!(value <= 409.5) || !(value >= 0d))
        {
            return;
        }
        // Stored as a rounded count of twentieths of a point, so 15.75 becomes 315. agpr receives
        // the same count, and then bit 1 of flags is set, which makes PointWidth return the value
        // without pixel rounding.
        agpl = (int)(value * 20d + 0.5);
        agpr.UpdateWidth(agpl, false);
        flags |= 1;
    }

    /// <summary>Gets width of the column in pixels.</summary>
    public int PixelWidth()
    {
        // Uses the screen DPI, not the book DPI that PointWidth rounds with: 15.75 points at 96
        // screen DPI gives (int)(21 + 0.5) = 21 pixels.
        return (int)(PointWidth() * Book().GetScreenDpi() / 72d + 0.5);
    }

    /// <summary>Sets width of the column in pixels.</summary>
    public void SetPixelWidth(int value)
    {
        // Goes through SetPointWidth, so its range check and flag apply: 21 pixels at 96 DPI is 21
        // * 72 / 96 = 15.75 points, stored as 315.
        SetPointWidth((double)(value * 72f / Book().GetScreenDpi()));
    }

    /// <summary>
    ///  Converts the specified cells range of spreadsheet data to a standard System.Data.DataTable object.
    /// </summary>
    /// <param name="iFirstRow">One-based index of first row to include into the result DataTable.</param>
    /// <param name="iFirstColumn">One-based index of the fist column to include into the result DataTable.</param>
    /// <param name="iRows">Number of rows to include into the result DataTable.</param>
    /// <param name="iColumns">Number of columns to include into the result DataTable.</param>
    /// <param name="arrColumnNames">Values whose types and defaults define the columns.</param>
    /// <returns>Reference to a standard DataTable object.</returns>
    public DataTable BuildTable(int iFirstRow, int iFirstColumn, int iRows, int iColumns, object[] arrColumnNames)
    {
        DataTable dt = new DataTable();
        // Columns are built and typed before any row exists, because System.Data refuses to change
        // a column's DataType once the column holds data.
        AddColumns(dt, iFirstRow, iFirstColumn, iRows, iColumns, arrColumnNames);
        // No range check is made here, and zero rows gives a table with columns only. Every index
        // adds a DataRow, even when the worksheet row is missing; such a row keeps each column's
        // DefaultValue, which is the caller's sample value, or DBNull for string columns.
        for (int rowIndex = iFirstRow; rowIndex < iFirstRow + iRows; rowIndex++)
        {
            DataRow dataRow = dt.NewRow();
            dt.Rows.Add(dataRow);
            CellRow reader = Rows().GetRow(rowIndex, true, false);
            if (reader == null)
            {
                continue;
            }
            for (int columnIndex = iFirstColumn; columnIndex < iFirstColumn + iColumns; columnIndex++)
            {
                Cell4 record = reader.CellAt(columnIndex);
                if (record == null)
                {
                    continue;
                }
                int index = columnIndex - iFirstColumn;
                // Kinds not listed, and number cells in column types not handled below, leave the
                // value the new row started with.
                switch (record.GetKind())
                {
                    case CellKind6.Boolean:
                        dataRow[index] = record.ToBoolean();
                        break;
                    case CellKind6.DateTime:
                        // A date cell is stored as DateTime only in a DateTime column; any other
                        // column receives its text instead.
                        if (dt.Columns[index].DataType == typeof(DateTime))
                        {
                            dataRow[index] = record.ToDateTime();
                        }
                        else
                        {
                            dataRow[index] = record.Text();
                        }
                        break;
                    case CellKind6.Error:
                    case CellKind6.String:
                    case CellKind6.Formula:
                        string str = record.Text();
                        // Null or empty text is skipped, so the column keeps its default instead
                        // of receiving an empty string.
                        if (str != null && str != "")
                        {
                            dataRow[index] = str;
                        }
                        break;
                    case CellKind6.Number:
                        // Number cells follow the column's type code: Int32, Double and DateTime
                        // use the matching conversion, String prefers the cell text and falls back
                        // to the double's ToString(), and any other type, such as Boolean, leaves
                        // the default.
                        TypeCode typeCode = Type.GetTypeCode(dt.Columns[index].DataType);
                        if (typeCode == TypeCode.Int32)
                        {
                            dataRow[index] = record.ToInt32();
                            break;
                        }
                        switch (typeCode)
                        {
                            case TypeCode.Double:
                                dataRow[index] = record.ToDouble();
                                break;
                            case TypeCode.DateTime:
                                dataRow[index] = record.ToDateTime();
                                break;
                            case TypeCode.String:
                                string tempStr = record.Text();
                                if (tempStr != null)
                                {
                                    dataRow[index] = tempStr;
                                }
                                else
                                {
                                    double val = record.ToDouble();
                                    dataRow[index] = val.ToString();
                                }
                                break;
                        }
                        break;
                }
            }
        }
        return dt;
    }

    /// <summary>
    /// Creates exactly iColumns columns. A non-null entry sets both DataType, from its runtime
    /// type, and DefaultValue, so passing 0 makes an Int32 column that defaults to 0. A missing or
    /// null entry gives a string column. arrColumnNames must be non-null when iColumns is positive,
    /// because its Length is read.
    /// </summary>
    private void AddColumns(DataTable dt, int iFirstRow, int iFirstColumn, int iRows, int iColumns, object[] arrColumnNames)
    {
        for (int columnIndex = 0; columnIndex < iColumns; columnIndex++)
        {
            DataColumn dataColumn = new DataColumn();
            if (arrColumnNames.Length > columnIndex && arrColumnNames[columnIndex] != null)
            {
                dataColumn.DataType = arrColumnNames[columnIndex].GetType();
                dataColumn.DefaultValue = arrColumnNames[columnIndex];
            }
            else
            {
                dataColumn.DataType = typeof(string);
            }
            dt.Columns.Add(dataColumn);
        }
    }

    /// <summary>
    ///  Converts the specified cells range of spreadsheet data to a standard <code>Data.DataTable object.</code>
    /// </summary>
    /// <param name="iFirstRow">One-based index of first row to include into the result DataTable.</param>
    /// <param name="iFirstColumn">One-based index of the fist column to include into the result DataTable.</param>
    /// <param name="iRows">Numbers of row to include into the result DataTable.</param>
    /// <param name="iColumns">Numbers of the columns to include into the result DataTable.</param>
    /// <returns>Reference to a standard DataTable object.</returns>
    /// <remarks>
    ///  <para>Column types are defined by the cells of the first row.</para>
    /// </remarks>
    public DataTable ExportRange(int iFirstRow, int iFirstColumn, int iRows, int iColumns)
    {
        // Only zero counts are rejected here; other bad ranges are left to
        // NameValidator.CheckRange, which receives the inclusive last row and column, so first row
        // 2 with 3 rows gives last row 4.
        if (iRows == 0 || iColumns == 0)
        {
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }
        NameValidator.CheckRange(iFirstRow, iFirstColumn, iFirstRow + iRows - 1, iFirstColumn + iColumns - 1);
        // All column types are settled from the first row before any DataRow is added, since a
        // column's DataType cannot change after the column holds data.
        DataTable dt = new DataTable();
        CellRow reader = Rows().GetRow(iFirstRow, true, false);
        if (reader == null)
        {
            // With no first row, every column is string.
            for (int i = 0; i < iColumns; i++)
            {
                dt.Columns.Add();
                dt.Columns[i].DataType = typeof(string);
            }
        }
        else
        {
            // Each column is added without a name, so System.Data names them Column1, Column2 and
            // so on. A first-row cell that is missing, or whose kind SetColumnType does not map,
            // leaves its column as string.
            for (int columnIndex = iFirstColumn; columnIndex < iFirstColumn + iColumns; columnIndex++)
            {
                dt.Columns.Add();
                Cell4 tempRecord = reader.CellAt(columnIndex);
                if (tempRecord != null)
                {
                    SetColumnType(dt, columnIndex - iFirstColumn, tempRecord);
                }
            }
        }
        // The first row is read again here and becomes a data row as well, so the table holds
        // iRows rows, including the one that supplied the types.
        for (int rowIndex = iFirstRow; rowIndex < iFirstRow + iRows; rowIndex++)
        {
            DataRow dataRow = dt.NewRow();
            dt.Rows.Add(dataRow);
            reader = Rows().GetRow(rowIndex, true, false);
            if (reader == null)
            {
                continue;
            }
            for (int columnIndex = iFirstColumn; columnIndex < iFirstColumn + iColumns; columnIndex++)
            {
                Cell4 record = reader.CellAt(columnIndex);
                if (record == null)
                {
                    continue;
                }
                int index = columnIndex - iFirstColumn;
                // Same conversions as SetCellValue: number cells choose by column type, and a
                // column that is not double, int or string, such as a DateTime column typed from a
                // first-row date, gets ToDateTime.
                switch (record.GetKind())
                {
                    case CellKind6.Boolean:
                        dataRow[index] = record.ToBoolean();
                        break;
                    case CellKind6.DateTime:
                        if (dt.Columns[index].DataType == typeof(DateTime))
                        {
                            dataRow[index] = record.ToDateTime();
                        }
                        else
                        {
                            dataRow[index] = record.Text();
                        }
                        break;
                    case CellKind6.Error:
                    case CellKind6.String:
                    case CellKind6.Formula:
                        string str2 = record.Text();
                        if (str2 != null && str2 != "")
                        {
                            dataRow[index] = str2;
                        }
                        break;
                    case CellKind6.Number:
                        Type columnType = dt.Columns[index].DataType;
                        if (columnType == typeof(double))
                        {
                            dataRow[index] = record.ToDouble();
                        }
                        else if (columnType == typeof(int))
                        {
                            dataRow[index] = record.ToInt32();
                        }
                        else if (columnType == typeof(string))
                        {
                            double val = record.ToDouble();
                            dataRow[index] = val.ToString();
                        }
                        else
                        {
                            dataRow[index] = record.ToDateTime();
                        }
                        break;
                }
            }
        }
        return dt;
    }

    /// <summary>
    ///  Converts the specified cells range of spreadsheet data to a standard System.Data.DataTable object.
    /// </summary>
    /// <param name="iFirstRow">One-based index of first row to include into the result DataTable.</param>
    /// <param name="iFirstColumn">One-based index of the fist column to include into the result DataTable.</param>
    /// <param name="iRows">Numbers of row to include into the result DataTable.</param>
    /// <param name="iColumns">Numbers of the columns to include into the result DataTable.</param>
    /// <param name="header">If it is true, the cells of the first column give the column names.</param>
    /// <param name="onlyValue">If it is true, the five-argument overload does the export.</param>
    /// <returns>the standard DataTable object.</returns>
    public DataTable CreateTable(int iFirstRow, int iFirstColumn, int iRows, int iColumns, bool header, bool onlyValue)
    {
        // When onlyValue is true the five-argument overload does all the work, so from here on
        // onlyValue is always false and FillRows below always takes its full path.
        if (onlyValue)
        {
            return CreateTable(iFirstRow, iFirstColumn, iRows, iColumns, header);
        }
        if (iRows == 0 || iColumns == 0)
        {
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        }
        NameValidator.CheckRange(iFirstRow, iFirstColumn, iFirstRow + iRows - 1, iFirstColumn + iColumns - 1);
        DataTable dt = new DataTable();
        // Without a header the whole range is transposed by FillRows, so a range of 3 rows by 4
        // columns yields 3 DataTable columns and 4 DataRows.
        if (!header)
        {
            FillRows(dt, iFirstRow, iFirstColumn, iRows, iColumns, onlyValue);
            return dt;
        }
        // When the first column is 16383 the method only creates one column per row, named from
        // that row's cell in the first column, and returns a table without rows.
        if (iFirstColumn == 16383)
        {
            for (int rowIndex = iFirstRow; rowIndex < iFirstRow + iRows; rowIndex++)
            {
                DataColumn dataColumn = dt.Columns.Add();
                Cell4 tempRecord = GetCellAt(rowIndex, iFirstColumn, false);
                dataColumn.ColumnName = tempRecord.Text();
            }
            return dt;
        }
        // The first column of the range supplies the names, so FillRows gets the range shifted one
        // column right with one column fewer; it still creates one DataTable column per row.
        FillRows(dt, iFirstRow, iFirstColumn + 1, iRows, iColumns - 1, onlyValue);
        int cellIndex = 0;
        // DataTable column k is named by the text of the cell at row iFirstRow + k in the first
        // column; two header cells with the same text make the ColumnName assignment throw
        // DuplicateNameException.
        for (int rowIndex = iFirstRow; rowIndex < iFirstRow + iRows; rowIndex++)
        {
            DataColumn dataColumn = dt.Columns[cellIndex];
            Cell4 tempRecord = GetCellAt(rowIndex, iFirstColumn, false);
            dataColumn.ColumnName = tempRecord.Text();
            cellIndex++;
        }
        return dt;
    }

    /// <summary>
    /// Only Boolean, DateTime, Number and String kinds, plus Blank cells with a date style, change
    /// the type; other kinds keep the column's current type, which is string for a column added
    /// with Columns.Add(). A number gives a double column when its display value is a boxed double,
    /// and an int column otherwise.
    /// </summary>
    private void SetColumnType(DataTable dt, int iIndex, Cell4 record)
    {
        CellStyle2 style = record.ResolveRoot();
        switch (record.GetKind())
        {
            case CellKind6.Boolean:
                dt.Columns[iIndex].DataType = typeof(bool);
                break;
            case CellKind6.DateTime:
                dt.Columns[iIndex].DataType = typeof(DateTime);
                break;
            case CellKind6.Blank:
                if (style.IsDateFormat())
                {
                    dt.Columns[iIndex].DataType = typeof(DateTime);
                }
                break;
            case CellKind6.Number:
                if (record.GetDisplayValue() is double)
                {
                    dt.Columns[iIndex].DataType = typeof(double);
                }
                else
                {
                    dt.Columns[iIndex].DataType = typeof(int);
                }
                break;
            case CellKind6.String:
                dt.Columns[iIndex].DataType = typeof(string);
                break;
        }
    }

    /// <summary>
    /// The Number and DateTime branches choose by the column's DataType, so this must run after
    /// SetColumnType has settled the columns; null or empty text is skipped, so the field keeps its
    /// default.
    /// </summary>
    private void SetCellValue(DataTable dt, DataRow dr, int iIndex, Cell4 record)
    {
        switch (record.GetKind())
        {
            case CellKind6.Boolean:
                dr[iIndex] = record.ToBoolean();
                break;
            case CellKind6.DateTime:
                if (dt.Columns[iIndex].DataType == typeof(DateTime))
                {
                    dr[iIndex] = record.ToDateTime();
                }
                else
                {
                    dr[iIndex] = record.Text();
                }
                break;
            case CellKind6.Error:
            case CellKind6.String:
            case CellKind6.Formula:
                string str = record.Text();
                if (str != null && str != "")
                {
                    dr[iIndex] = str;
                }
                break;
            case CellKind6.Number:
                if (dt.Columns[iIndex].DataType == typeof(double))
                {
                    dr[iIndex] = record.ToDouble();
                }
                else if (dt.Columns[iIndex].DataType == typeof(int))
                {
                    dr[iIndex] = record.ToInt32();
                }
                else if (dt.Columns[iIndex].DataType == typeof(string))
                {
                    double integerPart = record.ToDouble();
                    dr[iIndex] = integerPart.ToString();
                }
                else
                {
                    dr[iIndex] = record.ToDateTime();
                }
                break;
        }
    }

    /// <summary>
    /// With schemaOnly true, only iColumns typed columns are added, with no rows. Otherwise the
    /// range is transposed: one column per spreadsheet row, then one DataRow per spreadsheet
    /// column, whose field k holds the cell from row iFirstRow + k.
    /// </summary>
    private void FillRows(DataTable dt, int iFirstRow, int iFirstColumn, int iRows, int iColumns, bool schemaOnly)
    {
        if (schemaOnly)
        {
            CellRow reader = Rows().GetRow(iFirstRow, true, false);
            for (int columnIndex = iFirstColumn; columnIndex < iFirstColumn + iColumns; columnIndex++)
            {
                dt.Columns.Add();
                if (reader == null)
                {
                    continue;
                }
                Cell4 record = reader.CellAt(iFirstColumn);
                if (record != null)
                {
                    SetColumnType(dt, columnIndex - iFirstColumn, record);
                }
            }
            return;
        }
        // All columns are added and typed before the first DataRow is created, so each new row
        // carries the full schema.
        for (int rowIndex = iFirstRow; rowIndex < iFirstRow + iRows; rowIndex++)
        {
            dt.Columns.Add();
            CellRow tempReader = Rows().GetRow(rowIndex, true, false);
            if (tempReader == null)
            {
                continue;
            }
            Cell4 record = tempReader.CellAt(rowIndex);
            if (record != null)
            {
                SetColumnType(dt, rowIndex - iFirstRow, record);
            }
        }
        // A DataRow is added for each spreadsheet column even when none of its cells exist;
        // missing cells stay DBNull.
        for (int cellIndex = iFirstColumn; cellIndex < iFirstColumn + iColumns; cellIndex++)
        {
            DataRow dataRow = dt.NewRow();
            for (int rowIndex = iFirstRow; rowIndex < iFirstRow + iRows; rowIndex++)
            {
                Cell4 tempRecord = agpr.GetCell(rowIndex, cellIndex, true, false, false);
                if (tempRecord != null)
                {
                    SetCellValue(dt, dataRow, rowIndex - iFirstRow, tempRecord);
                }
            }
            dt.Rows.Add(dataRow);
        }
    }
}
