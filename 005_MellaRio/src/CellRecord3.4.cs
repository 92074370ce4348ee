internal partial class CellRecord3 {
    /// <summary>
    /// Only non-formula cells are rewritten: the current Text() is stored back as the string value,
    /// so a formula cell keeps its formula.
    /// </summary>
    internal void Flush() {
        if (GetCalcMode() != CalcMode.Formula) {
            SetStringValue(Text());
        }
    }

    /// <summary>
    /// Builds a new CellStyle3 loaded from this cell's style index in the book on each call.
    /// Callers can edit it and pass it to AttachRecord or WriteRecord without changing the stored
    /// style until then.
    /// </summary>
    internal CellStyle3 CreateRecord() {
        CellStyle3 style = new CellStyle3(workbook.GetBook());
        style.Load(workbook.GetBook(), GetStyleIndex());
        return style;
    }

    /// <summary>
    /// Loads this cell's own style, then fills its empty edge borders from adjacent cells inside
    /// the rectangle firstRow..lastRow by firstColumn..lastColumn. Passing false means the loaded
    /// object itself is edited.
    /// </summary>
    internal CellStyle3 Materialize(int firstRow, int firstColumn, int lastRow, int lastColumn) {
        CellStyle3 style = new CellStyle3(workbook.GetBook());
        style.Load(workbook.GetBook(), GetStyleIndex());
        style = this.Materialize(style, firstRow, firstColumn, lastRow, lastColumn, false);
        return style;
    }

    /// <summary>
    /// Sides are handled in the order top, bottom, left, right. A side is filled only when this
    /// cell is not on that edge of the range or the sheet, and its style has no format or a line
    /// style of 0 on that side. It then takes the facing border, line style and color, of the
    /// adjacent cell if that cell exists and its style has a format and a nonzero line there.
    /// </summary>
    private CellStyle3 Materialize(CellStyle3 style, int firstRow, int firstColumn, int lastRow, int lastColumn, bool copyOnWrite) {
        // Example: a cell at row 4 in range rows 2..8 has a top line style of 0, and the cell at
        // row 3 in the same column has a nonzero bottom line. This cell gets that line style and
        // its color as its top border. Row 0 and the range's first row skip this step.
        if (row != firstRow && row != 0 && (style.GetFormat() == null || style.GetBorders().GetBorder(BorderFlag.Top).GetLineStyle() == 0)) {
            ChannelGroup above = workbook.GetRows().GetRow(row - 1, true, false);
            if (above != null && !above.IsEmpty()) {
                CellRecord3 upper = above.GetCell(column);
                if (upper != null) {
                    CellStyle3 upperStyle = upper.GetStyle();
                    if (upperStyle.GetFormat() != null && upperStyle.GetBorders().GetBorder(BorderFlag.Bottom).GetLineStyle() != 0) {
                        // When copyOnWrite is set, the first change is made on a new CellStyle3
                        // for the same book instead of the passed-in object. The flag is then
                        // cleared, so later sides keep editing that new object.
                        if (copyOnWrite) {
                            style = new CellStyle3(style.GetBook());
                            copyOnWrite = false;
                        }
                        style.GetBorders().GetBorder(BorderFlag.Top).SetLineStyle(upperStyle.GetBorders().GetBorder(BorderFlag.Bottom).GetLineStyle());
                        style.GetBorders().GetBorder(BorderFlag.Top).Color.CopyFrom(upperStyle.GetBorders().GetBorder(BorderFlag.Bottom).Color);
                    }
                }
            }
        }

        // Row 1048575 is treated as the last row, so no row below is fetched for it.
        if (row != lastRow && row != 1048575 && (style.GetFormat() == null || style.GetBorders().GetBorder(BorderFlag.Bottom).GetLineStyle() == 0)) {
            ChannelGroup below = workbook.GetRows().GetRow(row + 1, true, false);
            if (below != null && !below.IsEmpty()) {
                CellRecord3 lower = below.GetCell(column);
                if (lower != null) {
                    CellStyle3 lowerStyle = lower.GetStyle();
                    if (lowerStyle.GetFormat() != null && lowerStyle.GetBorders().GetBorder(BorderFlag.Top).GetLineStyle() != 0) {
                        if (copyOnWrite) {
                            style = new CellStyle3(style.GetBook());
                            copyOnWrite = false;
                        }
                        style.GetBorders().GetBorder(BorderFlag.Bottom).SetLineStyle(lowerStyle.GetBorders().GetBorder(BorderFlag.Top).GetLineStyle());
                        style.GetBorders().GetBorder(BorderFlag.Bottom).Color.CopyFrom(lowerStyle.GetBorders().GetBorder(BorderFlag.Top).Color);
                    }
                }
            }
        }

        // current and index carry the row lookup from the left step into the right step, so the
        // row is usually searched only once. index stays -1 when the left step was skipped.
        ChannelGroup current = null;
        int index = -1;
        if (column != firstColumn && column != 0 && (style.GetFormat() == null || style.GetBorders().GetBorder(BorderFlag.Left).GetLineStyle() == 0)) {
            current = workbook.GetRows().GetRow(row, true, false);
            // A missing row leaves index at 0 and current null. With that pair the right step
            // takes neither branch and finds no right neighbour.
            if (current == null) {
                index = 0;
            } else {
                // A non-negative result is taken as this cell's slot in the row. The entry before
                // it counts only when its column is exactly column - 1, so a gap in the row means
                // no left neighbour.
                index = current.BinarySearch(column, 0, current.GetCount() - 1);
                if (index > 0) {
                    CellRecord3 left = current.GetAt(index - 1);
                    if (left.column == column - 1) {
                        CellStyle3 leftStyle = left.GetStyle();
                        if (leftStyle.GetFormat() != null && leftStyle.GetBorders().GetBorder(BorderFlag.Right).GetLineStyle() != 0) {
                            if (copyOnWrite) {
                                style = new CellStyle3(style.GetBook());
                                copyOnWrite = false;
                            }
                            // The left cell's right border is copied only in two cases: the left
                            // cell's column has no style of its own, or this style has a format
                            // with at least one of its four line styles nonzero.
                            if (!left.Book().GetWorksheet().GetColumns().GetColumn(left.ColumnIndex()).HasStyle()
                                || (style.GetFormat() != null
                                    && (style.GetBorders().GetBorder(BorderFlag.Right).GetLineStyle() != 0
                                        || style.GetBorders().GetBorder(BorderFlag.Left).GetLineStyle() != 0
                                        || style.GetBorders().GetBorder(BorderFlag.Top).GetLineStyle() != 0
                                        || style.GetBorders().GetBorder(BorderFlag.Bottom).GetLineStyle() != 0))) {
                                style.GetBorders().GetBorder(BorderFlag.Left).SetLineStyle(leftStyle.GetBorders().GetBorder(BorderFlag.Right).GetLineStyle());
                                style.GetBorders().GetBorder(BorderFlag.Left).Color.CopyFrom(leftStyle.GetBorders().GetBorder(BorderFlag.Right).Color);
                            }
                        }
                    }
                }
            }
        }

        // Column 16383 is treated as the last column, so no right neighbour is looked up for it.
        if (column != lastColumn && column != 16383 && (style.GetFormat() == null || style.GetBorders().GetBorder(BorderFlag.Right).GetLineStyle() == 0)) {
            CellRecord3 right = null;
            // If the left step found this cell's slot, only the next entry is checked for column +
            // 1. Otherwise the row is searched for column + 1. The row is fetched here only when
            // the left step did not run.
            if (current != null) {
                if (index >= 0) {
                    index++;
                    if (index < current.GetCount()) {
                        right = current.GetAt(index);
                        if (right.column != column + 1) {
                            right = null;
                        }
                    }
                } else {
                    index = current.BinarySearch(column + 1, 0, current.GetCount() - 1);
                    if (index >= 0) {
                        right = current.GetAt(index);
                    }
                }
            } else if (index < 0) {
                current = workbook.GetRows().GetRow(row, true, false);
                if (current != null) {
                    index = current.BinarySearch(column + 1, 0, current.GetCount() - 1);
                    if (index >= 0) {
                        right = current.GetAt(index);
                    }
                }
            }

            if (right != null) {
                CellStyle3 rightStyle = right.GetStyle();
                if (rightStyle.GetFormat() != null && rightStyle.GetBorders().GetBorder(BorderFlag.Left).GetLineStyle() != 0) {
                    if (copyOnWrite) {
                        style = new CellStyle3(style.GetBook());
                        copyOnWrite = false;
                    }
                    // The left side's column-style test is applied here to the right cell's
                    // column.
                    if (!right.Book().GetWorksheet().GetColumns().GetColumn(right.ColumnIndex()).HasStyle()
                        || (style.GetFormat() != null
                            && (style.GetBorders().GetBorder(BorderFlag.Right).GetLineStyle() != 0
                                || style.GetBorders().GetBorder(BorderFlag.Left).GetLineStyle() != 0
                                || style.GetBorders().GetBorder(BorderFlag.Top).GetLineStyle() != 0
                                || style.GetBorders().GetBorder(BorderFlag.Bottom).GetLineStyle() != 0))) {
                        style.GetBorders().GetBorder(BorderFlag.Right).SetLineStyle(rightStyle.GetBorders().GetBorder(BorderFlag.Left).GetLineStyle());
                        style.GetBorders().GetBorder(BorderFlag.Right).Color.CopyFrom(rightStyle.GetBorders().GetBorder(BorderFlag.Left).Color);
                    }
                }
            }
        }

        return style;
    }

    /// <summary>
    /// Loads this cell's style and passes it through FormatValue with copyOnWrite false. Each call
    /// returns a new object.
    /// </summary>
    public virtual CellStyle3 CloneLoaded() {
        CellStyle3 style = new CellStyle3(workbook.GetBook());
        style.Load(workbook.GetBook(), GetStyleIndex());
        style = this.FormatValue(style, false);
        return style;
    }

    /// <summary>
    /// With format true this matches CloneLoaded. With false the loaded style is returned
    /// unchanged.
    /// </summary>
    public CellStyle3 EnsureRecord(bool format) {
        CellStyle3 style = new CellStyle3(workbook.GetBook());
        style.Load(workbook.GetBook(), GetStyleIndex());
        if (format) {
            style = this.FormatValue(style, false);
        }
        return style;
    }

    /// <summary>
    /// Null clears the style link by setting FoundIndex to -1, and no border sync runs.
    /// </summary>
    public virtual void WriteRecord(CellStyle3 style) {
        if (style == null) {
            FoundIndex = -1;
            return;
        }

        // Captured before FoundIndex changes so the comparisons below see the cell's old borders.
        // Taken after FindOrAdd, every side would compare equal and the sync would be skipped.
        CellStyle3 previous = CreateRecord();
        Workbook2 book = workbook.GetBook();
        // A style without a book is bound to this cell's book before it is looked up.
        if (style.GetBook() == null) {
            style.SetBook(book);
        }
        // FindOrAdd yields the index of a matching registered style, adding this one when needed,
        // and FoundIndex points the cell at it.
        FoundIndex = book.GetStyles().FindOrAdd(style);

        // Border sync runs only when the book option is on and the new style marks its border
        // field as set.
        if (!book.GetSettings().GetOptions().IsBorderSyncEnabled()) {
            return;
        }
        if (!style.IsFieldSet(NodeField.Border)) {
            return;
        }

        CellRecord3 neighbour = null;
        CellStyle3 neighbourStyle = null;
        BorderDescriptor border = null;

        // Each side is synced only if it is set and differs from the previous border. The adjacent
        // cell, if it exists and HasRecord, gets its facing border set to the same line style.
        // Color is copied only when the line style is nonzero, so clearing a border leaves the
        // neighbour's color as it was.
        if (column > 0 && style.IsFieldSet(NodeField.LeftBorder)
            && !style.GetBorders().GetBorder(BorderFlag.Left).IsSameAs(previous.GetBorders().GetBorder(BorderFlag.Left))) {
            neighbour = workbook.GetCell(row, column - 1);
            if (neighbour != null && neighbour.HasRecord()) {
                neighbourStyle = neighbour.CreateRecord();
                border = style.GetBorders().GetBorder(BorderFlag.Left);
                neighbourStyle.GetBorders().GetBorder(BorderFlag.Right).SetLineStyle(border.GetLineStyle());
                if (border.GetLineStyle() != 0) {
                    neighbourStyle.GetBorders().GetBorder(BorderFlag.Right).Color.CopyFrom(border.Color);
                }
                // AttachRecord stores the neighbour's style without border sync, so the update
                // does not ripple back to this cell or further out.
                neighbour.AttachRecord(neighbourStyle);
            }
        }

        // Row 0 has no row above, so the top side is never synced there.
        if (row > 0 && style.IsFieldSet(NodeField.TopBorder)
            && !style.GetBorders().GetBorder(BorderFlag.Top).IsSameAs(previous.GetBorders().GetBorder(BorderFlag.Top))) {
            neighbour = workbook.GetCell(row - 1, column);
            if (neighbour != null && neighbour.HasRecord()) {
                neighbourStyle = neighbour.CreateRecord();
                border = style.GetBorders().GetBorder(BorderFlag.Top);
                neighbourStyle.GetBorders().GetBorder(BorderFlag.Bottom).SetLineStyle(border.GetLineStyle());
                if (border.GetLineStyle() != 0) {
                    neighbourStyle.GetBorders().GetBorder(BorderFlag.Bottom).Color.CopyFrom(border.Color);
                }
                neighbour.AttachRecord(neighbourStyle);
            }
        }

        // Column 16383 has no column to its right, so the right side is not synced there.
        if (column < 16383 && style.IsFieldSet(NodeField.RightBorder)
            && !style.GetBorders().GetBorder(BorderFlag.Right).IsSameAs(previous.GetBorders().GetBorder(BorderFlag.Right))) {
            neighbour = workbook.GetCell(row, column + 1);
            if (neighbour != null && neighbour.HasRecord()) {
                neighbourStyle = neighbour.CreateRecord();
                border = style.GetBorders().GetBorder(BorderFlag.Right);
                neighbourStyle.GetBorders().GetBorder(BorderFlag.Left).SetLineStyle(border.GetLineStyle());
                if (border.GetLineStyle() != 0) {
                    neighbourStyle.GetBorders().GetBorder(BorderFlag.Left).Color.CopyFrom(border.Color);
                }
                neighbour.AttachRecord(neighbourStyle);
            }
        }

        // Row 1048575 has no row below, so the bottom side is not synced there.
        if (row < 1048575 && style.IsFieldSet(NodeField.BottomBorder)
            && !style.GetBorders().GetBorder(BorderFlag.Bottom).IsSameAs(previous.GetBorders().GetBorder(BorderFlag.Bottom))) {
            neighbour = workbook.GetCell(row + 1, column);
            if (neighbour != null && neighbour.HasRecord()) {
                neighbourStyle = neighbour.CreateRecord();
                border = style.GetBorders().GetBorder(BorderFlag.Bottom);
                neighbourStyle.GetBorders().GetBorder(BorderFlag.Top).SetLineStyle(border.GetLineStyle());
                if (border.GetLineStyle() != 0) {
                    neighbourStyle.GetBorders().GetBorder(BorderFlag.Top).Color.CopyFrom(border.Color);
                }
                neighbour.AttachRecord(neighbourStyle);
            }
        }
    }

    /// <summary>
    /// Stores a style as WriteRecord does, but with no previous-style capture and no neighbour
    /// updates. Null sets FoundIndex to -1.
    /// </summary>
    internal void AttachRecord(CellStyle3 style) {
        if (style == null) {
            FoundIndex = -1;
            return;
        }
        if (style.GetBook() == null) {
            style.SetBook(workbook.GetBook());
        }
        FoundIndex = workbook.GetBook().GetStyles().FindOrAdd(style);
    }
}
