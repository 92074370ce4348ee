/*
 * Finds a cell by its text, walking agow block by block (index i) and, within each block, cell by
 * cell (index j). When a starting cell is given, TryFindRange turns its row and column into a
 * block index and a cell position, and the scan resumes just past that cell. With no starting
 * cell, forward scans begin at block 0 and backward scans at the last block. Each method returns
 * the first cell that passes its filter and test, or null. The bounded variants stop as soon as a
 * block's Row leaves the range, so they treat blocks as ordered by row.
 */
using System.Collections;

internal partial class CellGrid : IEnumerable
{
    public CellValue8 FindContaining(string A_0, CellValue8 A_1)
    {
        // Upper-casing the search text here, and the formula text at each comparison, makes the
        // substring test case-insensitive.
        A_0 = A_0.ToUpper();
        int num = 0;
        int num2 = -1;
        if (A_1 != null)
        {
            // The start cell itself is never examined. If it sits at block 3, position 2, the loop
            // below begins at block 3, position 3 (num2 + 1), and later blocks start at 0.
            agow.TryFindRange(A_1.Row(), A_1.Column(), out num, out num2);
        }
        for (int i = num; i < agow.Count; i++)
        {
            CellInfo4 @object = agow.GetBlock(i);
            for (int j = (i == num) ? (num2 + 1) : 0; j < @object.CellCount(); j++)
            {
                CellValue8 spr = @object.GetCell(j);
                // Only cells holding a formula are searched, and the test runs against Formula2
                // rather than the displayed text.
                if (!spr.HasFormula())
                {
                    continue;
                }
                string text = spr.Formula2();
                // This is a substring match, so an empty search string matches the first formula
                // cell with non-null text.
                if (text != null && text.ToUpper().IndexOf(A_0) != -1)
                {
                    return spr;
                }
            }
        }
        return null;
    }

    public CellValue8 FindMatching(string A_0, CellValue8 A_1)
    {
        int num = 0;
        int num2 = -1;
        if (A_1 != null)
        {
            agow.TryFindRange(A_1.Row(), A_1.Column(), out num, out num2);
        }
        // A '?' or '*' anywhere in the search text switches from exact equality to wildcard
        // comparison.
        bool hasWildcard = A_0.IndexOfAny(new char[2] { '?', '*' }) != -1;
        for (int i = num; i < agow.Count; i++)
        {
            CellInfo4 @object = agow.GetBlock(i);
            for (int j = (i == num) ? (num2 + 1) : 0; j < @object.CellCount(); j++)
            {
                CellValue8 spr = @object.GetCell(j);
                // Only string-kind cells are compared, using their FormatText.
                if (spr.GetValueKind2() != CellKind4.String)
                {
                    continue;
                }
                string text = spr.FormatText();
                // A wildcard match is a CompareWildcardOrder result of 0. The false passed here is
                // the same value FindByOptions passes when MatchCase is set.
                if (hasWildcard ? (SpreadsheetTextHelpers.CompareWildcardOrder(A_0, text, false) == 0) : (text == A_0))
                {
                    return spr;
                }
            }
        }
        return null;
    }

    public CellValue8 FindInBounds(string A_0, CellValue8 A_1, CellRange4 A_2)
    {
        int num = 0;
        int num2 = -1;
        if (A_1 != null)
        {
            agow.TryFindRange(A_1.Row(), A_1.Column(), out num, out num2);
        }
        for (int i = num; i < agow.Count; i++)
        {
            CellInfo4 @object = agow.GetBlock(i);
            // The first block whose row lies below LastRow ends the whole search with null.
            if (@object.Row > A_2.LastRow)
            {
                return null;
            }
            // Blocks above FirstRow are skipped, but the scan goes on to later blocks.
            if (@object.Row < A_2.FirstRow)
            {
                continue;
            }
            for (int j = (i == num) ? (num2 + 1) : 0; j < @object.CellCount(); j++)
            {
                CellValue8 spr = @object.GetCell(j);
                // Cells outside the column span or not of string kind are skipped. The match that
                // follows is exact, with no wildcard handling.
                if (spr.Column() < A_2.FirstColumn || spr.Column() > A_2.LastColumn || spr.GetValueKind2() != CellKind4.String)
                {
                    continue;
                }
                string text = spr.FormatText();
                if (text == A_0)
                {
                    return spr;
                }
            }
        }
        return null;
    }

