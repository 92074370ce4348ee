/*
 * Keeps a list of BorderEntry items, one for each column or row of a parsed area reference, and
 * gives each its own formula text and a cell position inside a one-row or one-column target range.
 * Populate is the main path: RangeBounds parses and resolves the area text, the entry count is
 * checked against the target range, entries are created, FillFormulas writes their formulas, and
 * ApplyRange places them. Load only rewrites formulas on entries that already exist. The two
 * CountMatching methods remove matching entries and return how many are left.
 */
using System;
using System.Collections;
using System.Text;

internal class AreaCollection : CollectionBase
{
    private ExportSession m_session;

    internal AreaCollection(ExportSession session, string strAreas, bool bByColumns, CellRange range)
    {
        m_session = session;
        Populate(strAreas, bByColumns, range);
    }

    internal AreaCollection(ExportSession session)
    {
        m_session = session;
    }

    /// <summary>
    /// Entry i goes to offset i along the range's single row or single column, so the entry count
    /// must equal the range length. For example, row 3, columns 1..4 puts four entries at (3,1) to
    /// (3,4).
    /// </summary>
    internal void ApplyRange(CellRange range)
    {
        int iCount = GetRangeLength(range);
        if (iCount != InnerList.Count)
            throw new FormulaException(ErrorCode2.WrongArguments, "");

        // A single-cell range also takes this branch, with a length of 1.
        if (range.FirstRow == range.LastRow)
        {
            for (int i = 0; i < iCount; i++)
            {
                BorderEntry entry = (BorderEntry)InnerList[i];
                entry.SetColumn(range.FirstColumn + i);
                entry.SetRow(range.FirstRow);
            }
            return;
        }

        if (range.FirstColumn != range.LastColumn)
            throw new FormulaException(ErrorCode2.WrongArguments, "");

        for (int i = 0; i < iCount; i++)
        {
            BorderEntry entry = (BorderEntry)InnerList[i];
            entry.SetColumn(range.FirstColumn);
            entry.SetRow(range.FirstRow + i);
        }
    }

    /// <summary>
    /// Any mismatch throws before InnerList is cleared, so the existing entries are kept when
    /// validation fails.
    /// </summary>
    internal void Populate(string strAreas, bool bByColumns, CellRange range)
    {
        RangeBounds bounds = new RangeBounds(Records);
        bounds.Parse(strAreas);
        bounds.Resolve();

        // This compares only the absolute flags of the first and last column (or row), because
        // FillFormulas writes both ends using the first end's flag.
        if (bByColumns)
        {
            if (bounds.FirstColumnAbsolute != bounds.LastColumnAbsolute)
                throw new FormulaException(ErrorCode2.WrongArguments, "");
        }
        else if (bounds.FirstRowAbsolute != bounds.LastRowAbsolute)
        {
            throw new FormulaException(ErrorCode2.WrongArguments, "");
        }

        int iCount = GetCount(bounds, bByColumns);
        if (iCount != GetRangeLength(range))
            throw new FormulaException(ErrorCode2.WrongArguments, "");

        InnerList.Clear();
        for (int i = 0; i < iCount; i++)
        {
            BorderEntry entry = new BorderEntry(this);
            InnerList.Add(entry);
        }

        FillFormulas(bounds, bByColumns);
        ApplyRange(range);
    }

    internal ExportSession Sheet
    {
        get { return m_session; }
    }

    public BorderEntry GetArea(int index)
    {
        return (BorderEntry)InnerList[index];
    }

    internal void AddArea(BorderEntry area)
    {
        InnerList.Add(area);
    }

    internal void RemoveArea(object area)
    {
        InnerList.Remove(area);
    }

    /// <summary>
    /// Both accessors walk the owner chain on every call, so they reflect the session's current
    /// owner.
    /// </summary>
    internal SheetContext3 Records
    {
        get { return m_session.GetOwner().GetSheetContext(); }
    }

    internal WorkbookContext4 Styles
    {
        get { return m_session.GetOwner().GetSheetContext().GetWorkbook().GetContext(); }
    }

    /// <summary>
    /// Both bounds are inclusive. For example, columns 2..5 give 4 entries.
    /// </summary>
    private int GetCount(RangeBounds bounds, bool bByColumns)
    {
        if (bByColumns)
            return bounds.LastColumn - bounds.FirstColumn + 1;
        return bounds.LastRow - bounds.FirstRow + 1;
    }

