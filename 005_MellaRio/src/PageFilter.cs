/*
 * Finds the next cell in a workbook that matches a search value under the options held in a
 * QueryState, starting after a previously found cell. ApplyFilter prepares the search once per
 * call: it normalises the text, compiles or reuses a regex, and records whether the value is a
 * number or a date. It then picks one of three scans. FindInUsedRange probes every coordinate of a
 * bounding box column by column. FindInRange and FindInCells walk only the stored row cursors.
 * Every scan hands each candidate to Matches, which chooses between MatchText and MatchValue by
 * filter mode. No scan wraps around: when it reaches the end of its area it returns null.
 */
using System;
using System.Text.RegularExpressions;

internal class PageFilter {
    #region Fields
    Workbook2 workbook;
    QueryState state;
    object value;
    bool isNumber;
    bool isDate;
    double numberValue;
    string searchText;
    /// <summary>
    /// Compiled pattern cached together with searchText; it is rebuilt only when the incoming text
    /// differs from the cached one.
    /// </summary>
    Regex regex;
    bool hasWildcards;
    /// <summary>
    /// Resume point for the scans: the search starts just after this cell (or just before it when
    /// searching backward), or at the start or end when null.
    /// </summary>
    Cell3 lastCell;
    #endregion

    /// <summary>
    /// Uses a default QueryState when the caller supplies no search options.
    /// </summary>
    internal PageFilter( Workbook2 workbook )
        : this( workbook, new QueryState() ) {
    }

    internal PageFilter( Workbook2 workbook, QueryState search )
        : base() {
        this.workbook = workbook;
        this.state = search;
    }

    /// <summary>
    /// Sets every per-search field before scanning, so any change to the query or the resume cell
    /// needs a new call. Returns the first matching cell, or null when nothing matches or the range
    /// is empty.
    /// </summary>
    internal Cell3 ApplyFilter( object value, Cell3 lastCell ) {
        this.value = value;
        this.lastCell = lastCell;

        if( state.UseRegex() ) {
            string text = value.ToString();

            // Reuses the compiled regex when the same pattern text is searched again, for example
            // on repeated "find next" calls.
            if( regex == null || !text.Equals( searchText ) ) {
                searchText = text;
                regex = new Regex( searchText, state.MatchCase() ? RegexOptions.Compiled : RegexOptions.Compiled | RegexOptions.IgnoreCase );
            }
        } else {
            searchText = value.ToString();

            // Look for ? and * in find text, indicating wildcard search params.
            hasWildcards = searchText.IndexOfAny( new char[] {'?', '*'} ) != -1;

            if( !state.MatchCase() && value != null ) {
                // Without match-case, the plain search text is stored upper-cased once here, and
                // MatchText upper-cases only the cell text. In regex mode it is left as typed.
                searchText = searchText.ToUpper();
            }
        }

        // Int32 and Double values both become numberValue, so a search for 5 and one for 5.0
        // compare alike. Dates become a serial number in the workbook's date system, so they can
        // be compared with a cell's NumericValue.
        TypeCode typecode = Type.GetTypeCode( value.GetType() );
        isNumber = false;
        isDate = false;

        switch( typecode ) {
            case TypeCode.Int32:
                isNumber = true;
                numberValue = (int)value;
                break;
            case TypeCode.Double:
                isNumber = true;
                numberValue = (double)value;
                break;
            case TypeCode.DateTime:
                isDate = true;
                numberValue = DateConverter3.ToSerialDate( (DateTime)value, workbook.GetParent().GetInner().GetOptions().GetDateSystem() );
                break;
            default:
                // pass through
                break;
        }   // End Select

        if( state.GetMode() == FilterMode.Comments ) {
            // The GetCell results are discarded; the loop only calls GetCell(row, column, false)
            // for each entry's position before any scan runs.
            CellCollection3 entries = workbook.GetEntryStore().ToCollection();

            for( int index = 0; index < entries.Count; index++ ) {
                CellEntry3 entry = entries.GetEntry( index );
                workbook.GetCell( entry.GetRow(), entry.GetColumn(), false );
            }   // End For
        }

        if( !state.SearchExistingCells() ) {
            // Starts from the workbook's first and last rows and columns, then narrows them to the
            // query range if there is one. For example, used columns 2..10 with a limit of 5..8
            // gives 5..8, while a limit of 12..15 makes FirstColumn 12 exceed LastColumn 10, so
            // the method returns null.
            CellRange4 range = new CellRange4();
            range.FirstColumn = workbook.GetFirstColumn();
            range.LastColumn = workbook.GetLastColumn( 0 );
            range.FirstRow = workbook.GetFirstRow();
            range.LastRow = workbook.GetLastRow( 0 );

            if( state.HasRange() ) {
                CellRange4 limit = state.GetRange();

                if( range.FirstColumn < limit.FirstColumn ) {
                    range.FirstColumn = limit.FirstColumn;
                }
                if( range.LastColumn > limit.LastColumn ) {
                    range.LastColumn = limit.LastColumn;
                }
                if( range.FirstColumn > range.LastColumn ) {
                    return null;
                }
                if( range.FirstRow < limit.FirstRow ) {
                    range.FirstRow = limit.FirstRow;
                }
                if( range.LastRow > limit.LastRow ) {
                    range.LastRow = limit.LastRow;
                }
                if( range.FirstRow > range.LastRow ) {
                    return null;
                }
            }

            return FindInUsedRange( range );
        }

        if( state.HasRange() ) {
            return FindInRange( state.GetRange() );
        }

        return FindInCells();
    }