    public CellValue8 FindInBoundsBackward(string A_0, CellValue8 A_1, CellRange4 A_2, bool A_3)
    {
        // A false flag runs the forward search instead.
        if (!A_3)
        {
            return FindInBounds(A_0, A_1, A_2);
        }
        // With no starting cell, the backward scan starts from the last block.
        int num = agow.Count - 1;
        int num2 = -1;
        bool fromCell = A_1 != null;
        if (fromCell)
        {
            agow.TryFindRange(A_1.Row(), A_1.Column(), out num, out num2);
        }
        for (int i = num; i >= 0; i--)
        {
            CellInfo4 @object = agow.GetBlock(i);
            // Moving upward, the first block above FirstRow ends the search.
            if (@object.Row < A_2.FirstRow)
            {
                return null;
            }
            if (@object.Row > A_2.LastRow)
            {
                continue;
            }
            // In the start block the scan begins at num2 - 1, which skips the start cell. If that
            // cell is at position 0, j starts at -1 and the block is passed over. Other blocks
            // begin at their last cell.
            for (int j = (fromCell && i == num) ? (num2 - 1) : (@object.CellCount() - 1); j >= 0; j--)
            {
                CellValue8 spr = @object.GetCell(j);
                if (spr.Column() < A_2.FirstColumn || spr.Column() > A_2.LastColumn || spr.GetValueKind2() != CellKind4.String)
                {
                    continue;
                }
                string text = spr.FormatText();
                if (text == A_0)
                {
                    return spr;
                }
            }
        }
        return null;
    }

    public CellValue8 FindLastMatching(string A_0, CellValue8 A_1, bool A_2)
    {
        // A false flag delegates to FindMatching, which honours wildcards. The backward branch
        // below uses plain equality only.
        if (!A_2)
        {
            return FindMatching(A_0, A_1);
        }
        int num = agow.Count - 1;
        int num2 = -1;
        bool fromCell = A_1 != null;
        if (fromCell)
        {
            agow.TryFindRange(A_1.Row(), A_1.Column(), out num, out num2);
        }
        for (int i = num; i >= 0; i--)
        {
            CellInfo4 @object = agow.GetBlock(i);
            // Same start rule as the backward bounded search: the position just before the start
            // cell, or the block's last cell.
            for (int j = (fromCell && i == num) ? (num2 - 1) : (@object.CellCount() - 1); j >= 0; j--)
            {
                CellValue8 spr = @object.GetCell(j);
                if (spr.GetValueKind2() != CellKind4.String)
                {
                    continue;
                }
                string text = spr.FormatText();
                if (text == A_0)
                {
                    return spr;
                }
            }
        }
        return null;
    }

    public CellValue8 FindByOptions(string A_0, CellValue8 A_1, SearchOptions A_2)
    {
        int num = 0;
        int num2 = -1;
        // Without MatchCase the pattern is upper-cased once, and the cell text is upper-cased at
        // each comparison.
        if (!A_2.MatchCase())
        {
            A_0 = A_0.ToUpper();
        }
        // Upper-casing leaves '?' and '*' unchanged, so checking for wildcards after it gives the
        // same answer.
        bool hasWildcard = A_0.IndexOfAny(new char[2] { '?', '*' }) != -1;
        if (A_1 != null)
        {
            agow.TryFindRange(A_1.Row(), A_1.Column(), out num, out num2);
        }
        for (int i = num; i < agow.Count; i++)
        {
            CellInfo4 @object = agow.GetBlock(i);
            for (int j = (i == num) ? (num2 + 1) : 0; j < @object.CellCount(); j++)
            {
                CellValue8 spr = @object.GetCell(j);
                if (spr.GetValueKind2() != CellKind4.String)
                {
                    continue;
                }
                bool found;
                if (hasWildcard)
                {
                    // The ignore-case argument is the inverse of MatchCase.
                    found = SpreadsheetTextHelpers.CompareWildcardOrder(A_0, spr.FormatText(), !A_2.MatchCase()) == 0;
                }
                else if (A_2.MatchCase())
                {
                    found = spr.FormatText() == A_0;
                }
                else
                {
                    // Both sides are upper-cased, so "abc" matches a cell showing "ABC".
                    found = spr.FormatText().ToUpper() == A_0;
                }
                if (found)
                {
                    return spr;
                }
            }
        }
        return null;
    }

