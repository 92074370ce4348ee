internal partial class SheetRenderer {
    /// <summary>
    /// Returns a list of two-element int arrays, each a column in slot 0 and a row in slot 1, as
    /// the mode-4 pairing of columns with rows shows. The branch is chosen by options.anja():
    /// values 6, 5, 4 and 3 each build a fixed shape and return early. Any other value falls
    /// through to the anix()/aniy() dispatch at the end, which delegates to the collectors. Every
    /// branch appends to one shared list and returns it, so an unmatched case yields an empty list,
    /// not null.
    /// </summary>
    private System.Collections.ArrayList BuildSegments(LayoutOptions options) {
        System.Collections.ArrayList segments = new System.Collections.ArrayList();
        // Mode 6 produces cells in the single column asie.Left only, starting below asie.Center by
        // asie.Primary().apmf() rows.
        if (options.anja() == 6) {
            if (options.aniw()) {
                // 255 in aniq marks "no explicit range" and collapses the output to the single
                // bottom-left cell; any other value is a start offset read together with the
                // inclusive end anir.
                if (options.aniq == 255) {
                    segments.Add(new int[] { asie.Left, asie.Bottom });
                } else {
                    // Example: Center 10, Primary().apmf() 2, aniq 0, anir 2 gives rows 12, 13 and
                    // 14, all in column Left. If anir is below aniq, nothing is added.
                    for (int index = options.aniq; index <= options.anir; index++) {
                        segments.Add(new int[] { asie.Left, asie.Center + asie.Primary().apmf() + index });
                    }
                }
            } else {
                // Without aniw() the whole column from the same starting row down to asie.Bottom
                // inclusive is emitted.
                for (int row = asie.Center + asie.Primary().apmf(); row <= asie.Bottom; row++) {
                    segments.Add(new int[] { asie.Left, row });
                }
            }
            return segments;
        }
        // Mode 5 emits at most one cell, picked by aniu() and shifted by anij. Any aniu() value
        // other than 1, 2 or 4 returns an empty list.
        if (options.anja() == 5) {
            if (options.aniu() == 1) {
                // The cell is added only while it stays strictly above asie.Center; otherwise case
                // 1 returns nothing.
                if (asie.Top + options.anij < asie.Center) {
                    segments.Add(new int[] { asie.BaseRow - 1, asie.Top + options.anij });
                }
            } else if (options.aniu() == 2) {
                segments.Add(new int[] { asie.Left, asie.Center + options.anij });
            } else if (options.aniu() == 4) {
                segments.Add(new int[] { asie.Left - 1 - asie.Tertiary().apmf() + options.anij, asie.Top });
            }
            return segments;
        }
        // Mode 4 builds the cross product of a column set and a row set. Each set is either an
        // explicit inclusive range or, when its start value is 255, a single default line.
        if (options.anja() == 4) {
            if (options.aniw()) {
                System.Collections.ArrayList rows = new System.Collections.ArrayList();
                System.Collections.ArrayList columns = new System.Collections.ArrayList();
                if (options.aniq == 255) {
                    rows.Add(asie.Center - 1);
                } else {
                    for (int index = options.aniq; index <= options.anir; index++) {
                        rows.Add(asie.Top + index);
                    }
                }
                if (options.anio == 255) {
                    columns.Add(asie.BaseRow - 2);
                } else {
                    for (int index = options.anio; index <= options.anip; index++) {
                        columns.Add(asie.Left + index);
                    }
                }
                // Columns form the outer loop, so pairs come out column by column. Example:
                // columns {3, 4} and rows {7, 8} give (3,7), (3,8), (4,7), (4,8).
                for (int columnIndex = 0; columnIndex < columns.Count; columnIndex++) {
                    for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++) {
                        segments.Add(new int[] { (int)columns[columnIndex], (int)rows[rowIndex] });
                    }
                }
            } else {
                // The unrestricted form covers the block from Left to BaseRow - 2 and from Top to
                // Center - 1, both inclusive, in the same column-major order.
                for (int column = asie.Left; column <= asie.BaseRow - 2; column++) {
                    for (int row = asie.Top; row <= asie.Center - 1; row++) {
                        segments.Add(new int[] { column, row });
                    }
                }
            }
            return segments;
        }
        // Mode 3 emits the full Left..Right by Top..Bottom block, preceded by an optional strip to
        // its left.
        if (options.anja() == 3) {
            // The strip is Tertiary().apmf() columns wide, two rows tall (Top and Top + 1), and
            // ends one column before Left. Example: Left 5 and width 2 give columns 2 and 3,
            // leaving column 4 untouched.
            if (asie.Tertiary().apmf() > 0) {
                for (int column = asie.Left - 1 - asie.Tertiary().apmf(); column < asie.Left - 1; column++) {
                    for (int row = asie.Top; row <= asie.Top + 1; row++) {
                        segments.Add(new int[] { column, row });
                    }
                }
            }
            for (int column = asie.Left; column <= asie.Right; column++) {
                for (int row = asie.Top; row <= asie.Bottom; row++) {
                    segments.Add(new int[] { column, row });
                }
            }
            return segments;
        }
        // The remaining modes depend on the anix()/aniy() flags. When both are set, the combined
        // collector path runs. When only one is set, anit() or aniv() selects a collector, and
        // otherwise a plain edge line is emitted.
        if (options.aniy() || options.anix()) {
            if (options.anix() && options.aniy()) {
                CollectSegments(options.anin, segments, options, true, true);
            } else if (options.anix()) {
                if (options.anit()) {
                    CollectSegments(options.anin, segments, options, true, false);
                } else if (options.aniv()) {
                    CollectSpans(options.anin, segments, options, true);
                } else {
                    // The fallback for anix() alone is the whole right-hand column, from Top to
                    // Bottom.
                    for (int row = asie.Top; row <= asie.Bottom; row++) {
                        segments.Add(new int[] { asie.Right, row });
                    }
                }
            } else if (options.aniy()) {
                if (options.anit()) {
                    CollectSegments(options.anin, segments, options, false, true);
                } else if (options.aniv()) {
                    CollectSpans(options.anin, segments, options, false);
                } else {
                    // The fallback for aniy() alone is the whole bottom row, from Left to Right.
                    for (int column = asie.Left; column <= asie.Right; column++) {
                        segments.Add(new int[] { column, asie.Bottom });
                    }
                }
            }
        } else {
            // With neither flag set, anit() builds columns only and aniv() builds rows only.
            if (options.anit()) {
                BuildColumns(options.anin, segments, options.anis);
            } else if (options.aniv()) {
                BuildRows(options.anin, segments, options);
            } else {
                // With neither anit() nor aniv() set, rows are appended before columns, so the row
                // cells lead the result.
                BuildRows(options.anin, segments, options);
                BuildColumns(options.anin, segments, options.anis);
            }
        }
        return segments;
    }

    /// <summary>
    /// Appends (column, row) arrays to result and never returns a value; every early return simply
    /// leaves result unchanged. Exactly one path runs, chosen by the two flags, and each path is
    /// gated by asie.IsFixed() and/or asie.IsHidden3(). If both flags are false, nothing is added.
    /// </summary>
    private void CollectSegments(System.Collections.ArrayList items, System.Collections.ArrayList result, LayoutOptions options, bool includeRows, bool includeColumns) {
        // The combined path needs both asie checks to pass. It then places offsets from the links
        // that match the current asil mode along the bottom edge or the right edge.
        if (includeRows && includeColumns) {
            if (!asie.IsFixed()) {
                return;
            }
            if (!asie.IsHidden3()) {
                return;
            }
            System.Collections.ArrayList columnLinks = new System.Collections.ArrayList();
            System.Collections.ArrayList rowLinks = new System.Collections.ArrayList();
            System.Collections.ArrayList otherLinks = new System.Collections.ArrayList();
            // AppendMatches fills the three link lists from items; only columnLinks and rowLinks
            // are read afterwards.
            AppendMatches(items, columnLinks, rowLinks, otherLinks);
            System.Collections.ArrayList offsets = new System.Collections.ArrayList();
            if (asil == LayoutMode.Columns) {
                for (int linkIndex = 0; linkIndex < columnLinks.Count; linkIndex++) {
                    ItemLink link = (ItemLink)columnLinks[linkIndex];
                    for (int index = 0; index < link.jmo.Count; index++) {
                        offsets.Add((int)link.jmo[index]);
                    }
                }
                // Offsets count from the first of the last Fallback().apmf() columns. Example:
                // Right 20, apmf 3 and offsets 0, 1, 2 give columns 18, 19, 20 on row Bottom. Each
                // jmo entry must be a boxed int, or the cast throws.
                for (int index = 0; index < offsets.Count; index++) {
                    result.Add(new int[] { asie.Right - asie.Fallback().apmf() + 1 + (int)offsets[index], asie.Bottom });
                }
            } else if (asil == LayoutMode.Rows) {
                for (int linkIndex = 0; linkIndex < rowLinks.Count; linkIndex++) {
                    ItemLink link = (ItemLink)rowLinks[linkIndex];
                    for (int index = 0; index < link.jmo.Count; index++) {
                        offsets.Add((int)link.jmo[index]);
                    }
                }
                for (int index = 0; index < offsets.Count; index++) {
                    result.Add(new int[] { asie.Right, asie.Bottom - asie.Fallback().apmf() + 1 + (int)offsets[index] });
                }
            } else {
                // Any asil other than Columns or Rows yields just the bottom-right corner cell.
                result.Add(new int[] { asie.Right, asie.Bottom });
            }
            return;
        }
        // The rows-only path requires asie.IsFixed(). Its empty-items check runs before
        // AppendMatches is called.
        if (includeRows) {
            if (!asie.IsFixed()) {
                return;
            }
            System.Collections.ArrayList columnLinks = new System.Collections.ArrayList();
            System.Collections.ArrayList rowLinks = new System.Collections.ArrayList();
            System.Collections.ArrayList otherLinks = new System.Collections.ArrayList();
            // With no items, the whole lower-right block from BaseRow..Right by Center..Bottom is
            // emitted instead of per-link cells.
            if (items.Count == 0) {
                for (int column = asie.BaseRow; column <= asie.Right; column++) {
                    for (int row = asie.Center; row <= asie.Bottom; row++) {
                        result.Add(new int[] { column, row });
                    }
                }
                return;
            }
            AppendMatches(items, columnLinks, rowLinks, otherLinks);
            if (rowLinks.Count == 0) {
                return;
            }
            // Row offsets come from CollectGroup and are added to asie.Center. Without any row
            // links the method adds nothing.
            System.Collections.ArrayList rowOffsets = CollectGroup(rowLinks, LayoutMode.Rows, options.anis);
            // In Columns mode each row offset is paired with every column offset taken from the
            // column links, rows outer and columns inner. If there are no column links, nothing is
            // added at all.
            if (asil == LayoutMode.Columns) {
                if (columnLinks.Count <= 0) {
                    return;
                }
                System.Collections.ArrayList columnOffsets = new System.Collections.ArrayList();
                for (int linkIndex = 0; linkIndex < columnLinks.Count; linkIndex++) {
                    ItemLink link = (ItemLink)columnLinks[linkIndex];
                    for (int index = 0; index < link.jmo.Count; index++) {
                        columnOffsets.Add((int)link.jmo[index]);
                    }
                }
                for (int rowIndex = 0; rowIndex < rowOffsets.Count; rowIndex++) {
                    for (int columnIndex = 0; columnIndex < columnOffsets.Count; columnIndex++) {
                        result.Add(new int[] { asie.Right - asie.Fallback().apmf() + 1 + (int)columnOffsets[columnIndex], asie.Center + (int)rowOffsets[rowIndex] });
                    }
                }
            } else {
                // In any other mode each row offset lands on the right-hand column.
                for (int rowIndex = 0; rowIndex < rowOffsets.Count; rowIndex++) {
                    result.Add(new int[] { asie.Right, asie.Center + (int)rowOffsets[rowIndex] });
                }
            }
            return;
        }
        // The columns-only path requires asie.IsHidden3(). Here AppendMatches runs before the
        // empty-items check, the reverse of the rows-only path.
        if (includeColumns) {
            if (!asie.IsHidden3()) {
                return;
            }
            System.Collections.ArrayList columnLinks = new System.Collections.ArrayList();
            System.Collections.ArrayList rowLinks = new System.Collections.ArrayList();
            System.Collections.ArrayList otherLinks = new System.Collections.ArrayList();
            AppendMatches(items, columnLinks, rowLinks, otherLinks);
            if (items.Count == 0) {
                for (int column = asie.BaseRow; column <= asie.Right; column++) {
                    for (int row = asie.Center; row <= asie.Bottom; row++) {
                        result.Add(new int[] { column, row });
                    }
                }
                return;
            }
            if (columnLinks.Count == 0) {
                return;
            }
            System.Collections.ArrayList columnOffsets = CollectGroup(columnLinks, LayoutMode.Columns, options.anis);
            // In Rows mode each column offset from CollectGroup, measured from BaseRow, is crossed
            // with the raw row offsets. Those row offsets count from Bottom - Fallback().apmf() +
            // 1, columns outer. Without any row links nothing is added.
            if (asil == LayoutMode.Rows) {
                if (rowLinks.Count <= 0) {
                    return;
                }
                System.Collections.ArrayList rowOffsets = new System.Collections.ArrayList();
                for (int linkIndex = 0; linkIndex < rowLinks.Count; linkIndex++) {
                    ItemLink link = (ItemLink)rowLinks[linkIndex];
                    for (int index = 0; index < link.jmo.Count; index++) {
                        rowOffsets.Add((int)link.jmo[index]);
                    }
                }
                for (int columnIndex = 0; columnIndex < columnOffsets.Count; columnIndex++) {
                    for (int rowIndex = 0; rowIndex < rowOffsets.Count; rowIndex++) {
                        result.Add(new int[] { asie.BaseRow + (int)columnOffsets[columnIndex], asie.Bottom - asie.Fallback().apmf() + 1 + (int)rowOffsets[rowIndex] });
                    }
                }
            } else {
                // In any other mode each column offset lands on the bottom row.
                for (int columnIndex = 0; columnIndex < columnOffsets.Count; columnIndex++) {
                    result.Add(new int[] { asie.BaseRow + (int)columnOffsets[columnIndex], asie.Bottom });
                }
            }
        }
    }
}
