/*
 * Paints the whole spreadsheet control in one pass. It first sizes the row and column header
 * strips, then walks the frozen and scrolling columns and rows from the sheet's offsets, storing
 * each one's screen position in the sheet's column and row layouts and queuing the headers that
 * touch the clip rectangle. It then paints the cell panes in order (frozen corner, frozen columns,
 * frozen rows, scrolling area), followed by merged ranges and images, selection handles and a
 * single highlighted row. Headers, frozen-pane separator lines and outline group lines with their
 * buttons are drawn last so they sit above the cells. Helpers read shared fields set here, such as
 * graphics, leftOffset, HeaderHeight2 and zoomLevel, and the pendingEdits and pendingRefreshes
 * lists are rebuilt with the outline buttons drawn in this pass.
 */
using Spire.License;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Spire.Spreadsheet.Forms
{
    public partial class Spreadsheet : UserControl
    {
        #region Methods
        protected override void OnPaint(PaintEventArgs e)
        {
            // The base call runs first so attached Paint handlers draw before the grid. When a
            // recalculation is pending, the scroll bars are refreshed before any geometry is
            // computed in this pass.
            base.OnPaint(e);
            if (isRecalcPending)
            {
                UpdateScrollBars();
            }

            Rectangle ClipRect = e.ClipRectangle;
            // Stored in a field so the helper painting methods draw on the same surface; the
            // Graphics from PaintEventArgs is only valid for the duration of this call.
            graphics = e.Graphics;
            Rectangle headerRect = new Rectangle();
            Rectangle paneRect = new Rectangle();
            int top = 0;
            int left = 0;
            string RowText = sheet.GetRowCount().ToString();

            //width of the row headers grows with the number of digits
            leftOffset = 0;
            if (showRowHeaders)
            {
                // With 999 rows the text has 3 digits and the strip stays 40 px; with 100000 rows
                // it has 6 digits, giving 40 + (6 - 4) * 10 = 60 px.
                leftOffset = 40;
                if (RowText.Length > 4)
                {
                    leftOffset += (RowText.Length - 4) * 10;
                }
            }

            HeaderHeight2 = 0;
            if (showColumnHeaders)
            {
                // The column header strip is a fixed 20 px tall, or 0 when hidden, and every row
                // position below is measured from its bottom.
                HeaderHeight2 = 20;
            }

            Point rowLineStart = new Point(0, 0);
            Point rowLineEnd = new Point(ClientRectangle.Width, 0);
            Point colLineStart = new Point(0, 0);
            Point colLineEnd = new Point(0, ClientRectangle.Height);
            // The sheet offsets shift all geometry, including the endpoints of the frozen-pane
            // separator lines computed later.
            int offsetX = sheet.OffsetX;
            int offsetY = sheet.OffsetY;
            top += offsetY;
            left += offsetX;
            rowLineStart.Y += offsetY;
            rowLineEnd.Y += offsetY;
            colLineStart.X += offsetX;
            colLineEnd.X += offsetX;

            //corner block
            Pen pen = new Pen(SystemColors.ControlDark);
            // The corner block starts one pixel up and left of the origin so its border lines up
            // with the cell grid, which is also shifted by one pixel later.
            graphics.DrawRectangle(pen, left - 1, top - 1, leftOffset, HeaderHeight2);
            pen.Dispose();

            ArrayList columnHeaders = new ArrayList();
            ArrayList rowHeaders = new ArrayList();

            //enumerate visible columns along the top of the control
            int x = left;
            // Columns begin just right of the row header strip.
            x += leftOffset;
            headerRect.Y = top;
            headerRect.Width = leftOffset;
            headerRect.Height = HeaderHeight2;
            // These nine values describe the frozen span and the scrolling span handed to
            // ApplyEdit; frozenFirst stays 0 because frozen columns always start at column 0, and
            // last and end stay 0 if no scrolling column is laid out.
            bool hasFrozen = false;
            int frozenFirst = 0;
            int frozenLast = 0;
            int frozenStart = x;
            int frozenEnd = 0;
            int first = 0;
            int last = 0;
            int start = 0;
            int end = 0;

            // Each column's x and width are stored with SetBounds whether or not it is inside the
            // clip rectangle; only intersecting ones are queued for header drawing. For example,
            // with a 40 px row strip and 64 px columns, column 0 starts at x 40 and column 1 at
            // 104.
            for (int col = 0; col < sheet.GetFrozenColumnCount(); col++)
            {
                headerRect.X = x;
                int width = sheet.GetColumnWidth(col);
                sheet.GetColumnLayout().SetBounds(col, x, width);
                headerRect.Width = width;
                if (ClipRect.IntersectsWith(headerRect))
                {
                    ColumnBounds bounds = new ColumnBounds();
                    bounds.bounds = headerRect;
                    bounds.tag = col;
                    columnHeaders.Add(bounds);
                }
                x += headerRect.Width;
                // The vertical separator is kept on the last pixel of the last frozen column laid
                // out.
                colLineStart.X = x - 1;
                colLineEnd.X = x - 1;
                frozenLast = col;
                frozenEnd = x;
                // The column that crosses VisualCellRight is still recorded before the loop stops,
                // so a partly visible column has bounds.
                if (x > VisualCellRight)
                {
                    break;
                }
            }

            // Scrolling columns start at the sheet's first visible column directly after the
            // frozen block; a negative first column makes the loop run zero times.
            first = sheet.GetFirstColumn();
            start = x;
            for (int col = first; col >= 0 && col < sheet.GetColumnCount(); col++)
            {
                headerRect.X = x;
                int width = sheet.GetColumnWidth(col);
                sheet.GetColumnLayout().SetBounds(col, x, width);
                headerRect.Width = width;
                if (ClipRect.IntersectsWith(headerRect))
                {
                    ColumnBounds bounds = new ColumnBounds();
                    bounds.bounds = headerRect;
                    bounds.tag = col;
                    columnHeaders.Add(bounds);
                }
                x += headerRect.Width;
                last = col;
                end = x;
                if (x > VisualCellRight)
                {
                    break;
                }
            }

            hasFrozen = sheet.GetFrozenColumnCount() > 0;
            // Both spans are passed together once all columns have bounds.
            sheet.GetColumnLayout().ApplyEdit(hasFrozen, frozenFirst, frozenLast, frozenStart, frozenEnd, first, last, start, end);

            //enumerate visible rows along the side of the control
            top += HeaderHeight2;
            int y = top;
            headerRect.X = left;
            headerRect.Width = leftOffset;
            // This height is replaced inside each row loop by the row's own height.
            headerRect.Height = HeaderHeight2;
            frozenFirst = 0;
            frozenLast = 0;
            frozenStart = 0;
            frozenEnd = 0;
            first = 0;
            last = 0;
            start = 0;
            end = 0;
            // After the reset, the frozen row span starts at the top of the row area, just below
            // the column headers.
            frozenStart = y;

            // Rows mirror the column walk; header text is the one-based row number, so row 0 shows
            // "1", while Level keeps the zero-based index.
            for (int row = 0; row < sheet.GetFrozenRowCount(); row++)
            {
                headerRect.Y = y;
                int height = sheet.GetRowHeight(row);
                sheet.GetRowLayout().SetBounds(row, y, height);
                headerRect.Height = height;
                if (ClipRect.IntersectsWith(headerRect))
                {
                    HeaderCell cell = new HeaderCell();
                    cell.Bounds = headerRect;
                    cell.Text = (row + 1).ToString();
                    cell.Level = row;
                    rowHeaders.Add(cell);
                }
                y += headerRect.Height;
                rowLineStart.Y = y - 1;
                rowLineEnd.Y = y - 1;
                frozenLast = row;
                frozenEnd = y;
                // The row crossing VisualCellBottom is still laid out before stopping.
                if (y > VisualCellBottom)
                {
                    break;
                }
            }

            // Scrolling rows continue below the frozen rows from the sheet's first visible row.
            first = sheet.GetFirstRow();
            start = y;
            for (int row = first; row >= 0 && row < sheet.GetRowCount(); row++)
            {
                headerRect.Y = y;
                int height = sheet.GetRowHeight(row);
                sheet.GetRowLayout().SetBounds(row, y, height);
                headerRect.Height = height;
                if (ClipRect.IntersectsWith(headerRect))
                {
                    HeaderCell cell = new HeaderCell();
                    cell.Bounds = headerRect;
                    cell.Text = (row + 1).ToString();
                    cell.Level = row;
                    rowHeaders.Add(cell);
                }
                y += headerRect.Height;
                last = row;
                end = y;
                if (y > VisualCellBottom)
                {
                    break;
                }
            }

            hasFrozen = sheet.GetFrozenRowCount() > 0;
            sheet.GetRowLayout().ApplyEdit(hasFrozen, frozenFirst, frozenLast, frozenStart, frozenEnd, first, last, start, end);

            // The cell area starts right of the row strip and one pixel up and left, matching the
            // corner block; RowTop is a separate cursor for the frozen column panes so top can
            // still serve the frozen rows pane.
            left += leftOffset;
            left--;
            top--;
            int RowTop = top;
            paneRect.X = left;
            paneRect.Y = top;
            // zoomLevel keeps the left x of the cell area; the highlighted row pass below uses it
            // as its starting x.
            zoomLevel = left;

            //frozen corner pane
            if (sheet.GetFrozenRowCount() > 0 && sheet.GetFrozenColumnCount() > 0)
            {
                int cornerWidth = 0;
                for (int row = 0; row < sheet.GetFrozenRowCount(); row++)
                {
                    int height = sheet.GetRowHeight(row);
                    if (height > 0)
                    {
                        PaintCells(row, 0, sheet.GetFrozenColumnCount() - 1, sheet.GetFrozenColumnCount() - 1, RowTop, height, left, ref cornerWidth);
                        RowTop += height;
                        if (RowTop > VisualCellBottom)
                        {
                            break;
                        }
                    }
                }
            }

            //frozen columns pane
            if (sheet.GetFrozenColumnCount() > 0)
            {
                int frozenWidth = 0;
                for (int row = sheet.GetFirstRow(); row >= 0 && row < sheet.GetRowCount(); row++)
                {
                    int height = sheet.GetRowHeight(row);
                    if (height > 0)
                    {
                        PaintCells(row, 0, sheet.GetFrozenColumnCount() - 1, sheet.GetFrozenColumnCount() - 1, RowTop, height, left, ref frozenWidth);
                        RowTop += height;
                        if (RowTop > VisualCellBottom)
                        {
                            break;
                        }
                    }
                }
                left += frozenWidth;
                paneRect.Width = frozenWidth;
            }

            //frozen rows pane
            if (sheet.GetFrozenRowCount() > 0)
            {
                int frozenRowsWidth = 0;
                for (int row = 0; row < sheet.GetFrozenRowCount(); row++)
                {
                    int height = sheet.GetRowHeight(row);
                    if (height > 0)
                    {
                        PaintCells(row, sheet.GetFirstColumn(), sheet.GetColumnCount() - 1, sheet.GetColumnCount() - 1, top, height, left, ref frozenRowsWidth);
                        top += height;
                        if (top > VisualCellBottom)
                        {
                            break;
                        }
                    }
                }
                paneRect.Height = top - paneRect.Y;
            }

            //scrolling pane
            for (int row = sheet.GetFirstRow(); row >= 0 && row < sheet.GetRowCount(); row++)
            {
                int rowWidth = 0;
                int height = sheet.GetRowHeight(row);
                if (height > 0)
                {
                    PaintCells(row, sheet.GetFirstColumn(), sheet.GetColumnCount() - 1, sheet.GetColumnCount() - 1, top, height, left, ref rowWidth);
                    top += height;
                    if (top > VisualCellBottom)
                    {
                        break;
                    }
                }
            }

            //merged ranges and pictures
            if (sheet.GetFrozenRowCount() == 0 && sheet.GetFrozenColumnCount() == 0)
            {
                for (int i = 0; i < sheet.GetMergeCount(); i++)
                {
                    CellRangeInfo merge = sheet.GetMerge(i);
                    if (merge != null)
                    {
                        PaintRange(merge, paneRect);
                    }
                }

                foreach (CellPictureObject picture in sheet.GetPictures().Items.Values)
                {
                    if (!picture.isOriginalSize && picture.GetImage() != null)
                    {
                        PaintRangeImage(picture, paneRect);
                    }
                }

                foreach (ImageCellObject image in sheet.Images.Items.Values)
                {
                    if (!image.keepAspect && image.Picture != null)
                    {
                        PaintMergedImage(image, paneRect);
                    }
                }
            }
            else
            {
                for (int i = 0; i < sheet.GetMergeCount(); i++)
                {
                    CellRangeInfo merge = sheet.GetMerge(i);
                    if (merge != null)
                    {
                        DrawCellRange(merge, paneRect);
                    }
                }

                foreach (CellPictureObject picture in sheet.GetPictures().Items.Values)
                {
                    if (!picture.isOriginalSize && picture.GetImage() != null)
                    {
                        PaintRange(picture, paneRect);
                    }
                }

                foreach (ImageCellObject image in sheet.Images.Items.Values)
                {
                    PaintMergedImage(image, paneRect);
                }
            }

            // Selection handles are drawn after cells, merges and images so they stay visible
            // above them.
            DrawSelectionHandles();

            //active cell
            LookupComparer activeCell = sheet.GetRowFilter();
            // One row, given by Level, is repainted through the same pane sequence using clipTop
            // and clipHeight as its y and height; it runs only when Descending is set, Level is
            // not negative, clipTop lies within the control height and clipHeight is positive.
            if (activeCell != null && activeCell.Descending && activeCell.Level >= 0
                && clipTop >= 0 && clipTop < Height && clipHeight > 0)
            {
                if (sheet.GetFrozenRowCount() > 0 && sheet.GetFrozenColumnCount() > 0
                    && activeCell.Level < sheet.GetFrozenRowCount())
                {
                    int cornerWidth = 0;
                    PaintColumnHeaders(activeCell.Level, 0, sheet.GetFrozenColumnCount() - 1, sheet.GetFrozenColumnCount() - 1, clipTop, clipHeight, zoomLevel, ref cornerWidth);
                }

                if (sheet.GetFrozenColumnCount() > 0)
                {
                    int frozenWidth = 0;
                    if (activeCell.Level >= sheet.GetFirstRow() && activeCell.Level < sheet.GetRowCount())
                    {
                        PaintColumnHeaders(activeCell.Level, 0, sheet.GetFrozenColumnCount() - 1, sheet.GetFrozenColumnCount() - 1, clipTop, clipHeight, zoomLevel, ref frozenWidth);
                    }
                    // zoomLevel is a field, so this advance persists until the next paint resets
                    // it to the cell area's left edge.
                    zoomLevel += frozenWidth;
                }

                if (sheet.GetFrozenRowCount() > 0)
                {
                    int frozenRowsWidth = 0;
                    if (activeCell.Level < sheet.GetFrozenRowCount())
                    {
                        PaintColumnHeaders(activeCell.Level, sheet.GetFirstColumn(), sheet.GetColumnCount() - 1, sheet.GetColumnCount() - 1, clipTop, clipHeight, zoomLevel, ref frozenRowsWidth);
                    }
                }

                if (activeCell.Level >= sheet.GetFirstRow() && activeCell.Level < sheet.GetRowCount())
                {
                    int rowWidth = 0;
                    PaintColumnHeaders(activeCell.Level, sheet.GetFirstColumn(), sheet.GetColumnCount() - 1, sheet.GetColumnCount() - 1, clipTop, clipHeight, zoomLevel, ref rowWidth);
                }
            }

            //headers
            if (columnHeaders.Count > 0)
            {
                // The filter button is placed in the first queued column header, which is a frozen
                // column whenever one intersects the clip rectangle.
                DrawFilterButton((columnHeaders[0] as ColumnBounds).bounds);
            }

            // Headers are drawn after all cell painting so cell content cannot cover them.
            foreach (ColumnBounds bounds in columnHeaders)
            {
                DrawColumnHeader(bounds.bounds, bounds.tag);
            }

            foreach (HeaderCell cell in rowHeaders)
            {
                DrawRowHeader(cell.Bounds, cell.Text, cell.Level);
            }

            //frozen pane separators
            pen = new Pen(Color.Black, 1f);
            // Separator positions come from the layout loops; the row separator starts at x -1 so
            // it also covers the leftmost pixel.
            if (sheet.GetFrozenColumnCount() > 0)
            {
                graphics.DrawLine(pen, colLineStart, colLineEnd);
            }
            if (sheet.GetFrozenRowCount() > 0)
            {
                rowLineStart.X = -1;
                graphics.DrawLine(pen, rowLineStart, rowLineEnd);
            }
            pen.Dispose();

            //outline groups
            pendingEdits.Clear();
            pendingRefreshes.Clear();
            pen = new Pen(Color.Black, 2f);
            // The font family name comes from HeaderClickEventHandler.b and the size is 8 points;
            // the font, brush, pen and format are shared by both outline loops.
            Font font = new Font(HeaderClickEventHandler.b("", 10), 8f);
            Brush brush = new SolidBrush(Color.Black);
            StringFormat format = new StringFormat();

            for (int i = 0; i < sheet.GetRowLayout().Spans.Count; i++)
            {
                ViewState group = sheet.GetRowLayout()[i];
                // Each row group gets a vertical line at x = 10 + 20 * Size, so Size 0 lies at x
                // 10 and Size 1 at x 30; groups whose Extent is not positive draw nothing.
                int lineX = 10 + 20 * group.Size;
                if (group.Extent > 0)
                {
                    graphics.DrawLine(pen, lineX, group.Offset, lineX, group.Extent);
                    if (group.IsEnabled)
                    {
                        // IsEnabled adds a short horizontal tick at the group's starting Offset.
                        graphics.DrawLine(pen, lineX - 1, group.Offset, lineX + 4, group.Offset);
                    }
                    if (group.IsDirty)
                    {
                        string buttonText;
                        if (group.IsVisible)
                        {
                            buttonText = HeaderClickEventHandler.b("", 10);
                        }
                        else
                        {
                            buttonText = HeaderClickEventHandler.b("", 10);
                        }
                        // The 11 by 11 button sits at the group's end; for Size 1 it spans x 25 to
                        // 36, roughly centred on the line at x 30.
                        Rectangle buttonRect = new Rectangle(20 * group.Size + 5, group.Extent - 1, 11, 11);
                        ControlPaint.DrawButton(graphics, buttonRect, ButtonState.Flat);
                        Rectangle textRect = buttonRect;
                        // The text is nudged right by 1 or 2 px depending on IsVisible, and up by
                        // 2 px, to sit inside the button.
                        if (group.IsVisible)
                        {
                            textRect.X += 1;
                        }
                        else
                        {
                            textRect.X += 2;
                        }
                        textRect.Y -= 2;
                        graphics.DrawString(buttonText, font, brush, textRect, format);
                        // Each drawn row button is stored with its group and rectangle.
                        pendingEdits.Add(new PanePlacement(group, buttonRect));
                    }
                }
            }

            // Column groups mirror the row groups with the axes swapped: a horizontal line at y =
            // 10 + 20 * Size, a vertical tick at Offset and buttons stored in pendingRefreshes.
            for (int i = 0; i < sheet.GetColumnLayout().Spans.Count; i++)
            {
                ViewState group = sheet.GetColumnLayout()[i];
                int lineY = 10 + 20 * group.Size;
                if (group.Extent > 0)
                {
                    graphics.DrawLine(pen, group.Offset, lineY, group.Extent, lineY);
                    if (group.IsEnabled)
                    {
                        graphics.DrawLine(pen, group.Offset, lineY - 1, group.Offset, lineY + 4);
                    }
                    if (group.IsDirty)
                    {
                        string buttonText;
                        if (group.IsVisible)
                        {
                            buttonText = HeaderClickEventHandler.b("", 10);
                        }
                        else
                        {
                            buttonText = HeaderClickEventHandler.b("", 10);
                        }
                        Rectangle buttonRect = new Rectangle(group.Extent - 1, 20 * group.Size + 5, 11, 11);
                        ControlPaint.DrawButton(graphics, buttonRect, ButtonState.Flat);
                        Rectangle textRect = buttonRect;
                        if (group.IsVisible)
                        {
                            textRect.X += 1;
                        }
                        else
                        {
                            textRect.X += 2;
                        }
                        textRect.Y -= 2;
                        graphics.DrawString(buttonText, font, brush, textRect, format);
                        pendingRefreshes.Add(new PanePlacement(group, buttonRect));
                    }
                }
            }

            // The drawing objects are disposed only after both outline loops have used them.
            pen.Dispose();
            font.Dispose();
            brush.Dispose();
            format.Dispose();
        }

        #endregion

    }
}
