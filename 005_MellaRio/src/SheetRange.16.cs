/*
 * Outline grouping for the range across all sheets of the collection. Collapse and both expand
 * overloads cast each per-sheet range to XlsRange and forward the call, so they depend on
 * GetSheetRange yielding that concrete type; the grouping and group-lookup members throw
 * NotSupportedException.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Represents a set of cells on the worksheet.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Methods
    public void CollapseGroup(GroupByType groupBy)
    {
        for (int i = 0; i < m_worksheets.Count; i++)
            (GetSheetRange(i) as XlsRange).CollapseGroup(groupBy);
    }

    public void ExpandGroup(GroupByType groupBy)
    {
        for (int i = 0; i < m_worksheets.Count; i++)
            (GetSheetRange(i) as XlsRange).ExpandGroup(groupBy);
    }

    /// <summary>
    /// Same forwarding as the single-argument overload, also passing the flags unchanged to each
    /// sheet.
    /// </summary>
    public void ExpandGroup(GroupByType groupBy, ExpandCollapseFlags flags)
    {
        for (int i = 0; i < m_worksheets.Count; i++)
            (GetSheetRange(i) as XlsRange).ExpandGroup(groupBy, flags);
    }

    public IXLSRange GroupRange(GroupByType groupBy)
    {
        throw new NotSupportedException();
    }

    public IXLSRange FindRanges(GroupByType groupBy, bool flag)
    {
        throw new NotSupportedException();
    }

    public IXLSRange FindGroup(GroupByType groupBy)
    {
        throw new NotSupportedException();
    }
    #endregion
}
