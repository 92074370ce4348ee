/*
 * Converts column widths and default row heights between characters, points and pixels, and copies
 * a rectangle of cells into a System.Data DataTable. Width setters round through PointWidth into
 * ApplyWidth, which raises the agpa flag that IsChanged reports and hands the value to blockPool.
 * The row height is kept in twentieths of a point in DefaultRowHeight, and bit 1 of flags records
 * that it was set explicitly. The table builders first create and type every column, then walk the
 * rows: they fetch each row block through agpo().FindOrInsertBlock, fetch cells with akct, and
 * convert each cell by its kind into the type of its target column. BuildTableWithHeaders and
 * FillRowsFromRecords can also transpose the range, so that each sheet row becomes a column and
 * each sheet column becomes a DataRow.
 */
using System;
using System.Collections;
using System.Data;

internal partial class CellGrid : IEnumerable
{
    #region Properties

    /// <summary>
    /// Gets the column width in characters.
    /// </summary>
    public int CharacterWidth()
    {
        // The width comes from the cell store in points and is converted to characters by
        // NameValidator2.bbjf, using the metrics object from agqu().
        double points = Cells().arct();
        return NameValidator2.bbjf(points, agqu());
    }

    /// <summary>
    /// Sets the column width in characters.
    /// </summary>
    public void SetCharacterWidth(int characters)
    {
        // The character count goes through the reverse conversion, bbjd, and then straight to
        // ApplyWidth, so it skips the pixel rounding that PointWidth does.
        ApplyWidth(NameValidator2.bbjd((double)characters, agqu()));
    }

    /// <summary>
    /// Gets the width of the column.
    /// </summary>
    public double WidthPoints()
    {
        return Cells().arct();
    }

    /// <summary>
    /// Sets the width of the column, rounded to whole pixels.
    /// </summary>
    public void PointWidth(double width)
    {
        // Widths below 0 or at 256 and above are ignored without an error, and the stored width
        // does not change.
        if (width >= 0 && width < 256d)
        {
            double value = width;
            int digitWidth = agqu().tbq();
            int padding = 5;
            int pixels;

            // Widths of 1 or more add one digit width plus fixed padding, while narrower widths
            // scale the whole digit-plus-padding cell, so the pixel count grows smoothly through
            // the value 1.
            if (value >= 1d)
            {
                // With a digitWidth of 7 and a width of 8.43, pixels is (9.43 * 7 + 5 + 0.5)
                // truncated to 71, and the next line turns 59 * 100 / 7 + 0.5 into 843, giving
                // back 8.43.
                pixels = (int)((value + 1d) * digitWidth + padding + 0.5);
                value = (int)((pixels - padding - digitWidth) * 100d / digitWidth + 0.5) / 100d;
            }
            else
            {
                // With a digitWidth of 7 and a width of 0.5, pixels is (0.5 * 12 + 0.5) truncated
                // to 6, and the next line turns 600 / 12 + 0.5 into 50, giving 0.5.
                pixels = (int)(value * (digitWidth + padding) + 0.5);
                value = (int)(pixels * 100d / (digitWidth + padding) + 0.5) / 100d;
            }

            ApplyWidth(value);
        }
    }

    internal void ApplyWidth(double value)
    {
        // The flag is raised before the value is stored, and in this file only ApplyWidth sets it.
        agpa = true;
        blockPool.arcs(value);
    }

    internal bool IsChanged()
    {
        return agpa;
    }

    /// <summary>
    /// Gets the row height in points.
    /// </summary>
    public double RoundedPoints()
    {
        // An explicitly set height, marked by bit 1, is returned exactly as twentieths divided by
        // 20.
        if ((flags & 1) != 0)
            return DefaultRowHeight / 20d;

        // An unset height is rounded up to a whole unit of agqu().tel() per 72 points. If tel()
        // returned 96, then 250 twentieths (12.5 pt) gives 16.67, which rises to 17 and comes back
        // as 12.75 pt.
        return Math.Ceiling(DefaultRowHeight / 20d * agqu().tel() / 72d) * 72d / agqu().tel();
    }

    /// <summary>
    /// Sets the row height in points.
    /// </summary>
    public void SetPoints(double points)
    {
        // Heights outside 0 to 409.5 points are ignored without an error.
        if (points <= 409.5 && points >= 0d)
        {
            // The height is stored as rounded twentieths, so 12.75 pt becomes 255. The new value
            // is passed on to agow, and bit 1 is set so that RoundedPoints returns it unrounded.
            DefaultRowHeight = (int)(points * 20d + 0.5);
            agow.SetAllValues(DefaultRowHeight, false);
            flags |= 1;
        }
    }