    /// <summary>
    /// Scans only the stored rows in cursor order, row by row and left to right, or in reverse when
    /// searching backward. Locate turns the last cell's row and column into cursor indices. The
    /// search then resumes at startCol + 1 on that row (startCol - 1 backward), and later rows
    /// start from their first or last stored cell.
    /// </summary>
    Cell3 FindInCells() {
        int row;
        int col;
        int startRow;
        int startCol;
        CellCursor rows;
        Cell3 result;

        if( state.IsForward() ) {
            if( lastCell != null ) {
                startRow = -1;
                startCol = -1;
                workbook.GetRows().Locate( lastCell.Row2(), lastCell.Column2(), out startRow, out startCol );

                for( row = startRow; row < workbook.GetRows().Count; row++ ) {
                    rows = workbook.GetRows().GetCursor( row );

                    for( col = ( row == startRow ) ? startCol + 1 : 0; col < rows.GetCount(); col++ ) {
                        result = rows.GetCell( col );

                        if( Matches( result ) ) {
                            return result;
                        }
                    }   // End For
                }   // End For

                return null;
            }

            for( row = 0; row < workbook.GetRows().Count; row++ ) {
                rows = workbook.GetRows().GetCursor( row );

                for( col = 0; col < rows.GetCount(); col++ ) {
                    result = rows.GetCell( col );

                    if( Matches( result ) ) {
                        return result;
                    }
                }   // End For
            }   // End For

            return null;
        }

        if( lastCell != null ) {
            startRow = -1;
            startCol = -1;
            workbook.GetRows().Locate( lastCell.Row2(), lastCell.Column2(), out startRow, out startCol );

            for( row = startRow; row >= 0; row-- ) {
                rows = workbook.GetRows().GetCursor( row );

                for( col = ( row == startRow ) ? startCol - 1 : rows.GetCount() - 1; col >= 0; col-- ) {
                    result = rows.GetCell( col );

                    if( Matches( result ) ) {
                        return result;
                    }
                }   // End For
            }   // End For

            return null;
        }

        for( row = workbook.GetRows().Count - 1; row >= 0; row-- ) {
            rows = workbook.GetRows().GetCursor( row );

            for( col = rows.GetCount() - 1; col >= 0; col-- ) {
                result = rows.GetCell( col );

                if( Matches( result ) ) {
                    return result;
                }
            }   // End For
        }   // End For

        return null;
    }