    public CellValue8 FindStartsWith(string A_0, CellValue8 A_1)
    {
        int num = 0;
        int num2 = -1;
        if (A_1 != null)
        {
            agow.TryFindRange(A_1.Row(), A_1.Column(), out num, out num2);
        }
        for (int i = num; i < agow.Count; i++)
        {
            CellInfo4 @object = agow.GetBlock(i);
            for (int j = (i == num) ? (num2 + 1) : 0; j < @object.CellCount(); j++)
            {
                CellValue8 spr = @object.GetCell(j);
                // No value-kind filter is applied, so every cell's FormatText is tested.
                // StartsWith(string) compares using the current culture.
                if (spr.FormatText().StartsWith(A_0))
                {
                    return spr;
                }
            }
        }
        return null;
    }

    public CellValue8 FindEndsWith(string A_0, CellValue8 A_1)
    {
        int num = 0;
        int num2 = -1;
        if (A_1 != null)
        {
            agow.TryFindRange(A_1.Row(), A_1.Column(), out num, out num2);
        }
        for (int i = num; i < agow.Count; i++)
        {
            CellInfo4 @object = agow.GetBlock(i);
            for (int j = (i == num) ? (num2 + 1) : 0; j < @object.CellCount(); j++)
            {
                CellValue8 spr = @object.GetCell(j);
                // Like FindStartsWith, this checks every cell regardless of kind, with a
                // culture-sensitive EndsWith.
                if (spr.FormatText().EndsWith(A_0))
                {
                    return spr;
                }
            }
        }
        return null;
    }

    public CellValue8 FindFromStart(string A_0, CellValue8 A_1)
    {
        // All the work is done by SearchCells, called with false.
        return SearchCells(A_0, A_1, false);
    }

    public CellValue8 FindInBoundsIgnoreCase(string A_0, CellValue8 A_1, bool A_2, CellRange4 A_3)
    {
        // A false A_2 means case-insensitive: both the pattern and each cell's text are
        // upper-cased before the substring test.
        if (!A_2)
        {
            A_0 = A_0.ToUpper();
        }
        int num = 0;
        int num2 = -1;
        if (A_1 != null)
        {
            agow.TryFindRange(A_1.Row(), A_1.Column(), out num, out num2);
        }
        for (int i = num; i < agow.Count; i++)
        {
            CellInfo4 @object = agow.GetBlock(i);
            // The row bounds work as in FindInBounds: blocks past LastRow end the search, and
            // blocks before FirstRow are skipped.
            if (@object.Row > A_3.LastRow)
            {
                return null;
            }
            if (@object.Row < A_3.FirstRow)
            {
                continue;
            }
            for (int j = (i == num) ? (num2 + 1) : 0; j < @object.CellCount(); j++)
            {
                CellValue8 spr = @object.GetCell(j);
                // Only the column span is filtered here; cells of any value kind are searched.
                if (spr.Column() < A_3.FirstColumn || spr.Column() > A_3.LastColumn)
                {
                    continue;
                }
                string text = spr.FormatText();
                if (!A_2)
                {
                    text = text.ToUpper();
                }
                // A substring match, so the text "TOTAL" is found inside a cell showing "Grand
                // total" when case is ignored.
                if (text.IndexOf(A_0) != -1)
                {
                    return spr;
                }
            }
        }
        return null;
    }
}
