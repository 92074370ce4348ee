/*
 * Paints a lavender filter button with a grey gradient triangle just left of a given rectangle,
 * and handles pointer movement over the sheet. While the left button is held, OnMouseMove
 * stretches the shared selectionRange between the active cell and the cell under the pointer,
 * widening it to cover a merged range. When the pointer is near the grid's edge, it hands off to
 * TrackSelectionDrag. With no button held, it sets a splitter cursor near header edges and stores
 * SplitterStartPoint, SplitterAnchorCell and IsResizePending. It then shows a hand cursor over
 * hyperlinks and pops up cellEditor2 with a cell's comment, hiding it otherwise.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Spire.Spreadsheet.Forms
{
    public partial class Spreadsheet
        : UserControl
    {
        #region Draw Collumn & Row headers
        /// <summary>
        /// The button fills the 80 pixels left of dirtyRect, HeaderHeight2 tall. The triangle's
        /// right angle sits 4 pixels inside the bottom-right corner, and each leg is height minus
        /// 8. For example, a height of 20 gives 12-pixel legs.
        /// </summary>
        private void DrawFilterButton(Rectangle dirtyRect)
        {
            Rectangle headerRect;

            headerRect = new Rectangle(dirtyRect.Left - 80, dirtyRect.Top, 80, HeaderHeight2);
            if (headerRect.IsEmpty) return;
            Graphics g = graphics;

            SolidBrush headerColorLegacy = new SolidBrush(Color.Lavender);
            g.FillRectangle(headerColorLegacy, headerRect);

            using (GraphicsPath p = new GraphicsPath())
            {
                p.AddLines(new PointF[] {
                        new PointF(headerRect.Right - 4, headerRect.Y + 4),
                        new PointF(headerRect.Right - 4, headerRect.Bottom - 4),
                        new PointF(headerRect.Right - headerRect.Height + 4, headerRect.Bottom - 4)
                    });
                p.CloseAllFigures();
                // At an angle of 90 the gradient runs top to bottom across the whole header
                // rectangle, so the triangle shows only the part of it that lies under its own
                // area.
                using (LinearGradientBrush gb = new LinearGradientBrush(headerRect, Color.Gainsboro, Color.Silver, 90))
                {
                    g.FillPath(gb, p);
                }
            }
            headerColorLegacy.Dispose();
        }
        #endregion

        #region Mouse Operations

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Point splitPoint = Point.Empty;
            // HitTest fills splitPoint with the hovered cell's right and bottom edges. The header
            // checks below subtract the column width and row height from it to find the opposite
            // edges.
            CellAdressInfo adr = this.HitTest(e.X, e.Y, ref splitPoint);

            if (e.Button != MouseButtons.None)
            {
                if (e.Button == MouseButtons.Left)
                {
                    // A splitter cursor means the drag is a column or row resize, so the selection
                    // is left untouched.
                    if (this.Cursor == Cursors.VSplit)
                    {
                        return;
                    }
                    else if (this.Cursor == Cursors.HSplit)
                    {
                        return;
                    }

                    if (selectionRange != null)
                    {
                        // The selection spans the active cell and the hovered cell. For example,
                        // active cell row 5 column 2 and pointer at row 3 column 4 give rows 3 to
                        // 5 and columns 2 to 4. If the hovered cell is merged over rows 2 to 3,
                        // top becomes 2.
                        if (adr.Column > -1 && adr.Row > -1)
                        {
                            CellAdressInfo activeCell = sheet.GetActiveCellAddress();
                            int left = Math.Min(adr.Column, activeCell.Column);
                            int right = Math.Max(adr.Column, activeCell.Column);
                            int top = Math.Min(adr.Row, activeCell.Row);
                            int bottom = Math.Max(adr.Row, activeCell.Row);
                            CellRangeInfo dr = this.GetMergedRange(adr);

                            if (dr != null)
                            {
                                left = Math.Min(left, dr.Left);
                                right = Math.Max(right, dr.Right);
                                top = Math.Min(top, dr.Top);
                                bottom = Math.Max(bottom, dr.Bottom);
                            }

                            selectionRange.Top = top;
                            selectionRange.Bottom = bottom;
                            selectionRange.Left = left;
                            selectionRange.Right = right;
                            sheet.SetSelection(selectionRange);
                            this.Invalidate();
                        }
                        else if (adr.Column > -1 && adr.Row < 0)
                        {
                            //col bar
                            CellAdressInfo activeCell = sheet.GetActiveCellAddress();
                            selectionRange.Left = Math.Min(adr.Column, activeCell.Column);
                            selectionRange.Right = Math.Max(adr.Column, activeCell.Column);
                            this.Invalidate();
                        }
                        else if (adr.Row > -1 && adr.Column < 0)
                        {
                            //row bar
                            CellAdressInfo activeCell = sheet.GetActiveCellAddress();
                            selectionRange.Top = Math.Min(adr.Row, activeCell.Row);
                            selectionRange.Bottom = Math.Max(adr.Row, activeCell.Row);
                            this.Invalidate();
                        }
                    }

                    // Shrinking the area by 3 makes the last 3 pixels at the right and bottom
                    // count as outside, so a drag near those edges also reaches
                    // TrackSelectionDrag.
                    Rectangle gridArea = this.GetGridArea();
                    gridArea.Width -= 3;
                    gridArea.Height -= 3;
                    if (e.X < gridArea.Left || e.X > gridArea.Right || e.Y < gridArea.Top || e.Y > gridArea.Bottom)
                    {
                        if (!this.IsReadOnly)
                        {
                            this.TrackSelectionDrag(514, gridArea);
                        }
                    }
                }
                // Every pressed button ends here, so the hover handling below runs only when no
                // button is held.
                return;
            }

            // The cursor is reset on each move, so a splitter cursor lasts only while it is
            // re-chosen below.
            Cursor = Cursors.Default;

            // Column header band. With the right edge at 200 and width 64, x is 136. The split
            // zone is X 197 to 200, or X 137 to 139, and only the second zone sets
            // IsResizePending.
            if (adr.Row == -1 && e.Y >= sheet.HeaderWidth && e.Y <= sheet.HeaderWidth + HeaderHeight2)
            {
                //col bar
                int x = splitPoint.X - sheet.GetColumnWidth(adr.Column);
                if ((e.X <= splitPoint.X && e.X >= splitPoint.X - 3) || (e.X > x && e.X <= x + 3))
                {
                    IsResizePending = false;
                    this.Cursor = Cursors.VSplit;
                    SplitterStartPoint = new Point(e.X, splitPoint.Y);
                    SplitterAnchorCell = adr;
                    if (e.X > x && e.X <= x + 3)
                    {
                        IsResizePending = true;
                    }
                }
            }
            // Same edge test for the row header, whose band lies between sheet.firstVisibleRow2
            // and that plus leftOffset.
            if (adr.Column == -1 && e.X >= sheet.firstVisibleRow2 && e.X <= sheet.firstVisibleRow2 + leftOffset)
            {
                //row bar
                int y = splitPoint.Y - sheet.GetRowHeight(adr.Row);
                if ((e.Y <= splitPoint.Y && e.Y >= splitPoint.Y - 3) || (e.Y > y && e.Y <= y + 3))
                {
                    IsResizePending = false;
                    this.Cursor = Cursors.HSplit;
                    SplitterStartPoint = new Point(splitPoint.X, e.Y);
                    SplitterAnchorCell = adr;
                    if (e.Y > y && e.Y <= y + 3)
                    {
                        IsResizePending = true;
                    }
                }
            }

            // Headers and the corner stop here, keeping any splitter cursor chosen above.
            if (adr.Column <= -1 || adr.Row <= -1)
            {
                return;
            }

            int row = adr.Row;
            int column = adr.Column;
            // A merged cell is handled through its top-left cell. splitPoint.X grows by the widths
            // of the columns after the hovered one. splitPoint.Y drops by the rows from the
            // hovered row down to Top + 1. For example, hovering row 5 with Top 3 subtracts rows 5
            // and 4, giving the bottom of row 3.
            CellRangeInfo mergeRange = sheet.GetMergeRange(new CellAdressInfo(row, column));
            if (mergeRange != null)
            {
                row = mergeRange.Top;
                column = mergeRange.Left;
                for (int i = adr.Column + 1; i <= mergeRange.Right; i++)
                {
                    splitPoint.X += sheet.GetColumnWidth(i);
                }
                for (int i = adr.Row; i > mergeRange.Top; i--)
                {
                    splitPoint.Y -= sheet.GetRowHeight(i);
                }
            }

            // Hyperlinks are looked up at the merge's top-left cell.
            HyperlinkCellObject link = sheet.GetHyperlinks()[row, column] as HyperlinkCellObject;
            if (link != null)
            {
                this.Cursor = Cursors.Hand;
            }
            else
            {
                this.Cursor = Cursors.Default;
            }

            if (cellEditor2 != null && !cellEditor2.EditorVisible)
            {
                if (row >= 0 && column >= 0 && row < sheet.GetRowCount() && column < sheet.GetColumnCount())
                {
                    CellComment comment = sheet.GetComments()[row, column] as CellComment;
                    // Only unmodified comments with content pop up. A different note hides the
                    // popup first, before it is shown again with the new note.
                    if (comment != null && !comment.GetModified() && comment.HasContent())
                    {
                        if (cellEditor2.Note != comment)
                        {
                            cellEditor2.Visible = false;
                        }
                        cellEditor2.Note = comment;
                        cellEditor2.Left = splitPoint.X;
                        // The popup sits 20 pixels above the anchor row's top edge, and its left
                        // side is at the cell's right edge.
                        cellEditor2.Top = splitPoint.Y - sheet.GetRowHeight(row) - 20;
                        cellEditor2.BringToFront();
                        cellEditor2.SetReadOnly(comment.IsInWorksheet());
                        cellEditor2.Visible = true;
                        cellEditor2.Invalidate();
                        // Returning keeps the popup open. All other hovered cells fall through to
                        // the hide below.
                        return;
                    }
                }
            }

            // Reached when the cell has no comment to show, or lies outside the sheet's row or
            // column count.
            if (cellEditor2 != null && !cellEditor2.EditorVisible)
            {
                cellEditor2.HideEditor();
                cellEditor2.Visible = false;
            }
        }
        #endregion
    }
}