    /// <summary>
    /// Works like FindInCells but filters each stored cell against the range. The early return past
    /// LastRow (FirstRow when backward) assumes cursors are in ascending RowIndex order. The break
    /// past LastColumn (FirstColumn when backward) assumes the cells in a cursor are in ascending
    /// column order.
    /// </summary>
    Cell3 FindInRange( CellRange4 range ) {
        int row;
        int col;
        int startRow;
        int startCol;
        CellCursor rows;
        Cell3 result;

        if( state.IsForward() ) {
            if( lastCell != null ) {
                startRow = -1;
                startCol = -1;
                workbook.GetRows().Locate( lastCell.Row2(), lastCell.Column2(), out startRow, out startCol );

                for( row = startRow; row < workbook.GetRows().Count; row++ ) {
                    rows = workbook.GetRows().GetCursor( row );

                    if( rows.RowIndex < range.FirstRow ) {
                        continue;
                    }
                    if( rows.RowIndex > range.LastRow ) {
                        return null;
                    }

                    for( col = ( row == startRow ) ? startCol + 1 : 0; col < rows.GetCount(); col++ ) {
                        result = rows.GetCell( col );

                        // Cells left of the range are skipped; the first cell right of it ends
                        // this row, since later cells lie further right.
                        if( result.Column2() < range.FirstColumn ) {
                            continue;
                        }
                        if( result.Column2() > range.LastColumn ) {
                            break;
                        }
                        if( Matches( result ) ) {
                            return result;
                        }
                    }   // End For
                }   // End For

                return null;
            }

            for( row = 0; row < workbook.GetRows().Count; row++ ) {
                rows = workbook.GetRows().GetCursor( row );

                if( rows.RowIndex < range.FirstRow ) {
                    continue;
                }
                if( rows.RowIndex > range.LastRow ) {
                    return null;
                }

                for( col = 0; col < rows.GetCount(); col++ ) {
                    result = rows.GetCell( col );

                    if( result.Column2() < range.FirstColumn ) {
                        continue;
                    }
                    if( result.Column2() > range.LastColumn ) {
                        break;
                    }
                    if( Matches( result ) ) {
                        return result;
                    }
                }   // End For
            }   // End For

            return null;
        }

        if( lastCell != null ) {
            startRow = -1;
            startCol = -1;
            workbook.GetRows().Locate( lastCell.Row2(), lastCell.Column2(), out startRow, out startCol );

            for( row = startRow; row >= 0; row-- ) {
                rows = workbook.GetRows().GetCursor( row );

                if( rows.RowIndex > range.LastRow ) {
                    continue;
                }
                if( rows.RowIndex < range.FirstRow ) {
                    return null;
                }

                for( col = ( row == startRow ) ? startCol - 1 : rows.GetCount() - 1; col >= 0; col-- ) {
                    result = rows.GetCell( col );

                    // Backward mirror: cells right of the range are skipped, and the first cell
                    // left of it ends the row.
                    if( result.Column2() > range.LastColumn ) {
                        continue;
                    }
                    if( result.Column2() < range.FirstColumn ) {
                        break;
                    }
                    if( Matches( result ) ) {
                        return result;
                    }
                }   // End For
            }   // End For

            return null;
        }

        for( row = workbook.GetRows().Count - 1; row >= 0; row-- ) {
            rows = workbook.GetRows().GetCursor( row );

            if( rows.RowIndex > range.LastRow ) {
                continue;
            }
            if( rows.RowIndex < range.FirstRow ) {
                return null;
            }

            for( col = rows.GetCount() - 1; col >= 0; col-- ) {
                result = rows.GetCell( col );

                if( result.Column2() > range.LastColumn ) {
                    continue;
                }
                if( result.Column2() < range.FirstColumn ) {
                    break;
                }
                if( Matches( result ) ) {
                    return result;
                }
            }   // End For
        }   // End For

        return null;
    }

