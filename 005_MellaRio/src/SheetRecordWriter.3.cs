/*
 * Inserts a total row for each run of rows sharing the same text in one column, plus a grand total
 * row, into a block of worksheet rows. WriteRange is the entry point: it stores its arguments in
 * fields, picks or inserts a label column, turns the aggregated column offsets into absolute
 * indexes, and drops page breaks inside the block. It can also strip earlier totals and outline
 * levels before calling WriteBelow (totals under groups, scanned top-down) or WriteAbove (totals
 * over groups, scanned bottom-up). These methods share the _row cursor and the _range bounds,
 * which change as rows are inserted or deleted, so WriteRange has to set them first.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class SheetRecordWriter
{
    /// <summary>
    /// Bounds of the block being processed; LastRow is moved as rows are inserted or deleted so the
    /// loops keep covering the same data.
    /// </summary>
    private CellBounds _range;
    private AggregateFunction _function;
    /// <summary>
    /// After WriteRange these are absolute column indexes (the caller's array is changed in place);
    /// _columnNames holds the matching column letters at the same positions.
    /// </summary>
    private int[] _columns;
    /// <summary>
    /// _groupRows starts true and is cleared in WriteRange when FindLabelColumn reports a column
    /// beyond groupBy; when false, no outline grouping is applied.
    /// </summary>
    private bool _replace, _pageBreaks, _summaryBelow, _groupRows;
    /// <summary>
    /// Row cursor shared by WriteRange, RemoveSubtotalRows, WriteBelow and WriteAbove; each resets
    /// it at the start of its own loop.
    /// </summary>
    private int _row;
    private int _groupColumn;
    private Worksheet2 _sheet;
    private ChannelBank _rows;
    /// <summary>
    /// Column that receives the group label plus total label; it differs from the group column when
    /// that column is itself aggregated.
    /// </summary>
    private int _labelColumn;
    private string[] _columnNames;
    private string _totalLabel;
    private string _grandTotalLabel;

    /// <summary>
    /// Both labels get provisional values here; WriteRange overwrites them for the chosen function.
    /// </summary>
    internal SheetRecordWriter(Worksheet2 sheet)
    {
        int offset = 14;
        string CalculatedCol = RecordTableEnumerator.recordTable("", offset);
        _totalLabel = CalculatedCol;
        string str2 = RecordTableEnumerator.recordTable("", offset);
        _grandTotalLabel = str2;
        _sheet = sheet;
        _rows = sheet.GetRows();
        _groupRows = true;
    }

    internal void WriteRange(CellBounds range, int groupBy, AggregateFunction function, int[] columns, bool replace, bool pageBreaks, bool summaryBelow)
    {
        _range = range;
        _groupColumn = groupBy;
        _function = function;
        _columns = columns;
        _replace = replace;
        _pageBreaks = pageBreaks;
        _summaryBelow = summaryBelow;
        // The total label depends on the aggregate function and the workbook culture; the grand
        // total label prepends a prefix from RecordTableEnumerator to it.
        _totalLabel = TextConverter.GetTotalLabel(function, _sheet.GetWorkbook().GetSettings().GetCulture());
        _grandTotalLabel = RecordTableEnumerator.recordTable("", 12) + _totalLabel;
        _labelColumn = range.FirstColumn + groupBy;

        // If the group column is one of the aggregated columns, its cells will receive formulas,
        // so the label has to go somewhere else.
        bool found = false;
        for (int i = columns.Length - 1; i >= 0; i--)
        {
            if (columns[i] == groupBy)
                found = true;
        }
        if (found)
        {
            found = false;
            // Searches leftward from the column before groupBy for the nearest column not in
            // columns; e.g. groupBy 2 and columns {1,2}: col 1 is rejected, col 0 is chosen.
            for (int col = groupBy - 1; col >= 0; col--)
            {
                found = true;
                for (int i = columns.Length - 1; i >= 0; i--)
                {
                    if (columns[i] == col)
                    {
                        found = false;
                        break;
                    }
                }
                if (found)
                {
                    _labelColumn = range.FirstColumn + col;
                    break;
                }
            }
            // With no free column on the left (including groupBy 0), a new column is inserted at
            // the block's left edge for labels, and the bounds move right by one so the offsets
            // still hit the same data.
            if (!found)
            {
                _labelColumn = range.FirstColumn;
                _sheet.InsertColumn(range.FirstColumn);
                range.FirstColumn = range.FirstColumn + 1;
                range.LastColumn = range.LastColumn + 1;
            }
        }

        // Offsets are relative to range.FirstColumn; e.g. FirstColumn 3 and offset 1 give absolute
        // column 4, whose letter is used in every formula for that column.
        _columnNames = new string[columns.Length];
        for (int i = 0; i < columns.Length; i++)
        {
            _columnNames[i] = DateConverter.ToColumnLetter(columns[i] + range.FirstColumn);
            columns[i] += range.FirstColumn;
        }

        // Page breaks inside the block are removed; new ones are added after the totals are
        // written.
        for (_row = range.FirstRow; _row <= range.LastRow; _row++)
        {
            int breakIndex = _sheet.GetPageBreaks().IndexOf(_row + 1);
            if (breakIndex != -1)
                _sheet.GetPageBreaks().RemoveAt(breakIndex);
        }

        _groupColumn = range.FirstColumn + groupBy;
        // Replace mode flattens outline levels and deletes rows whose aggregated cells hold a
        // formula with the total prefix.
        if (replace)
        {
            bool ungrouped = false;
            for (_row = range.FirstRow; _row <= range.LastRow; _row++)
            {
                ChannelGroup row = _rows.GetRow(_row, true, false);
                if (row == null)
                    continue;
                if (row.GetOutlineLevel() != 0)
                {
                    row.SetOutlineLevel((byte)0);
                    ungrouped = true;
                }
                for (int i = 0; i < columns.Length; i++)
                {
                    CellRecord3 cell = row.GetCell(columns[i]);
                    if (cell != null && cell.HasFormula() && cell.GetFormula().StartsWith(RecordTableEnumerator.recordTable("", 12)))
                    {
                        // The post-decrement deletes the current row and steps back, so the loop
                        // increment revisits the same index, which now holds the row that moved
                        // up; LastRow shrinks to match.
                        _sheet.DeleteRow(_row--);
                        range.LastRow = range.LastRow - 1;
                        break;
                    }
                }
            }
            // The sheet's maximum outline level is set to the highest level found among rows
            // within the block.
            if (ungrouped)
            {
                int level = 0;
                for (int i = 0; i < _rows.Count; i++)
                {
                    ChannelGroup row = _rows.GetByIndex(i);
                    if (row.RowIndex < range.FirstRow)
                        continue;
                    if (row.RowIndex > range.LastRow)
                        break;
                    if (row.GetOutlineLevel() > level)
                        level = row.GetOutlineLevel();
                }
                _sheet.SetMaxOutlineLevel((byte)level);
            }
        }
        else
        {
            // Without replace, placement follows the existing data: a total formula on the block's
            // first row puts totals above groups. Only this local copy is changed; the
            // _summaryBelow field keeps the caller's value, which WriteAbove reads.
            summaryBelow = !HasSubtotal(range.FirstRow);
            for (int i = 0; i < _rows.Count; i++)
            {
                ChannelGroup row = _rows.GetByIndex(i);
                if (row.RowIndex < range.FirstRow)
                    continue;
                if (row.RowIndex > range.LastRow)
                    break;
                int column = FindLabelColumn(row);
                if (column != -1 && column > groupBy)
                    _groupRows = false;
            }
        }

        if (summaryBelow)
        {
            WriteBelow();
            return;
        }
        WriteAbove();
    }

    /// <summary>
    /// Walks the block's columns left to right, remembering the last non-blank cell without a
    /// formula. On reaching a formula with the prefix it returns that column, or -1 if none came
    /// before; without such a formula the result is -1.
    /// </summary>
    private int FindLabelColumn(ChannelGroup row)
    {
        int column = -1;
        for (int index = _range.FirstColumn; index <= _range.LastColumn; index++)
        {
            CellRecord3 cell = row.GetCell(index);
            if (cell == null || cell.IsBlank())
                continue;
            if (!cell.HasFormula())
                column = index;
            else if (cell.GetFormula().StartsWith(RecordTableEnumerator.recordTable("", 5)))
                return column;
        }
        return -1;
    }

    /// <summary>
    /// True when any cell of this row within the block's columns has a formula starting with the
    /// prefix; WriteBelow uses it to spot existing total rows.
    /// </summary>
    private bool HasSubtotal(ChannelGroup row)
    {
        for (int index = _range.FirstColumn; index <= _range.LastColumn; index++)
        {
            CellRecord3 cell = row.GetCell(index);
            if (cell != null && cell.HasFormula() && cell.GetFormula().StartsWith(RecordTableEnumerator.recordTable("", 6)))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Index overload: a row the collection does not return yields false; RemoveSubtotalRows and
    /// WriteRange use it.
    /// </summary>
    private bool HasSubtotal(int rowIndex)
    {
        ChannelGroup row = _sheet.GetRows().GetRow(rowIndex, true, false);
        if (row == null)
            return false;
        for (int index = _range.FirstColumn; index <= _range.LastColumn; index++)
        {
            CellRecord3 cell = row.GetCell(index);
            if (cell != null && cell.HasFormula() && cell.GetFormula().StartsWith(RecordTableEnumerator.recordTable("", 3)))
                return true;
        }
        return false;
    }

    private void RemoveSubtotalRows()
    {
        // Scans bottom-up, so a deletion only shifts rows that were already visited.
        for (_row = _range.LastRow; _row >= _range.FirstRow; _row--)
        {
            if (HasSubtotal(_row))
            {
                _sheet.DeleteRow(_row);
                _range.LastRow = _range.LastRow - 1;
            }
        }
    }

    private void WriteBelow()
    {
        // Scans top-down and treats each run of equal group text (compared case-insensitively) as
        // one group. A total row goes under a run when the text changes, a blank or existing total
        // row follows, or the block ends; a grand total row follows at the end.
        bool finished = false;
        string label = "";
        int groupStart = -1;
        // For the seven functions IsSupportedKind accepts, total cells get their number format
        // cleared instead of keeping the format of the cell they land in.
        bool resetFormat = IsSupportedKind(_function);
        int functionNumber = TextConverter.GetFunctionNumber(_function);
        string prefix = string.Concat(RecordTableEnumerator.recordTable("", 3), functionNumber, RecordTableEnumerator.recordTable("", 3));
        CellRecord3 labelCell = null;
        CellStyle3 style = new CellStyle3(_sheet.GetWorkbook());
        style.GetFont().SetBold(true);
        style.SetIncludeFont(true);
        // One bold style is registered, and its index is shared by every label cell written here.
        int xfIndex = _sheet.GetWorkbook().AddStyle(style);

        if (_replace)
            RemoveSubtotalRows();

        int count = 0;
        int[] styles = null;
        for (_row = _range.FirstRow; _row <= _range.LastRow; _row++)
        {
            count = 0;
            ChannelGroup row = _rows.GetRow(_row, true, false);
            if (row == null)
                continue;
            bool isTotal = HasSubtotal(row);
            string text = "";
            if (!isTotal)
            {
                CellRecord3 cell = row.GetCell(_groupColumn);
                // Percentage-kind cells count as blank, so they never start or extend a group.
                if (cell != null && cell.GetValueKind() != ValueKind6.Percentage)
                    text = cell.Text();
                // A blank cell with no open group is skipped; with an open group it falls through
                // and closes that group.
                if (text == "")
                {
                    if (groupStart == -1 || label == "")
                        continue;
                }
                else if (groupStart == -1)
                {
                    label = text;
                    groupStart = _row;
                    continue;
                }
                else if (string.Compare(text, label, true) == 0)
                {
                    label = text;
                    continue;
                }
            }

            // Inserting at _row pushes the current row down, so the new row sits right under the
            // group. References are 1-based: group rows 2..4 with the change at row 5 give a range
            // over rows 3:5.
            if (label != "" && groupStart != -1)
            {
                _sheet.InsertRow(_row);
                _range.LastRow = _range.LastRow + 1;
                for (int i = 0; i < _columns.Length; i++)
                {
                    StringBuilder formula = new StringBuilder(prefix);
                    formula.Append(_columnNames[i]);
                    formula.Append(groupStart + 1);
                    formula.Append(':');
                    formula.Append(_columnNames[i]);
                    formula.Append(_row);
                    formula.Append(')');
                    CellRecord3 totalCell = _sheet.GetCell(_row, _columns[i], false);
                    totalCell.SetFormula(formula.ToString());
                    ResetNumberFormat(resetFormat, totalCell);
                }
                labelCell = _sheet.GetCell(_row, _labelColumn, false);
                labelCell.SetStringValue(label + RecordTableEnumerator.recordTable("", 3) + _totalLabel);
                labelCell.SetStyleIndex(xfIndex);
                // Outline grouping is applied only when the group has at least one row above its
                // total.
                if (_groupRows && groupStart < _row)
                    _sheet.GroupRows(groupStart, _row - 1, false);
                if (_pageBreaks)
                    _sheet.GetPageBreaks().Add(_row + 1, 0);
                label = text;
                // Steps onto the current row, which the insert moved down by one.
                _row++;
            }

            // A data row that closed a group starts the next one; a blank row leaves groupStart as
            // it was.
            if (!isTotal)
            {
                if (text != "")
                    groupStart = _row;
                continue;
            }

            // At an existing total row, the cell format indexes from the row above are kept for
            // the grand total, and the run of consecutive total rows is counted.
            styles = new int[_columns.Length];
            for (int i = 0; i < _columns.Length; i++)
                styles[i] = _sheet.FindCell(_row - 1, _columns[i]).FoundIndex;
            count = 1;
            _row++;
            while (_row <= _range.LastRow)
            {
                ChannelGroup next = _rows.GetRow(_row, true, false);
                if (next == null || !HasSubtotal(next))
                    break;
                count++;
                _row++;
            }
            // More data follows the run: stepping back makes the loop increment land on the first
            // row after it, and no group is open.
            if (_row <= _range.LastRow)
            {
                _row--;
                groupStart = -1;
                continue;
            }
            // The run of total rows reaches the end of the block, so the cursor moves back by half
            // its length; e.g. 3 rows move it back 1. The grand total range uses the same count/2.
            finished = true;
            _row -= count / 2;
            break;
        }

        // The loop ran past the block with a group still open, so that group's total goes in a new
        // row just after the block.
        if (!finished && groupStart != -1)
        {
            _sheet.InsertRows(_row, 1);
            labelCell = _sheet.GetCell(_row, _labelColumn, false);
            labelCell.SetStringValue(label + RecordTableEnumerator.recordTable("", 3) + _totalLabel);
            labelCell.SetStyleIndex(xfIndex);
            if (_groupRows)
                _sheet.GroupRows(groupStart, _row - 1, false);
            for (int i = 0; i < _columns.Length; i++)
            {
                StringBuilder formula = new StringBuilder(prefix);
                formula.Append(_columnNames[i]);
                formula.Append(groupStart + 1);
                formula.Append(':');
                formula.Append(_columnNames[i]);
                formula.Append(_row);
                formula.Append(')');
                CellRecord3 totalCell = _sheet.GetCell(_row, _columns[i], false);
                totalCell.SetFormula(formula.ToString());
                ResetNumberFormat(resetFormat, totalCell);
            }
            _row++;
        }

        // The grand total spans from the block's first row to the row before it, less count/2 when
        // trailing total rows were found.
        _sheet.InsertRows(_row, 1);
        labelCell = _sheet.GetCell(_row, _labelColumn, false);
        labelCell.SetStringValue(_grandTotalLabel);
        labelCell.SetStyleIndex(xfIndex);
        for (int i = 0; i < _columns.Length; i++)
        {
            StringBuilder formula = new StringBuilder(prefix);
            formula.Append(_columnNames[i]);
            formula.Append(_range.FirstRow + 1);
            formula.Append(':');
            formula.Append(_columnNames[i]);
            formula.Append(_row - count / 2 - 1);
            formula.Append(')');
            CellRecord3 totalCell = _sheet.GetCell(_row, _columns[i], false);
            totalCell.SetFormula(formula.ToString());
            ResetNumberFormat(resetFormat, totalCell);
            if (styles != null)
                totalCell.FoundIndex = styles[i];
        }
        // The whole block is outlined only when no trailing total rows were found.
        if (_groupRows && !finished)
            _sheet.GroupRows(_range.FirstRow, _row - 1, false);
        _sheet.GetPageBreaks().Add(_row + 1, 0);
    }

    private void WriteAbove()
    {
        // Inserts each total row directly above the group it sums while scanning bottom-up, so an
        // insert only moves rows already visited.
        bool finished = false;
        int groupEnd = -1;
        string label = "";
        int groupStart = -1;
        int functionNumber = TextConverter.GetFunctionNumber(_function);
        string prefix = string.Concat(RecordTableEnumerator.recordTable("", 1), functionNumber, RecordTableEnumerator.recordTable("", 1));
        CellRecord3 labelCell = null;
        CellStyle3 style = new CellStyle3(_sheet.GetWorkbook());
        style.GetFont().SetBold(true);
        style.SetIncludeFont(true);
        int xfIndex = _sheet.GetWorkbook().AddStyle(style);

        for (_row = _range.LastRow; _row >= _range.FirstRow; _row--)
        {
            CellRecord3 cell = _sheet.GetRows().GetCell(_row, _groupColumn, true, false, false);
            if (cell == null || cell.GetValueKind() == ValueKind6.Percentage)
                continue;
            string text = cell.Text();
            if (groupStart == -1)
            {
                label = text;
                // groupStart holds the bottom row of the current group, counting from 0.
                groupStart = _row < _range.LastRow ? _range.LastRow : _row;
                continue;
            }
            if (text == label)
                continue;
            // Without replace, rows that already carry a total formula are passed over; the first
            // one met is kept in groupEnd so the new outline starts below it.
            if (!_replace)
            {
                ChannelGroup row = _sheet.GetRows().GetRow(_row, true, false);
                bool isTotal = false;
                for (int i = 0; i < _columns.Length; i++)
                {
                    CellRecord3 totalCell = row.GetCell(_columns[i]);
                    if (totalCell != null && totalCell.HasFormula() && totalCell.GetFormula().StartsWith(RecordTableEnumerator.recordTable("", 1)))
                    {
                        isTotal = true;
                        break;
                    }
                }
                if (isTotal)
                {
                    if (groupEnd == -1)
                        groupEnd = _row;
                    // If totals go above and this existing total sits on the block's first row,
                    // the open group is closed here and the scan ends.
                    if (_summaryBelow || _row != _range.FirstRow)
                        continue;
                    finished = true;
                }
            }

            // The new row goes just below the differing row, above the group, so the group's
            // bottom moves down one. E.g. group rows 3..6 under row 2: totalRow 3, the group
            // becomes 4..7, and the formula covers 5:8.
            int totalRow = _row + 1;
            groupStart++;
            _sheet.InsertRow(totalRow);
            _range.LastRow = _range.LastRow + 1;
            for (int i = 0; i < _columns.Length; i++)
            {
                StringBuilder formula = new StringBuilder(prefix);
                formula.Append(_columnNames[i]);
                formula.Append(totalRow + 2);
                formula.Append(':');
                formula.Append(_columnNames[i]);
                formula.Append(groupStart + 1);
                formula.Append(')');
                _sheet.GetCell(totalRow, _columns[i], false).SetFormula(formula.ToString());
            }
            labelCell = _sheet.GetCell(totalRow, _labelColumn, false);
            labelCell.SetStringValue(label + RecordTableEnumerator.recordTable("", 1) + _totalLabel);
            labelCell.SetStyleIndex(xfIndex);
            if (_groupRows)
            {
                // When an existing total was found inside the group, the outline starts after it;
                // the +2 allows for the row just inserted.
                if (groupEnd == -1)
                    _sheet.GroupRows(totalRow + 1, groupStart, false);
                else
                    _sheet.GroupRows(groupEnd + 2, groupStart, false);
            }
            groupEnd = -1;
            if (_pageBreaks && !finished)
                _sheet.GetPageBreaks().Add(groupStart + 1, 0);
            label = text;
            // The current row becomes the bottom of the next group upward.
            groupStart = _row;
            if (finished)
                break;
        }

        // The loop leaves _row at FirstRow-1, or at the finishing row; one more gives the slot for
        // the topmost group's total.
        _row++;
        if (!finished)
        {
            groupStart++;
            _sheet.InsertRows(_row, 1);
            _range.LastRow = _range.LastRow + 1;
            labelCell = _sheet.GetCell(_row, _labelColumn, false);
            labelCell.SetStringValue(label + RecordTableEnumerator.recordTable("", 1) + _totalLabel);
            labelCell.SetStyleIndex(xfIndex);
            if (_groupRows)
                _sheet.GroupRows(_row + 1, groupStart, false);
            for (int i = 0; i < _columns.Length; i++)
            {
                StringBuilder formula = new StringBuilder(prefix);
                formula.Append(_columnNames[i]);
                formula.Append(_row + 2);
                formula.Append(':');
                formula.Append(_columnNames[i]);
                formula.Append(groupStart + 1);
                formula.Append(')');
                _sheet.GetCell(_row, _columns[i], false).SetFormula(formula.ToString());
            }
            // In replace mode a grand total row is inserted above that top total, with references
            // from FirstRow+2 to LastRow+1.
            if (_replace)
            {
                _sheet.InsertRows(_row, 1);
                _range.LastRow = _range.LastRow + 1;
                labelCell = _sheet.GetCell(_row, _labelColumn, false);
                labelCell.SetStringValue(_grandTotalLabel);
                labelCell.SetStyleIndex(xfIndex);
                for (int i = 0; i < _columns.Length; i++)
                {
                    StringBuilder formula = new StringBuilder(prefix);
                    formula.Append(_columnNames[i]);
                    formula.Append(_range.FirstRow + 2);
                    formula.Append(':');
                    formula.Append(_columnNames[i]);
                    formula.Append(_range.LastRow + 1);
                    formula.Append(')');
                    _sheet.GetCell(_row, _columns[i], false).SetFormula(formula.ToString());
                }
            }
        }
        // Outlines every row of the block below its first row.
        if (_groupRows)
            _sheet.GroupRows(_range.FirstRow + 1, _range.LastRow, false);
        _sheet.GetPageBreaks().Add(groupStart + 1, 0);
    }

    /// <summary>
    /// When reset is true, takes a style record from the cell, sets number format index 0 with no
    /// format string, and attaches it back; otherwise the cell is left unchanged.
    /// </summary>
    private void ResetNumberFormat(bool reset, CellRecord3 cell)
    {
        if (!reset)
            return;
        CellStyle3 style = cell.CreateRecord();
        style.SetNumberFormatIndex(0);
        style.SetNumberFormat((string)null);
        cell.AttachRecord(style);
    }

    /// <summary>
    /// True for seven functions; WriteBelow uses the result to decide whether total cells get their
    /// number format cleared.
    /// </summary>
    internal static bool IsSupportedKind(AggregateFunction function)
    {
        switch (function)
        {
            case AggregateFunction.Count:
            case AggregateFunction.Product:
            case AggregateFunction.CountNums:
            case AggregateFunction.StdDev:
            case AggregateFunction.StdDevp:
            case AggregateFunction.Var:
            case AggregateFunction.Varp:
                return true;
            default:
                return false;
        }
    }
}
