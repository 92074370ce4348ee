/*
 * Finds the next or previous cell in a data source whose value, formula or comment text matches a
 * search value, under options for case, regex, wildcards and match mode. Filter is the single
 * entry point. It stores the search text, a cached regex and, for numbers and dates, a numeric
 * form in fields, then hands off to one of three scanners. The stored-row scanners walk the
 * source's stored rows in row-major order, with or without a clipping range. The column scanner
 * visits every coordinate column by column inside the clipped used area. Each scanner tests cells
 * through IsMatch, which defers to MatchValue and MatchText, and returns the first hit or null.
 */
using System;

internal class ValueFilter
{
    private DataSource dataSource;
    private FilterOptions options;
    private object searchValue = null;
    /// <summary>
    /// Reset by every Filter call; they tell MatchValue whether searchNumber holds a plain number
    /// or a date serial to compare numerically.
    /// </summary>
    private bool isNumber = false;
    private bool isDate = false;
    private double searchNumber = 0;
    /// <summary>
    /// In plain mode this is the search text, upper-cased when case is ignored. In regex mode it is
    /// the pattern as given and also the key for reusing regex.
    /// </summary>
    private String searchText = "";
    /// <summary>
    /// Rebuilt by Filter only when none exists yet or the pattern text differs from searchText.
    /// </summary>
    private System.Text.RegularExpressions.Regex regex = null;
    private bool hasWildcards = false;
    /// <summary>
    /// Cell the search continues from; null means start at the first cell (forward) or the last
    /// (backward).
    /// </summary>
    private FieldValue startCell = null;

    internal ValueFilter(DataSource source)
    {
        dataSource = source;
        options = new FilterOptions();
    }

    /// <summary>
    /// Keeps the caller's options object, so later changes to it affect this filter's searches.
    /// </summary>
    internal ValueFilter(DataSource source, FilterOptions filterOptions)
    {
        dataSource = source;
        options = filterOptions;
    }

    /// <summary>
    /// Returns the first cell after (or before) start that matches value, or null. Every per-search
    /// field is set here, so the private scanners depend on this method having run first.
    /// </summary>
    internal FieldValue Filter(object value, FieldValue start)
    {
        String text;
        RowSet commentCells;
        int index;
        AreaBounds bounds, range;
        System.TypeCode typeCode;
        isNumber = false;
        isDate = false;
        searchValue = value;
        startCell = start;
        if (!options.UseRegex())
        {
            searchText = value.ToString();
            // A '?' or '*' anywhere switches whole-cell matching to wildcard comparison in
            // MatchText.
            hasWildcards = searchText.IndexOfAny(new Char[] { '?', '*' }) != -1;
            if (!options.MatchCase() && value != null)
            {
                // Upper-casing once here lets MatchText compare it directly against upper-cased
                // cell text.
                searchText = searchText.ToUpper();
            }
        }
        else
        {
            text = value.ToString();
            // Compiling a regex is costly, so repeated searches with the same pattern reuse the
            // cached one.
            if (regex == null || !text.Equals(searchText))
            {
                searchText = text;
                regex = new System.Text.RegularExpressions.Regex(searchText, (options.MatchCase() ? System.Text.RegularExpressions.RegexOptions.Compiled : System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.IgnoreCase));
            }
        }

        // Only Int32, Double and DateTime values get a numeric form. Other types, such as strings,
        // leave isNumber and isDate false, so cells are compared as text.
        typeCode = Type.GetTypeCode(value.GetType());
        switch (typeCode)
        {
            case System.TypeCode.Int32:
                isNumber = true;
                searchNumber = (int)value;
                break;
            case System.TypeCode.Double:
                isNumber = true;
                searchNumber = (double)value;
                break;
            case System.TypeCode.DateTime:
                isDate = true;
                // A date becomes a serial number in the workbook's date system (1904-based when
                // IsDate1904 is set), so it can be compared with the stored numbers of date cells.
                searchNumber = DateConverter.ToSerial((System.DateTime)value, dataSource.GetWorkbook().GetBook().GetSettings().IsDate1904());
                break;
        }

        if (options.GetCompareMode() == CompareMode.Comments)
        {
            commentCells = dataSource.GetComments().GetCells();
            for (index = 0; index < commentCells.Count; index++)
            {
                CellRef cell = commentCells.GetItem(index);
                dataSource.GetValue(cell.GetRow(), cell.GetColumn(), false);
            }
        }

        // By-rows searches visit only stored cells in stored order. By-columns searches instead
        // probe every coordinate of the used area, clipped to the optional range.
        if (options.SearchByRows())
        {
            if (!options.HasRange())
            {
                return FindStored();
            }

            return FindStored(options.GetRange());
        }

        // Clip the used area to the range: with data in columns 0..10 and a range over columns
        // 2..5, the bounds become 2..5. A range over columns 12..15 gives first 12 > last 10, and
        // the search ends with null.
        bounds = default(AreaBounds);
        bounds.FirstColumn = dataSource.GetFirstColumn();
        bounds.LastColumn = dataSource.GetLastColumn(0);
        bounds.FirstRow = dataSource.GetFirstRow();
        bounds.LastRow = dataSource.GetLastRow(0);
        if (options.HasRange())
        {
            range = options.GetRange();
            if (range.FirstColumn > bounds.FirstColumn)
            {
                bounds.FirstColumn = range.FirstColumn;
            }

            if (range.LastColumn < bounds.LastColumn)
            {
                bounds.LastColumn = range.LastColumn;
            }

            if (bounds.FirstColumn > bounds.LastColumn)
            {
                return null;
            }

            if (range.FirstRow > bounds.FirstRow)
            {
                bounds.FirstRow = range.FirstRow;
            }

            if (range.LastRow < bounds.LastRow)
            {
                bounds.LastRow = range.LastRow;
            }

            if (bounds.FirstRow > bounds.LastRow)
            {
                return null;
            }
        }

        return FindByColumns(bounds);
    }