    /// <summary>
    /// Visits every coordinate of the range column by column, top to bottom, and skips coordinates
    /// where GetCell returns null. For example, with columns 1..5, rows 1..10 and lastCell at row
    /// 4, column 3, the scan checks column 3 rows 5..10, then column 4 rows 1..10, and so on.
    /// </summary>
    Cell3 FindInUsedRange( CellRange4 range ) {
        int row;
        int col;
        int lastRow;
        int lastCol;
        int startRow;
        int startCol;
        Cell3 result;

        if( state.IsForward() ) {
            if( lastCell != null ) {
                lastRow = lastCell.Row2();
                lastCol = lastCell.Column2();

                // A last cell to the right of the range leaves nothing after it in forward order.
                if( lastCol > range.LastColumn ) {
                    return null;
                }

                startCol = range.FirstColumn;
                // If the last cell is left of the range, the scan starts at FirstColumn, and col
                // never equals lastCol, so the whole range is scanned.
                if( lastCol > range.FirstColumn ) {
                    startCol = lastCol;
                }

                for( col = startCol; col <= range.LastColumn; col++ ) {
                    startRow = range.FirstRow;
                    // Only the last cell's own column resumes below it; the lastRow >= FirstRow
                    // test keeps a last cell above the range from moving the start.
                    if( col == lastCol && lastRow >= range.FirstRow ) {
                        startRow = lastRow + 1;
                    }

                    for( row = startRow; row <= range.LastRow; row++ ) {
                        result = workbook.GetCell( row, col );

                        if( result != null && Matches( result ) ) {
                            return result;
                        }
                    }   // End For
                }   // End For

                return null;
            }

            for( col = range.FirstColumn; col <= range.LastColumn; col++ ) {
                for( row = range.FirstRow; row <= range.LastRow; row++ ) {
                    result = workbook.GetCell( row, col );

                    if( result != null && Matches( result ) ) {
                        return result;
                    }
                }   // End For
            }   // End For

            return null;
        }

        if( lastCell != null ) {
            lastRow = lastCell.Row2();
            lastCol = lastCell.Column2();

            // Backward mirror: a last cell left of the range has nothing before it.
            if( lastCol < range.FirstColumn ) {
                return null;
            }

            startCol = range.LastColumn;
            if( lastCol < range.LastColumn ) {
                startCol = lastCol;
            }

            for( col = startCol; col >= range.FirstColumn; col-- ) {
                startRow = range.LastRow;
                // Resumes above the last cell in its own column; the other columns start from
                // LastRow.
                if( col == lastCol && lastRow <= range.LastRow ) {
                    startRow = lastRow - 1;
                }

                for( row = startRow; row >= range.FirstRow; row-- ) {
                    result = workbook.GetCell( row, col );

                    if( result != null && Matches( result ) ) {
                        return result;
                    }
                }   // End For
            }   // End For

            return null;
        }

        for( col = range.LastColumn; col >= range.FirstColumn; col-- ) {
            for( row = range.LastRow; row >= range.FirstRow; row-- ) {
                result = workbook.GetCell( row, col );

                if( result != null && Matches( result ) ) {
                    return result;
                }
            }   // End For
        }   // End For

        return null;
    }