    /// <summary>
    /// Gets the row height in pixels.
    /// </summary>
    public int PixelWidth()
    {
        // Despite its name, this returns the default row height in pixels: the rounded points are
        // scaled by agqu().tem() per 72 and then rounded to the nearest whole number.
        return (int)(RoundedPoints() * agqu().tem() / 72d + 0.5);
    }

    /// <summary>
    /// Sets the row height in pixels.
    /// </summary>
    public void SetPixelWidth(int pixels)
    {
        // The pixel count is turned back into points in float arithmetic, and SetPoints then
        // applies its own range check and twentieth rounding.
        SetPoints(pixels * 72f / agqu().tem());
    }

    #endregion

    #region Methods

    /// <summary>
    /// Returns a new data table containing the records specified by the firstRow, firstCol, rowCount, and colCount parameters.
    /// </summary>
    /// <param name="firstRow">The first row.</param>
    /// <param name="firstCol">The first col.</param>
    /// <param name="rowCount">The row count.</param>
    /// <param name="colCount">The col count.</param>
    /// <param name="columns">The columns.</param>
    /// <returns></returns>
    public DataTable BuildTable(int firstRow, int firstCol, int rowCount, int colCount, object[] columns)
    {
        DataTable result = new DataTable();
        // All columns are created and typed before any row is added. DataColumn.DataType can no
        // longer be changed once a column holds data.
        FillRows(result, firstRow, firstCol, rowCount, colCount, columns);

        for (int row = firstRow; row < firstRow + rowCount; row++)
        {
            DataRow currentRow = result.NewRow();
            // A row is added even when the sheet has no block for it, so the table always has
            // rowCount rows. Cells that are never assigned keep the column's DefaultValue.
            result.Rows.Add(currentRow);

            CellInfo4 block = agpo().FindOrInsertBlock(row, true, false);
            if (block == null)
                continue;

            for (int col = firstCol; col < firstCol + colCount; col++)
            {
                CellValue8 cell = block.akct(col);
                if (cell == null)
                    continue;

                switch (cell.ValueKind())
                {
                    case CellKind5.Boolean:
                        currentRow[col - firstCol] = cell.ubc();
                        break;

                    case CellKind5.DateTime:
                        // A date is written as text unless its target column is typed DateTime.
                        if (result.Columns[col - firstCol].DataType != typeof(DateTime))
                            currentRow[col - firstCol] = cell.FormatText();
                        else
                            currentRow[col - firstCol] = cell.uai();
                        break;

                    case CellKind5.Error:
                    case CellKind5.String:
                    case CellKind5.RichString:
                        {
                            string text = cell.FormatText();
                            // Empty or null text is not assigned, so such a cell keeps the column
                            // default.
                            if (text != null && text != "")
                                currentRow[col - firstCol] = text;
                            break;
                        }

                    case CellKind5.Number:
                        {
                            TypeCode typeCode = Type.GetTypeCode(result.Columns[col - firstCol].DataType);
                            // A number is written only into Int32, Double, DateTime or String
                            // columns. For any other column type the cell keeps its default value.
                            if (typeCode == TypeCode.Int32)
                            {
                                currentRow[col - firstCol] = cell.ToInt32Checked();
                                break;
                            }

                            switch (typeCode)
                            {
                                case TypeCode.Double:
                                    currentRow[col - firstCol] = cell.uba();
                                    break;

                                case TypeCode.DateTime:
                                    currentRow[col - firstCol] = cell.uai();
                                    break;

                                case TypeCode.String:
                                    string text = cell.FormatText();
                                    if (text != null)
                                        currentRow[col - firstCol] = text;
                                    else
                                        currentRow[col - firstCol] = cell.uba().ToString();
                                    break;
                            }
                            break;
                        }
                }
            }
        }

        return result;
    }

    private void FillRows(DataTable table, int firstRow, int firstCol, int rowCount, int colCount, object[] columns)
    {
        for (int col = 0; col < colCount; col++)
        {
            var datacol = new DataColumn();

            // A column is typed from the sample object at the same index, and that sample also
            // becomes the column's DefaultValue. A null sample, or an index beyond the array,
            // gives a string column with no default.
            if (columns.Length > col)
            {
                if (columns[col] != null)
                {
                    datacol.DataType = columns[col].GetType();
                    datacol.DefaultValue = columns[col];
                }
                else
                {
                    datacol.DataType = typeof(string);
                }
            }
            else
            {
                datacol.DataType = typeof(string);
            }

            table.Columns.Add(datacol);
        }
    }

