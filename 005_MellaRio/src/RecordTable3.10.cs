/*
 * Searches the rows in agpr for a cell whose text matches a query, scanning row by row and cell by
 * cell and returning the first hit or null. A search can resume from a previous result: agpr.wdc
 * turns that cell's uax() and ube() into a row index and a position within the row, and the scan
 * starts just past it, or just before it for backward searches. The variants differ in which text
 * is compared (DisplayText2 or Text), whether only CellKind5.agrm cells count, and whether
 * matching is exact, substring, prefix, suffix or wildcard. They also differ in case handling, and
 * in whether a CellBounds window limits rows by akcz and cells by ube().
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class RecordTable3 : IEnumerable
{
    // Methods
    public Cell4 FindByName(string text, Cell4 after)
    {
        // Upper-casing the query once here, and each cell's text below, makes the substring test
        // ignore case; e.g. "ab" finds a cell showing "xAbc".
        text = text.ToUpper();
        int startRow = 0;
        // -1 makes the first scanned position 0 when there is no previous cell, since the inner
        // loop starts at startColumn + 1.
        int startColumn = -1;
        if (after != null)
        {
            // With a previous hit at position 3 of row 2, the scan resumes at position 4 of row 2
            // and then at position 0 of each later row, so feeding each result back in walks
            // through successive matches.
            this.agpr.wdc(after.uax(), after.ube(), out startRow, out startColumn);
        }
        for (int i = startRow; i < this.agpr.Count; i++)
        {
            CellRow row = this.agpr.wdd(i);
            // Only the starting row is offset; later rows are scanned from their first cell.
            for (int j = (i == startRow) ? (startColumn + 1) : 0; j < row.akdf(); j++)
            {
                Cell4 cell = row.akdj(j);
                // Cells without a value are skipped before DisplayText2 is read.
                if (!cell.HasCellValue())
                {
                    continue;
                }
                string str = cell.DisplayText2();
                // A null display text counts as no match rather than throwing.
                if ((str != null) && (str.ToUpper().IndexOf(text) != -1))
                {
                    return cell;
                }
            }
        }
        return null;
    }

    public Cell4 FindByPattern(string text, Cell4 after)
    {
        int startRow = 0;
        int startColumn = -1;
        if (after != null)
        {
            this.agpr.wdc(after.uax(), after.ube(), out startRow, out startColumn);
        }
        // Wildcard mode is chosen once for the whole scan if the query contains ? or *; otherwise
        // the cell text must equal the query exactly, case included.
        bool hasWildcard = text.IndexOfAny(new char[] { '?', '*' }) != -1;
        for (int i = startRow; i < this.agpr.Count; i++)
        {
            CellRow row = this.agpr.wdd(i);
            for (int j = (i == startRow) ? (startColumn + 1) : 0; j < row.akdf(); j++)
            {
                Cell4 cell = row.akdj(j);
                // Only cells tagged CellKind5.agrm are compared; all others are passed over.
                if (cell.GetTypeTag() != CellKind5.agrm)
                {
                    continue;
                }
                string str = cell.Text();
                if (hasWildcard)
                {
                    // A result of 0 from CompareWildcardPatterns is treated as a match; any other
                    // value moves on to the next cell.
                    if (TextUtilities2.CompareWildcardPatterns(text, str, false) != 0)
                    {
                        continue;
                    }
                    return cell;
                }
                if (cell.Text() == text)
                {
                    return cell;
                }
            }
        }
        return null;
    }

    public Cell4 FindInRange(string text, Cell4 after, CellBounds bounds)
    {
        int startRow = 0;
        int startColumn = -1;
        if (after != null)
        {
            this.agpr.wdc(after.uax(), after.ube(), out startRow, out startColumn);
        }
        for (int i = startRow; i < this.agpr.Count; i++)
        {
            CellRow row = this.agpr.wdd(i);
            // Returning here, rather than continuing, ends the whole search at the first row whose
            // akcz exceeds bounds.aeer, so rows after it are never examined.
            if (row.akcz > bounds.aeer)
            {
                return null;
            }
            // Rows with akcz below bounds.Left are skipped but do not end the search.
            if (row.akcz < bounds.Left)
            {
                continue;
            }
            for (int j = (i == startRow) ? (startColumn + 1) : 0; j < row.akdf(); j++)
            {
                Cell4 cell = row.akdj(j);
                // A cell passes only when ube() lies in the inclusive range bounds.aees to
                // bounds.Bottom; e.g. with 5 and 9, ube() values 5 and 9 pass while 4 and 10 are
                // skipped.
                if (cell.ube() < bounds.aees)
                {
                    continue;
                }
                if (cell.ube() > bounds.Bottom)
                {
                    continue;
                }
                if (cell.GetTypeTag() != CellKind5.agrm)
                {
                    continue;
                }
                if (cell.Text() == text)
                {
                    return cell;
                }
            }
        }
        return null;
    }

    public Cell4 FindInRangeWithFallback(string text, Cell4 after, CellBounds bounds, bool backward)
    {
        // Forward searches go to FindInRange; the rest of this method walks rows and cells from
        // the end toward the start.
        if (!backward)
        {
            return this.FindInRange(text, after, bounds);
        }
        if (after != null)
        {
            int startRow = 0;
            int startColumn = -1;
            // Here the scan resumes just before the previous cell: position startColumn - 1 of its
            // row, then each earlier row from its last cell down.
            this.agpr.wdc(after.uax(), after.ube(), out startRow, out startColumn);
            for (int i = startRow; i >= 0; i--)
            {
                CellRow row = this.agpr.wdd(i);
                // Mirroring the forward search, the backward scan ends at the first row whose akcz
                // is below bounds.Left and skips rows above bounds.aeer.
                if (row.akcz < bounds.Left)
                {
                    return null;
                }
                if (row.akcz > bounds.aeer)
                {
                    continue;
                }
                // When the previous cell is first in its row, startColumn - 1 is -1 and that row
                // contributes nothing.
                for (int j = (i == startRow) ? (startColumn - 1) : (row.akdf() - 1); j >= 0; j--)
                {
                    Cell4 cell = row.akdj(j);
                    if (cell.ube() < bounds.aees)
                    {
                        continue;
                    }
                    if (cell.ube() > bounds.Bottom)
                    {
                        continue;
                    }
                    if (cell.GetTypeTag() != CellKind5.agrm)
                    {
                        continue;
                    }
                    if (cell.Text() == text)
                    {
                        return cell;
                    }
                }
            }
            return null;
        }
        // Without a previous cell the backward scan starts from the last row's last cell.
        for (int k = this.agpr.Count - 1; k >= 0; k--)
        {
            CellRow row = this.agpr.wdd(k);
            if (row.akcz < bounds.Left)
            {
                return null;
            }
            if (row.akcz > bounds.aeer)
            {
                continue;
            }
            for (int m = row.akdf() - 1; m >= 0; m--)
            {
                Cell4 cell = row.akdj(m);
                if (cell.ube() < bounds.aees)
                {
                    continue;
                }
                if (cell.ube() > bounds.Bottom)
                {
                    continue;
                }
                if (cell.GetTypeTag() != CellKind5.agrm)
                {
                    continue;
                }
                if (cell.Text() == text)
                {
                    return cell;
                }
            }
        }
        return null;
    }

    public Cell4 FindByNameOrWildcard(string text, Cell4 after, bool backward)
    {
        // Forward searches use FindByPattern and so honour wildcards; the backward paths below
        // compare with == only.
        if (!backward)
        {
            return this.FindByPattern(text, after);
        }
        if (after != null)
        {
            int startRow = 0;
            int startColumn = -1;
            // The resume point is found as in the forward searches, but scanning moves toward row
            // 0.
            this.agpr.wdc(after.uax(), after.ube(), out startRow, out startColumn);
            for (int i = startRow; i >= 0; i--)
            {
                CellRow row = this.agpr.wdd(i);
                for (int j = (i == startRow) ? (startColumn - 1) : (row.akdf() - 1); j >= 0; j--)
                {
                    Cell4 cell = row.akdj(j);
                    if (cell.GetTypeTag() != CellKind5.agrm)
                    {
                        continue;
                    }
                    if (cell.Text() == text)
                    {
                        return cell;
                    }
                }
            }
            return null;
        }
        for (int k = this.agpr.Count - 1; k >= 0; k--)
        {
            CellRow row = this.agpr.wdd(k);
            for (int m = row.akdf() - 1; m >= 0; m--)
            {
                Cell4 cell = row.akdj(m);
                if (cell.GetTypeTag() != CellKind5.agrm)
                {
                    continue;
                }
                if (cell.Text() == text)
                {
                    return cell;
                }
            }
        }
        return null;
    }

    public Cell4 FindWithOptions(string text, Cell4 after, RowVisitor options)
    {
        int startRow = 0;
        int startColumn = -1;
        // When nez() is false the query is upper-cased here and each cell's text is upper-cased
        // before comparison, so case is ignored; when true, text must match case exactly.
        if (!options.nez())
        {
            text = text.ToUpper();
        }
        // The wildcard check runs after the upper-casing, which does not change ? or *.
        bool hasWildcard = text.IndexOfAny(new char[] { '?', '*' }) != -1;
        if (after != null)
        {
            this.agpr.wdc(after.uax(), after.ube(), out startRow, out startColumn);
        }
        for (int i = startRow; i < this.agpr.Count; i++)
        {
            CellRow row = this.agpr.wdd(i);
            for (int j = (i == startRow) ? (startColumn + 1) : 0; j < row.akdf(); j++)
            {
                Cell4 cell = row.akdj(j);
                if (cell.GetTypeTag() != CellKind5.agrm)
                {
                    continue;
                }
                if (hasWildcard)
                {
                    // The third argument is true exactly when the query was upper-cased above.
                    if (TextUtilities2.CompareWildcardPatterns(text, cell.Text(), !options.nez()) != 0)
                    {
                        continue;
                    }
                    return cell;
                }
                if (options.nez())
                {
                    if (cell.Text() == text)
                    {
                        return cell;
                    }
                }
                else if (cell.Text().ToUpper() == text)
                {
                    return cell;
                }
            }
        }
        return null;
    }

    public Cell4 FindStartingWith(string text, Cell4 after)
    {
        int startRow = 0;
        int startColumn = -1;
        if (after != null)
        {
            this.agpr.wdc(after.uax(), after.ube(), out startRow, out startColumn);
        }
        for (int i = startRow; i < this.agpr.Count; i++)
        {
            CellRow row = this.agpr.wdd(i);
            for (int j = (i == startRow) ? (startColumn + 1) : 0; j < row.akdf(); j++)
            {
                Cell4 cell = row.akdj(j);
                // No kind filter applies here, so every cell in the scan is tested; the
                // StartsWith(string) overload used compares with the current culture.
                if (cell.Text().StartsWith(text))
                {
                    return cell;
                }
            }
        }
        return null;
    }

    public Cell4 FindEndingWith(string text, Cell4 after)
    {
        int startRow = 0;
        int startColumn = -1;
        if (after != null)
        {
            this.agpr.wdc(after.uax(), after.ube(), out startRow, out startColumn);
        }
        for (int i = startRow; i < this.agpr.Count; i++)
        {
            CellRow row = this.agpr.wdd(i);
            for (int j = (i == startRow) ? (startColumn + 1) : 0; j < row.akdf(); j++)
            {
                Cell4 cell = row.akdj(j);
                // As in FindStartingWith, every cell is tested, here for a suffix.
                if (cell.Text().EndsWith(text))
                {
                    return cell;
                }
            }
        }
        return null;
    }

    public Cell4 FindFirstByName(string text, Cell4 after)
    {
        // Delegates to SearchCells with false as its third argument.
        return this.SearchCells(text, after, false);
    }

    public Cell4 FindInRangeCaseInsensitive(string text, Cell4 after, bool matchCase, CellBounds bounds)
    {
        // Without matchCase the query is upper-cased once and each cell's Text() is upper-cased
        // below, giving a case-ignoring substring search; e.g. "AB" then finds "cab".
        if (!matchCase)
        {
            text = text.ToUpper();
        }
        int startRow = 0;
        int startColumn = -1;
        if (after != null)
        {
            this.agpr.wdc(after.uax(), after.ube(), out startRow, out startColumn);
        }
        for (int i = startRow; i < this.agpr.Count; i++)
        {
            CellRow row = this.agpr.wdd(i);
            // The same row and cell window as FindInRange applies, but matching is by substring
            // and no kind filter is used.
            if (row.akcz > bounds.aeer)
            {
                return null;
            }
            if (row.akcz < bounds.Left)
            {
                continue;
            }
            for (int j = (i == startRow) ? (startColumn + 1) : 0; j < row.akdf(); j++)
            {
                Cell4 cell = row.akdj(j);
                if (cell.ube() < bounds.aees)
                {
                    continue;
                }
                if (cell.ube() > bounds.Bottom)
                {
                    continue;
                }
                if (matchCase)
                {
                    // IndexOf(string) is culture-sensitive and, on this branch, case-sensitive; -1
                    // means the query is absent.
                    if (cell.Text().IndexOf(text) != -1)
                    {
                        return cell;
                    }
                }
                else if (cell.Text().ToUpper().IndexOf(text) != -1)
                {
                    return cell;
                }
            }
        }
        return null;
    }
}
