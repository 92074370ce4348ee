internal partial class SheetRecordWriter2 {
    /// <summary>
    /// Writes styled cells in two passes. The first pass draws vertical runs down every column
    /// whose atpo key starts with "~#". The second pass draws horizontal runs along rows 1 to
    /// lastRow, and those runs break at the "~#" columns that the first pass already covered for
    /// that row. Both passes return early when atos.gdu() is false or atos.gbd().aqsf() is not
    /// positive.
    /// </summary>
    private void AppendRange(CellStyle4 firstStyle, CellStyle4 secondStyle, CellStyle4 thirdStyle) {
        if (!atos.gdu()) {
            return;
        }
        if (atos.gbd().aqsf() <= 0) {
            return;
        }
        // atpo is indexed relative to this column, so every lookup subtracts startColumn.
        int startColumn = atos.fyr - atos.fyn;
        CellStyle4 style = null;
        int flags = 0;
        int firstRow;
        int lastRow;
        for (int column = startColumn; column < columnCount; column++) {
            flags = 0;
            string key = (string) atpo[column - startColumn];
            if (key == null || !key.StartsWith("~#")) {
                continue;
            }
            // The text after "~#" must be an integer; "~#2" gives level 2, and any other suffix
            // makes int.Parse throw.
            int level = int.Parse(key.Substring("~#".Length));
            object[] pair = PickOperandPair(level, new CellStyle4[] {
                firstStyle,
                secondStyle,
                thirdStyle
            });
            if (pair != null) {
                style = (CellStyle4) pair[0];
                flags = (int) pair[1];
            }
            if (style == null) {
                continue;
            }
            // A vertical run starts at the row equal to its level. With level 2 and lastRow 5,
            // rows 2 to 5 are written, and ApplyBorderSides receives 2 and 5 as the run's ends.
            firstRow = level;
            lastRow = atos.fyq - 1 - atos.fyl;
            for (int row = firstRow; row <= lastRow; row++) {
                CellFormat5 format = new CellFormat5();
                ApplyBorderSides(format, row, firstRow, lastRow);
                format.tkv = true;
                format.tkw = true;
                CellWriter3.hbh(atos.fzy[row, column], style, format, flags, cellTables[row, column]);
            }
        }

        // The second pass reuses firstRow, lastRow, style and flags, so they are reset here.
        firstRow = 1;
        lastRow = atos.fyq - 1 - atos.fyl;
        style = null;
        flags = 0;
        int lastColumn = columnCount - 1;
        // When atos.gbu() is true, the rightmost column is trimmed by one. Under LayoutMode 2 it
        // is instead trimmed by atos.gbg().aqsf(), but only when atos.gbd().aqsf() exceeds 1.
        if (atos.gbu()) {
            if (atoz != (LayoutMode) 2) {
                lastColumn--;
            } else if (atos.gbd().aqsf() > 1) {
                lastColumn -= atos.gbg().aqsf();
            }
        }
        for (int row = firstRow; row <= lastRow; row++) {
            // The row number stands in as the level, so each row picks its style and flags the
            // same way a "~#" column does.
            object[] pair = PickOperandPair(row, new CellStyle4[] {
                firstStyle,
                secondStyle,
                thirdStyle
            });
            if (pair != null) {
                style = (CellStyle4) pair[0];
                flags = (int) pair[1];
            }
            if (style == null) {
                continue;
            }
            // pendingStart holds where the next span begins once the current one closes, and
            // skipNext drops the column that caused the break.
            int pendingStart = -1;
            int spanStart = startColumn;
            int spanEnd = lastColumn;
            bool skipNext = false;
            for (int column = startColumn; column <= lastColumn; column++) {
                if (skipNext) {
                    skipNext = false;
                    continue;
                }
                // A span opened after a break runs to lastColumn until a later break shortens it.
                if (pendingStart != -1) {
                    spanStart = pendingStart;
                    spanEnd = lastColumn;
                    pendingStart = -1;
                }
                string key = (string) atpo[column - startColumn];
                if (key != null && key.StartsWith("~#")) {
                    int level = int.Parse(key.Substring("~#".Length));
                    // A "~#" column whose level is at most the row number was drawn by the
                    // vertical pass, so it is left out and the next span starts after it.
                    if (level <= row) {
                        pendingStart = column + 1;
                        continue;
                    }
                }
                // The loop looks one column ahead to end the span early. For row 2 with column 2
                // keyed "~#1", column 1 is written with span end 1, column 2 is skipped, and
                // columns 3 onward form a new span.
                if (column < lastColumn) {
                    key = (string) atpo[column + 1 - startColumn];
                    if (key != null && key.StartsWith("~#")) {
                        int nextLevel = int.Parse(key.Substring("~#".Length));
                        if (nextLevel <= row) {
                            skipNext = true;
                            pendingStart = column + 2;
                            spanEnd = column;
                        }
                    }
                }
                CellFormat5 format = new CellFormat5();
                ApplyBorderEdges(format, column, spanStart, spanEnd);
                format.tkt = true;
                format.tku = true;
                CellWriter3.hbh(atos.fzy[row, column], style, format, flags, cellTables[row, column]);
            }
        }
    }

    /// <summary>
    /// Maps a level to one of the three styles and a flags value. Level 1 gives styles[0] and 22,
    /// level 2 gives styles[1] and 23, and level 3 gives styles[2] and 24. Above 3 the choice
    /// alternates: even levels use styles[1] with 23 and odd levels use styles[2] with 24, so level
    /// 6 gives 23 and level 5 gives 24. Zero or negative levels give a null style and 0. The array
    /// is never null.
    /// </summary>
    private object[] PickOperandPair(int level, CellStyle4[] styles) {
        CellStyle4 style = null;
        int flags = 0;
        if (level == 1) {
            style = styles[0];
            flags = 22;
        } else if (level == 2) {
            style = styles[1];
            flags = 23;
        } else if (level == 3) {
            style = styles[2];
            flags = 24;
        } else if (level > 0) {
            if (level % 2 == 0) {
                style = styles[1];
                flags = 23;
            } else {
                style = styles[2];
                flags = 24;
            }
        }
        return new object[] {
            style,
            flags
        };
    }

    /// <summary>
    /// Works against the node list from atos.gbe(). The first pass gives every node except the last
    /// a vertical run in its own column. The second pass reads '+'-separated level lists from the
    /// atpm keys and styles cells across rows. Nothing is written when atos.gdt() is false or there
    /// are fewer than two nodes.
    /// </summary>
    private void AppendSpan(CellStyle4 firstStyle, CellStyle4 secondStyle, CellStyle4 thirdStyle) {
        if (!atos.gdt()) {
            return;
        }
        if (atos.gbe().aqsf() <= 1) {
            return;
        }
        // atpm is indexed relative to startRow.
        int startRow = atos.fyq - atos.fyl;
        int lastRow = rowCount - 1;
        // This mirrors the column trimming in AppendRange, here with LayoutMode 1 and the bottom
        // row.
        if (atos.gbs()) {
            if (atoz != (LayoutMode) 1) {
                lastRow--;
            } else if (atos.gbe().aqsf() > 1) {
                lastRow -= atos.gbg().aqsf();
            }
        }
        // column and firstRow carry over between levels, so each level's run lands one column
        // right of the previous one.
        int column = 0;
        int firstRow = startRow;
        for (int level = 0; level < atos.gbe().aqsf() - 1; level++) {
            BlockNode node = atos.gbe().aqse(level);
            // A node whose qmv() is true draws nothing but pushes later runs down one row. It also
            // moves them one column right unless qog() is true.
            if (node.qmv()) {
                firstRow++;
                if (!node.qog()) {
                    column++;
                }
                continue;
            }
            CellStyle4 style = null;
            int flags = 0;
            object[] pair = BuildFormatArgs(level, new CellStyle4[] {
                firstStyle,
                secondStyle,
                thirdStyle
            });
            if (pair != null) {
                style = (CellStyle4) pair[0];
                flags = (int) pair[1];
            }
            // A level with no style skips the column increment below, so the next level reuses
            // this column.
            if (style == null) {
                continue;
            }
            int pendingStart = -1;
            bool skipNext = false;
            int spanStart = firstRow;
            int spanEnd = lastRow;
            for (int row = firstRow; row <= lastRow; row++) {
                if (skipNext) {
                    skipNext = false;
                    continue;
                }
                if (pendingStart != -1) {
                    spanStart = pendingStart;
                    spanEnd = lastRow;
                    pendingStart = -1;
                }
                string key = (string) atpm[row - startRow];
                if (key != null) {
                    if (key.StartsWith("~#")) {
                        int keyLevel = int.Parse(key.Substring("~#".Length));
                        // level is zero-based while keys are one-based, hence the comparison with
                        // level + 1.
                        if (keyLevel <= level + 1) {
                            pendingStart = row + 1;
                            continue;
                        }
                    } else if (key.StartsWith("~#")) {
                        pendingStart = row + 1;
                        continue;
                    }
                }
                // This is the same look-ahead as in AppendRange: the current row closes its span,
                // the next row is skipped, and a new span starts two rows down.
                if (row < lastRow) {
                    key = (string) atpm[row + 1 - startRow];
                    if (key != null) {
                        if (key.StartsWith("~#")) {
                            int nextLevel = int.Parse(key.Substring("~#".Length));
                            if (nextLevel <= level + 1) {
                                skipNext = true;
                                pendingStart = row + 2;
                                spanEnd = row;
                            }
                        } else if (key.StartsWith("~#")) {
                            skipNext = true;
                            pendingStart = row + 2;
                            spanEnd = row;
                        } else if (key.StartsWith("~#")) {
                            int[] nextLevels = ParseIntegers(key.Substring("~#".Length).Split('+'));
                            if (nextLevels != null) {
                                for (int i = 0; i < nextLevels.Length; i++) {
                                    if (nextLevels[i] <= level + 1) {
                                        pendingStart = row + 1;
                                        spanEnd = row;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                CellFormat5 format = new CellFormat5();
                ApplyBorderSides(format, row, spanStart, spanEnd);
                format.tkv = true;
                format.tkw = true;
                CellWriter3.hbh(atos.fzy[row, column], style, format, flags, cellTables[row, column]);
            }
            column++;
        }

        // The second pass styles rows whose atpm key lists one-based levels after "~#", such as
        // "1+3", split on '+' and parsed by ParseIntegers. A null parse result skips the row.
        for (int row = startRow; row <= lastRow; row++) {
            string key = (string) atpm[row - startRow];
            if (key == null || !key.StartsWith("~#")) {
                continue;
            }
            int[] levels = ParseIntegers(key.Substring("~#".Length).Split('+'));
            if (levels == null) {
                continue;
            }
            // A key holding only the final level is skipped.
            if (levels.Length == 1 && levels[levels.Length - 1] == atos.gbe().aqsf()) {
                continue;
            }
            for (int index = 0; index < levels.Length; index++) {
                // Only levels whose node reports qmv() are styled here, which are the nodes the
                // first pass passed over.
                BlockNode node = atos.gbe().aqse(levels[index] - 1);
                if (!node.qmv()) {
                    continue;
                }
                CellStyle4 style = null;
                int flags = 0;
                object[] pair = BuildFormatArgs(levels[index] - 1, new CellStyle4[] {
                    firstStyle,
                    secondStyle,
                    thirdStyle
                });
                if (pair != null) {
                    style = (CellStyle4) pair[0];
                    flags = (int) pair[1];
                }
                if (style == null) {
                    continue;
                }
                // CountCellsUpTo gives the column where this level's cells begin.
                int firstColumn = CountCellsUpTo(levels[index] - 1);
                // The last level in the list spans from firstColumn to the right edge, unless it
                // is the final node. The edge moves to atos.fyr - 1 - atos.fyn when HasMoreCells
                // is true.
                if (index == levels.Length - 1) {
                    if (levels[index] == atos.gbe().aqsf()) {
                        continue;
                    }
                    int lastColumn = columnCount - 1;
                    if (HasMoreCells(levels[index] - 1)) {
                        lastColumn = atos.fyr - 1 - atos.fyn;
                    }
                    for (int cellColumn = firstColumn; cellColumn <= lastColumn; cellColumn++) {
                        CellFormat5 format = new CellFormat5();
                        ApplyBorderEdges(format, cellColumn, firstColumn, lastColumn);
                        format.tkt = true;
                        format.tku = true;
                        CellWriter3.hbh(atos.fzy[row, cellColumn], style, format, flags, cellTables[row, cellColumn]);
                    }
                } else {
                    CellFormat5 format = new CellFormat5();
                    format.tkt = true;
                    format.tku = true;
                    format.tkv = true;
                    format.tkw = true;
                    CellWriter3.hbh(atos.fzy[row, firstColumn], style, format, flags, cellTables[row, firstColumn]);
                }
            }
        }
    }
}