    /// <summary>
    /// Returns a new data table containing the records specified by the firstRow, firstCol, rowCount, and colCount parameters.
    /// The column types are taken from the first row.
    /// </summary>
    /// <param name="firstRow">The first row.</param>
    /// <param name="firstCol">The first col.</param>
    /// <param name="rowCount">The row count.</param>
    /// <param name="colCount">The col count.</param>
    /// <returns></returns>
    public DataTable BuildRange(int firstRow, int firstCol, int rowCount, int colCount)
    {
        // An empty range in either direction is rejected before any table is built.
        if (rowCount == 0 || colCount == 0)
            throw new ArgumentException(Res.GetString("Chart_InvalidRank1"));

        NameValidator2.bbjf(firstRow, firstCol, firstRow + rowCount - 1, firstCol + colCount - 1);
        DataTable result = new DataTable();

        // Column types are read from the range's first row. If that row has no block, every column
        // is typed string.
        CellInfo4 block = agpo().FindOrInsertBlock(firstRow, true, false);
        if (block == null)
        {
            for (int col = 0; col < colCount; col++)
            {
                result.Columns.Add();
                result.Columns[col].DataType = typeof(string);
            }
        }
        else
        {
            for (int col = firstCol; col < firstCol + colCount; col++)
            {
                result.Columns.Add();
                CellValue8 cell = block.akct(col);
                // A column whose first-row cell is missing keeps the DataTable default type, which
                // is string.
                if (cell != null)
                    SetColumnType(result, col - firstCol, cell);
            }
        }

        for (int row = firstRow; row < firstRow + rowCount; row++)
        {
            DataRow currentRow = result.NewRow();
            result.Rows.Add(currentRow);

            block = agpo().FindOrInsertBlock(row, true, false);
            if (block == null)
                continue;

            for (int col = firstCol; col < firstCol + colCount; col++)
            {
                CellValue8 cell = block.akct(col);
                if (cell == null)
                    continue;

                switch (cell.ValueKind())
                {
                    case CellKind5.Boolean:
                        currentRow[col - firstCol] = cell.ubc();
                        break;

                    case CellKind5.DateTime:
                        if (result.Columns[col - firstCol].DataType != typeof(DateTime))
                            currentRow[col - firstCol] = cell.FormatText();
                        else
                            currentRow[col - firstCol] = cell.uai();
                        break;

                    case CellKind5.Error:
                    case CellKind5.String:
                    case CellKind5.RichString:
                        {
                            string text = cell.FormatText();
                            if (text != null && text != "")
                                currentRow[col - firstCol] = text;
                            break;
                        }

                    case CellKind5.Number:
                        // A number is converted to match the type set by SetColumnType. Any other
                        // column type, such as DateTime from a date-styled blank, falls back to
                        // uai().
                        if (result.Columns[col - firstCol].DataType == typeof(double))
                            currentRow[col - firstCol] = cell.uba();
                        else if (result.Columns[col - firstCol].DataType == typeof(int))
                            currentRow[col - firstCol] = cell.ToInt32Checked();
                        else if (result.Columns[col - firstCol].DataType == typeof(string))
                            currentRow[col - firstCol] = cell.uba().ToString();
                        else
                            currentRow[col - firstCol] = cell.uai();
                        break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Returns a new data table containing the records specified by the firstRow, firstCol, rowCount, and colCount parameters, and dataTable have header or not.
    /// </summary>
    /// <param name="firstRow"></param>
    /// <param name="firstCol"></param>
    /// <param name="rowCount"></param>
    /// <param name="colCount"></param>
    /// <param name="hasHeaders"></param>
    /// <param name="byRows"></param>
    /// <returns></returns>
    public DataTable BuildTableWithHeaders(int firstRow, int firstCol, int rowCount, int colCount, bool hasHeaders, bool byRows)
    {
        // byRows keeps the sheet's orientation and hands the work to the BuildTable overload that
        // takes hasHeaders. Everything below this builds a transposed table.
        if (byRows)
            return BuildTable(firstRow, firstCol, rowCount, colCount, hasHeaders);

        if (rowCount == 0 || colCount == 0)
            throw new ArgumentException(Res.GetString("Chart_InvalidRank1"));

        NameValidator2.bbjf(firstRow, firstCol, firstRow + rowCount - 1, firstCol + colCount - 1);
        DataTable result = new DataTable();

        // Without headers, the whole range is transposed and the columns keep their generated
        // default names.
        if (!hasHeaders)
        {
            result = new DataTable();
            FillRowsFromRecords(result, firstRow, firstCol, rowCount, colCount, byRows);
            return result;
        }

        // When firstCol is 16383, the table gets only columns named from that column's cells and
        // no data rows.
        if (firstCol == 16383)
        {
            result = new DataTable();

            for (int row = firstRow; row < firstRow + rowCount; row++)
            {
                DataColumn dataCol = result.Columns.Add();
                CellValue8 cell = agqe(row, firstCol, false);
                dataCol.ColumnName = cell.FormatText();
            }

            return result;
        }

        // Data starts one column to the right of the header column, which is why the count drops
        // by one. The transposed fill still creates one table column per sheet row, so index lines
        // up with row.
        FillRowsFromRecords(result, firstRow, firstCol + 1, rowCount, colCount - 1, byRows);

        //Row name
        for (int index = 0, row = firstRow; row < firstRow + rowCount; row++, index++)
        {
            DataColumn dataColumn = result.Columns[index];
            CellValue8 cell = agqe(row, firstCol, false);
            // Column names are taken from the formatted text of the first sheet column.
            // DataColumnCollection throws DuplicateNameException if two header cells format to the
            // same name.
            dataColumn.ColumnName = cell.FormatText();
        }

        return result;
    }

    private void SetColumnType(DataTable table, int col, CellValue8 cell)
    {
        // The style is read for every cell but is used only for blank cells.
        CellStyle5 style = cell.LoadFirstCell();

        switch (cell.ValueKind())
        {
            case CellKind5.Boolean:
                table.Columns[col].DataType = typeof(bool);
                break;

            case CellKind5.DateTime:
                table.Columns[col].DataType = typeof(DateTime);
                break;

            case CellKind5.Blank:
                if (style.apcx())
                    table.Columns[col].DataType = typeof(DateTime);
                break;

            case CellKind5.Number:
                // The number column is typed double or int from the boxed type of the stored
                // value. Error and RichString cells leave the column type unchanged.
                if (cell.ReadValue() is double)
                    table.Columns[col].DataType = typeof(double);
                else
                    table.Columns[col].DataType = typeof(int);
                break;

            case CellKind5.String:
                table.Columns[col].DataType = typeof(string);
                break;
        }
    }

    /// <summary>
    /// Adds data to table.
    /// </summary>
    /// <param name="table">The table.</param>
    /// <param name="row">The row.</param>
    /// <param name="col">The col.</param>
    /// <param name="cell">The cell.</param>
    private void SetCellValue(DataTable table, DataRow row, int col, CellValue8 cell)
    {
        // The conversion rules match the inline switch in BuildRange: dates become text unless the
        // column is DateTime, empty text is skipped, and numbers follow the column type with uai()
        // as the fallback.
        switch (cell.ValueKind())
        {
            case CellKind5.Boolean:
                row[col] = cell.ubc();
                break;

            case CellKind5.DateTime:
                if (table.Columns[col].DataType != typeof(DateTime))
                    row[col] = cell.FormatText();
                else
                    row[col] = cell.uai();
                break;

            case CellKind5.Error:
            case CellKind5.String:
            case CellKind5.RichString:
                string text = cell.FormatText();
                if (text != null && text != "")
                    row[col] = text;
                break;

            case CellKind5.Number:
                if (table.Columns[col].DataType == typeof(double))
                    row[col] = cell.uba();
                else if (table.Columns[col].DataType == typeof(int))
                    row[col] = cell.ToInt32Checked();
                else if (table.Columns[col].DataType == typeof(string))
                    row[col] = cell.uba().ToString();
                else
                    row[col] = cell.uai();
                break;
        }
    }

    private void FillRowsFromRecords(DataTable table, int firstRow, int firstCol, int rowCount, int colCount, bool byRows)
    {
        // In byRows mode this only creates columns typed from the first row and returns without
        // adding data rows.
        if (byRows)
        {
            CellInfo4 headerBlock = agpo().FindOrInsertBlock(firstRow, true, false);

            for (int col = firstCol; col < firstCol + colCount; col++)
            {
                table.Columns.Add();

                if (headerBlock == null)
                    continue;

                CellValue8 cell = headerBlock.akct(col);
                if (cell != null)
                    SetColumnType(table, col - firstCol, cell);
            }

            return;
        }

        // The table is transposed: each sheet row becomes one column, typed from that row's cell
        // in firstCol. A row with no block leaves its column typed string.
        for (int row = firstRow; row < firstRow + rowCount; row++)
        {
            table.Columns.Add();

            CellInfo4 block = agpo().FindOrInsertBlock(row, true, false);
            if (block == null)
                continue;

            CellValue8 cell = block.akct(firstCol);
            if (cell != null)
                SetColumnType(table, row - firstRow, cell);
        }

        for (int col = firstCol; col < firstCol + colCount; col++)
        {
            DataRow dataRow = table.NewRow();

            for (int row = firstRow; row < firstRow + rowCount; row++)
            {
                // Cells are fetched through agow.FindOrCreateCell rather than a row block. Each
                // sheet column becomes one DataRow, and row - firstRow selects that row's column.
                CellValue8 cell = agow.FindOrCreateCell(row, col, true, false, false);
                if (cell != null)
                    SetCellValue(table, dataRow, row - firstRow, cell);
            }

            table.Rows.Add(dataRow);
        }
    }

    #endregion
}