    /// <summary>
    /// Throws when the range is neither a single row nor a single column.
    /// </summary>
    private int GetRangeLength(CellRange range)
    {
        if (range.FirstRow == range.LastRow)
            return range.LastColumn - range.FirstColumn + 1;
        if (range.FirstColumn == range.LastColumn)
            return range.LastRow - range.FirstRow + 1;
        throw new FormulaException(ErrorCode2.WrongArguments, "");
    }

    /// <summary>
    /// Requires the existing entry count to match the new bounds; FillFormulas throws otherwise.
    /// </summary>
    internal void Load(string strAreas, bool bByColumns)
    {
        RangeBounds bounds = new RangeBounds(Records);
        bounds.Parse(strAreas);
        bounds.Resolve();
        FillFormulas(bounds, bByColumns);
    }

    private void FillFormulas(RangeBounds bounds, bool bByColumns)
    {
        int iCount = GetCount(bounds, bByColumns);
        if (iCount != InnerList.Count)
            throw new FormulaException(ErrorCode2.WrongArguments, "");

        // By columns, entry i covers rows FirstRow..LastRow in column FirstColumn+i. Otherwise,
        // entry i covers columns FirstColumn..LastColumn in row FirstRow+i.
        if (bByColumns)
        {
            for (int i = 0; i < iCount; i++)
            {
                string strFirst = GetCellName(bounds.FirstRow, bounds.FirstRowAbsolute, i + bounds.FirstColumn, bounds.FirstColumnAbsolute);
                string strLast = GetCellName(bounds.LastRow, bounds.LastRowAbsolute, i + bounds.FirstColumn, bounds.FirstColumnAbsolute);
                BorderEntry entry = (BorderEntry)InnerList[i];
                // Joins the sheet name, quoted only when the validator requires it, with the first
                // and last cell names.
                entry.SetFormula(string.Concat(QuoteSheetName(bounds.SheetName), "", strFirst, "", strLast));
            }
            return;
        }

        for (int i = 0; i < iCount; i++)
        {
            string strFirst = GetCellName(i + bounds.FirstRow, bounds.FirstRowAbsolute, bounds.FirstColumn, bounds.FirstColumnAbsolute);
            string strLast = GetCellName(i + bounds.FirstRow, bounds.FirstRowAbsolute, bounds.LastColumn, bounds.LastColumnAbsolute);
            BorderEntry entry = (BorderEntry)InnerList[i];
            entry.SetFormula(string.Concat(QuoteSheetName(bounds.SheetName), "", strFirst, "", strLast));
        }
    }

    private string QuoteSheetName(string strName)
    {
        if (NameValidator.NeedsQuotes(strName))
            return "" + strName + "";
        return strName;
    }

    private string GetCellName(int iRow, bool bRowAbsolute, int iColumn, bool bColumnAbsolute)
    {
        NameValidator.CheckCell(iRow, iColumn);
        // CheckCell validates the zero-based indexes first; the row is then shown one-based, so
        // row 0 is written as 1.
        iRow++;
        StringBuilder builder = new StringBuilder();
        if (bColumnAbsolute)
            builder.Append("");
        builder.Append(DateConverter.GetColumnName(iColumn));
        if (bRowAbsolute)
            builder.Append("");
        builder.Append(iRow.ToString());
        return builder.ToString();
    }

    internal int CountMatching(Workbook3 book, int iStart, int iCount, bool bIsRow)
    {
        for (int i = 0; i < InnerList.Count; i++)
        {
            BorderEntry entry = (BorderEntry)InnerList[i];
            if (entry.MatchesRange(book, iStart, iCount, bIsRow))
            {
                RemoveArea(entry);
                // Stepping back keeps the entry that moved into slot i after the removal from
                // being skipped.
                i--;
            }
        }
        return Count;
    }

    internal int CountMatchingCells(Workbook3 book, int iStart, int iCount, bool bIsRow)
    {
        for (int i = 0; i < InnerList.Count; i++)
        {
            BorderEntry entry = (BorderEntry)InnerList[i];
            if (entry.MatchesCells(book, iStart, iCount, bIsRow))
            {
                RemoveArea(entry);
                i--;
            }
        }
        return Count;
    }
}