    /// <summary>
    /// Unclipped row-major scan of the stored rows. A forward search runs from the first stored
    /// cell or just after startCell; a backward search runs from the last stored cell or just
    /// before startCell.
    /// </summary>
    private FieldValue FindStored()
    {
        int rowIndex;
        int columnIndex;
        int startRow;
        int startColumn;
        ValueList row;
        FieldValue cell;
        if (options.SearchNext())
        {
            if (startCell == null)
            {
                for (rowIndex = 0; rowIndex < dataSource.GetRows().Count; rowIndex++)
                {
                    row = dataSource.GetRows().GetRow(rowIndex);
                    for (columnIndex = 0; columnIndex < row.GetCount(); columnIndex++)
                    {
                        cell = row.GetItem(columnIndex);
                        if (IsMatch(cell))
                        {
                            return cell;
                        }
                    }
                }

                return null;
            }

            startRow = -1;
            startColumn = -1;
            // Converts the start cell's coordinates into a stored-row index and an item index
            // within that row. For example, if start resolves to row 3, item 2, the scan resumes
            // at row 3 item 3 and then continues with row 4 from item 0.
            dataSource.GetRows().FindPosition(startCell.GetRow(), startCell.GetColumn(), out startRow, out startColumn);
            for (rowIndex = startRow; rowIndex < dataSource.GetRows().Count; rowIndex++)
            {
                row = dataSource.GetRows().GetRow(rowIndex);
                for (columnIndex = (rowIndex == startRow ? startColumn + 1 : 0); columnIndex < row.GetCount(); columnIndex++)
                {
                    cell = row.GetItem(columnIndex);
                    if (IsMatch(cell))
                    {
                        return cell;
                    }
                }
            }

            return null;
        }

        if (startCell == null)
        {
            for (rowIndex = dataSource.GetRows().Count - 1; rowIndex >= 0; rowIndex--)
            {
                row = dataSource.GetRows().GetRow(rowIndex);
                for (columnIndex = row.GetCount() - 1; columnIndex >= 0; columnIndex--)
                {
                    cell = row.GetItem(columnIndex);
                    if (IsMatch(cell))
                    {
                        return cell;
                    }
                }
            }

            return null;
        }

        startRow = -1;
        startColumn = -1;
        dataSource.GetRows().FindPosition(startCell.GetRow(), startCell.GetColumn(), out startRow, out startColumn);
        for (rowIndex = startRow; rowIndex >= 0; rowIndex--)
        {
            row = dataSource.GetRows().GetRow(rowIndex);
            // Mirrors the forward case: on the start row begin one item before start, on earlier
            // rows begin at the last item.
            for (columnIndex = (rowIndex == startRow ? startColumn - 1 : row.GetCount() - 1); columnIndex >= 0; columnIndex--)
            {
                cell = row.GetItem(columnIndex);
                if (IsMatch(cell))
                {
                    return cell;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Row-major scan clipped to bounds. The early returns assume stored rows ascend by row number
    /// and items within a row ascend by column.
    /// </summary>
    private FieldValue FindStored(AreaBounds bounds)
    {
        int rowIndex;
        int columnIndex;
        int startRow;
        int startColumn;
        ValueList row;
        FieldValue cell;
        if (options.SearchNext())
        {
            startRow = -1;
            startColumn = -1;
            if (startCell == null)
            {
                rowIndex = 0;
            }
            else
            {
                dataSource.GetRows().FindPosition(startCell.GetRow(), startCell.GetColumn(), out startRow, out startColumn);
                rowIndex = startRow;
            }

            for (; rowIndex < dataSource.GetRows().Count; rowIndex++)
            {
                row = dataSource.GetRows().GetRow(rowIndex);
                // Rows above the range are passed over; the first row below it ends the search,
                // because every later stored row lies further down.
                if (row.Row < bounds.FirstRow)
                {
                    continue;
                }

                if (row.Row > bounds.LastRow)
                {
                    return null;
                }

                // The start offset applies only on the start row, and only when a start cell
                // exists; otherwise each row begins at item 0.
                for (columnIndex = (startCell != null && rowIndex == startRow ? startColumn + 1 : 0); columnIndex < row.GetCount(); columnIndex++)
                {
                    cell = row.GetItem(columnIndex);
                    // Items left of the range are skipped, and the first item right of it ends
                    // this row, because later items lie further right.
                    if (cell.GetColumn() < bounds.FirstColumn)
                    {
                        continue;
                    }

                    if (cell.GetColumn() > bounds.LastColumn)
                    {
                        break;
                    }

                    if (IsMatch(cell))
                    {
                        return cell;
                    }
                }
            }

            return null;
        }

        startRow = -1;
        startColumn = -1;
        if (startCell == null)
        {
            rowIndex = dataSource.GetRows().Count - 1;
        }
        else
        {
            dataSource.GetRows().FindPosition(startCell.GetRow(), startCell.GetColumn(), out startRow, out startColumn);
            rowIndex = startRow;
        }

        for (; rowIndex >= 0; rowIndex--)
        {
            row = dataSource.GetRows().GetRow(rowIndex);
            // Going backward, rows below the range are passed over, and the first row above it
            // ends the search.
            if (row.Row > bounds.LastRow)
            {
                continue;
            }

            if (row.Row < bounds.FirstRow)
            {
                return null;
            }

            for (columnIndex = (startCell != null && rowIndex == startRow ? startColumn - 1 : row.GetCount() - 1); columnIndex >= 0; columnIndex--)
            {
                cell = row.GetItem(columnIndex);
                if (cell.GetColumn() > bounds.LastColumn)
                {
                    continue;
                }

                if (cell.GetColumn() < bounds.FirstColumn)
                {
                    break;
                }

                if (IsMatch(cell))
                {
                    return cell;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Column-major scan over every coordinate in bounds, using the source's coordinate lookup
    /// instead of stored order. Coordinates with no cell come back null and are skipped.
    /// </summary>
    private FieldValue FindByColumns(AreaBounds bounds)
    {
        int row;
        int column;
        int startRow;
        int startColumn;
        FieldValue cell = null;
        if (options.SearchNext())
        {
            if (startCell == null)
            {
                for (column = bounds.FirstColumn; column <= bounds.LastColumn; column++)
                {
                    for (row = bounds.FirstRow; row <= bounds.LastRow; row++)
                    {
                        cell = dataSource.GetValue(row, column);
                        if (cell != null && IsMatch(cell))
                        {
                            return cell;
                        }
                    }
                }

                return null;
            }

            startRow = startCell.GetRow();
            startColumn = startCell.GetColumn();
            // A forward search starting right of the bounds has nothing left to visit.
            if (startColumn > bounds.LastColumn)
            {
                return null;
            }

            // If start lies left of the bounds, the scan begins at the first bounded column with
            // no row offset.
            column = bounds.FirstColumn;
            if (startColumn > bounds.FirstColumn)
            {
                column = startColumn;
            }

            for (; column <= bounds.LastColumn; column++)
            {
                row = bounds.FirstRow;
                // Only in the start column does the scan resume below the start row. For example,
                // with rows 1..10 and start at row 4, column 3, the scan checks column 3 rows
                // 5..10, then column 4 rows 1..10.
                if (column == startColumn && startRow >= bounds.FirstRow)
                {
                    row = startRow + 1;
                }

                for (; row <= bounds.LastRow; row++)
                {
                    cell = dataSource.GetValue(row, column);
                    if (cell != null && IsMatch(cell))
                    {
                        return cell;
                    }
                }
            }

            return null;
        }

        if (startCell == null)
        {
            for (column = bounds.LastColumn; column >= bounds.FirstColumn; column--)
            {
                for (row = bounds.LastRow; row >= bounds.FirstRow; row--)
                {
                    cell = dataSource.GetValue(row, column);
                    if (cell != null && IsMatch(cell))
                    {
                        return cell;
                    }
                }
            }

            return null;
        }

        startRow = startCell.GetRow();
        startColumn = startCell.GetColumn();
        // A backward search starting left of the bounds has nothing left to visit.
        if (startColumn < bounds.FirstColumn)
        {
            return null;
        }

        column = bounds.LastColumn;
        if (startColumn < bounds.LastColumn)
        {
            column = startColumn;
        }

        for (; column >= bounds.FirstColumn; column--)
        {
            row = bounds.LastRow;
            // In the start column the scan resumes above the start row. Other columns start from
            // the last bounded row.
            if (column == startColumn && startRow <= bounds.LastRow)
            {
                row = startRow - 1;
            }

            for (; row >= bounds.FirstRow; row--)
            {
                cell = dataSource.GetValue(row, column);
                if (cell != null && IsMatch(cell))
                {
                    return cell;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Picks what to compare according to the compare mode; blank cells never match in the
    /// value-based modes.
    /// </summary>
    private bool IsMatch(FieldValue cell)
    {
        CellRef comment;
        switch (options.GetCompareMode())
        {
            // Formula text is searched when the cell has a formula; otherwise the cell's value is
            // searched.
            case CompareMode.Formulas:
                if (cell.IsBlank())
                {
                    return false;
                }

                if (!cell.HasFormula())
                {
                    return MatchValue(cell);
                }

                return MatchText(cell.GetFormula(), false);
            case CompareMode.Values:
                if (!cell.IsBlank())
                {
                    return MatchValue(cell);
                }
                else
                {
                    return false;
                }

            // Only cells without a formula qualify, and their value is compared.
            case CompareMode.Constants:
                if (cell.HasFormula())
                {
                    return false;
                }

                if (!cell.IsBlank())
                {
                    return MatchValue(cell);
                }
                else
                {
                    return false;
                }

            // Compares the comment text attached to the cell; cells without a comment do not
            // match.
            case CompareMode.Comments:
                comment = cell.GetComment();
                if (comment != null)
                {
                    return MatchText(comment.GetText(), true);
                }

                return false;
            // Only cells with a formula qualify, and only the formula text is compared.
            case CompareMode.FormulasOnly:
                if (!cell.HasFormula())
                {
                    return false;
                }

                return MatchText(cell.GetFormula(), false);
            default:
                return false;
        }
    }

    /// <summary>
    /// When case is ignored, both sides are upper-cased before comparing. In plain mode searchText
    /// was already upper-cased by Filter, so only the regex pattern needs it here.
    /// </summary>
    private bool MatchText(String text, bool isValue)
    {
        String search = searchText;
        if (!options.MatchCase())
        {
            text = text.ToUpper();
            if (options.UseRegex())
            {
                search = searchText.ToUpper();
            }
        }

        // Only Whole uses the compiled regex. Contains, StartsWith and EndsWith compare against
        // the pattern string as literal text even in regex mode.
        switch (options.GetMatchMode())
        {
            case MatchMode.Contains:
                return !(text.IndexOf(search) == -1);
            case MatchMode.StartsWith:
                return text.StartsWith(search);
            case MatchMode.EndsWith:
                return text.EndsWith(search);
            case MatchMode.Whole:
                if (options.UseRegex())
                {
                    return regex.IsMatch(text);
                }

                // A wildcard comparer result of 0 signals a match; without wildcards the texts
                // must be equal.
                return hasWildcards ? TextComparer.CompareWildcard(searchText, text, !options.MatchCase()) == 0 : text == searchText;
        }

        return false;
    }

    /// <summary>
    /// Numbers and dates are compared numerically when the search value has a matching numeric
    /// form; all other combinations fall back to comparing the cell's text.
    /// </summary>
    private bool MatchValue(FieldValue cell)
    {
        DataType type;
        double number;
        type = cell.GetDataType();
        switch (type)
        {
            case DataType.DateTime:
                if (isDate)
                {
                    // The tolerance is Double.Epsilon, the smallest positive double, so the
                    // serials must be practically equal.
                    return Math.Abs(cell.GetNumber() - searchNumber) <= Double.Epsilon;
                }

                return MatchText(cell.GetText(), true);
            case DataType.Number:
                if (!isNumber)
                {
                    return MatchText(cell.GetText(), true);
                }

                // Partial modes compare the number's string form. For example, cell 12.5 with
                // Contains and search 2 gives "12.5", which contains "2" and matches.
                if (options.GetMatchMode() != MatchMode.Whole)
                {
                    number = cell.GetNumber();
                    return MatchText(number.ToString(), true);
                }

                // In Whole mode an int search of 3 matches a cell holding 3.0, since both become
                // the double 3.
                return Math.Abs(cell.GetNumber() - searchNumber) <= Double.Epsilon;
            default:
                return MatchText(cell.GetText(), true);
        }
    }
}