    /// <summary>
    /// Picks the comparison by filter mode. Formulas compares a cell's GetText when HasCellRecord
    /// is true and otherwise its value. Values compares the value of any non-blank cell. Constants
    /// rejects cells that have a cell record. Comments compares the text of the cell's entry and
    /// fails when there is none. FormulasOnly compares GetText only on cells with a cell record.
    /// Blank cells never match in Formulas, Values or Constants.
    /// </summary>
    bool Matches( Cell3 cell ) {
        switch( state.GetMode() ) {
            case FilterMode.Formulas:
                if( cell.IsBlank() ) {
                    return false;
                }
                if( cell.HasCellRecord() ) {
                    return MatchText( cell.GetText(), false );
                }
                return MatchValue( cell );
            case FilterMode.Values:
                if( cell.IsBlank() ) {
                    return false;
                }
                return MatchValue( cell );
            case FilterMode.Constants:
                if( cell.HasCellRecord() || cell.IsBlank() ) {
                    return false;
                }
                return MatchValue( cell );
            case FilterMode.Comments: {
                    CellEntry3 entry;
                    entry = cell.FindEntry();

                    if( entry != null ) {
                        return MatchText( entry.GetText(), true );
                    }

                    return false;
                }
            case FilterMode.FormulasOnly:
                if( !cell.HasCellRecord() ) {
                    return false;
                }
                return MatchText( cell.GetText(), false );
            default:
                return false;
        }   // End Select
    }

    bool MatchText( string textstr, bool formatted ) {
        // In regex mode searchText keeps its original case, so it is upper-cased here. Otherwise
        // ApplyFilter has already upper-cased it.
        string search = searchText;
        if( !state.MatchCase() ) {
            textstr = textstr.ToUpper();
            if( state.UseRegex() ) {
                search = searchText.ToUpper();
            }
        }

        switch( state.GetMatchKind() ) {
            case MatchKind.Contains:
                // Contains, StartsWith and EndsWith treat the search as literal text even in regex
                // mode; the regex is consulted only for Whole. ToUpper and these string
                // comparisons use the current culture.
                return textstr.IndexOf( search ) != -1;
            case MatchKind.StartsWith:
                return textstr.StartsWith( search );
            case MatchKind.EndsWith:
                return textstr.EndsWith( search );
            case MatchKind.Whole:
                // match entire
                if( state.UseRegex() ) {
                    // Regex.IsMatch succeeds on a match anywhere in the text unless the pattern
                    // itself is anchored.
                    return regex.IsMatch( textstr );
                }

                if( hasWildcards ) {
                    // A result of zero from CompareWildcard counts as a match. The ignore-case
                    // flag is the inverse of MatchCase.
                    return BinaryReaderHelper.CompareWildcard( searchText, textstr, !state.MatchCase() ) == 0;
                }

                return textstr == searchText;
            default:
                // pass through
                break;
        }

        return false;
    }

    /// <summary>
    /// Compares numerically when both the cell and the search value are of the same kind, and
    /// otherwise compares the cell's formatted text.
    /// </summary>
    bool MatchValue( Cell3 activesheetcell ) {
        ValueKind5 celltype;
        double dblValue;

        celltype = activesheetcell.CurrentValueCategory();

        if( celltype == ValueKind5.DateTime ) {
            if( isDate ) {
                // Both sides are serial date numbers. The tolerance is double.Epsilon, the
                // smallest positive double, so in practice the values must be exactly equal.
                return Math.Abs( activesheetcell.NumericValue() - numberValue ) <= double.Epsilon;
            }

            return MatchText( activesheetcell.FormatValue(), true );
        }

        if( celltype == ValueKind5.Number ) {
            if( !isNumber ) {
                // A text search against a number cell sees the displayed form, for example "5.00",
                // rather than the stored double.
                return MatchText( activesheetcell.FormatValue(), true );
            }

            // Partial match kinds use the raw number's ToString. For example, a cell holding
            // 1234.5 with Contains and the search 34 matches, because "1234.5" contains "34".
            if( state.GetMatchKind() != MatchKind.Whole ) {
                dblValue = activesheetcell.NumericValue();
                return MatchText( dblValue.ToString(), true );
            }

            // Whole matching of a numeric search compares values rather than text, so a search for
            // 5 matches a cell shown as "5.00".
            return Math.Abs( activesheetcell.NumericValue() - numberValue ) <= double.Epsilon;
        }

        // Text, error and other categories always match on the formatted value.
        return MatchText( activesheetcell.FormatValue(), true );
    }
}
