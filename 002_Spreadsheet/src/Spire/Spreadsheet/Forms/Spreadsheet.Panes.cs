/*
 * Paints merged cell ranges and pictures anchored to cells on a sheet whose split row and split
 * column can divide the view into four panes. PaintRange and DrawCellRange follow the same path:
 * IsRangeVisible drops ranges that cannot be seen, SplitRange cuts the range into up to four
 * quadrant pieces, and GetRangeBounds gives the full rectangle of the range. Each piece then gets
 * its own clip rectangle, and the full image or cell is shifted so that the right part shows
 * through that clip. All drawing goes through the shared graphics field, whose clip is set for
 * each piece and then reset. DrawCellFrame finishes a cell by drawing its borders, the active-cell
 * focus rectangle and the editor position.
 */
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Spire.License;
using Spire.Spreadsheet.Forms.Utility;
using MellaRio;
namespace Spire.Spreadsheet.Forms
{
    public partial class Spreadsheet : UserControl
    {
        /// <summary>
        /// Draws a picture over the cells it covers, splitting it across frozen panes. The covered
        /// range starts at the picture's anchor cell and grows until the accumulated row heights
        /// and column widths pass the picture's scaled size plus its offset.
        /// </summary>
        private void PaintRange(CellPictureObject picture, Rectangle bounds)
        {
            int firstRow = picture.Row;
            int firstColumn = picture.Column;
            int lastRow = picture.Row;
            int lastColumn = picture.Column;
            int height = 0;
            int heightLimit = picture.ScaledHeight() + picture.GetTopOffset();
            // Example: a scaled height of 50 and a top offset of 5 give a limit of 55. With rows
            // 20 high, the running heights are 20 and 40, so lastRow moves to Row+2. The next
            // total, 60, ends the loop, so the range spans three rows.
            for (int row = firstRow; height <= heightLimit; row++)
            {
                height += sheet.GetRowHeight(row);
                if (height <= heightLimit)
                {
                    lastRow++;
                }
            }
            int width = 0;
            int widthLimit = picture.ScaledWidth() + picture.GetLeftOffset();
            for (int column = firstColumn; width <= widthLimit; column++)
            {
                width += sheet.GetColumnWidth(column);
                if (width <= widthLimit)
                {
                    lastColumn++;
                }
            }
            CellRangeInfo range = new CellRangeInfo(firstRow, firstColumn, lastRow, lastColumn);
            if (!this.IsRangeVisible(range))
            {
                return;
            }
            CellRangeInfo topLeft = null;
            CellRangeInfo topRight = null;
            CellRangeInfo bottomLeft = null;
            CellRangeInfo bottomRight = null;
            // The four outputs must start as null, because SplitRange sets only the quadrants the
            // range actually touches.
            this.SplitRange(range, ref topLeft, ref topRight, ref bottomLeft, ref bottomRight);
            Rectangle rangeBounds = this.GetRangeBounds(range, bounds);
            // bounds is a copy, so this one-pixel shift affects only the pane offsets computed
            // below. rangeBounds has already taken its own shift inside GetRangeBounds.
            bounds.X++;
            bounds.Y++;
            // The image keeps its scaled size and is placed inside the range by the picture's
            // offsets. Each quadrant clips a different part of this same rectangle.
            Rectangle imageBounds = new Rectangle(rangeBounds.X + picture.GetLeftOffset(), rangeBounds.Y + picture.GetTopOffset(), picture.ScaledWidth(), picture.ScaledHeight());
            Image image = picture.GetImage();
            if (topLeft != null)
            {
                // The top-left piece is drawn at the range origin with no shift. Its clip width
                // comes from SumRowHeights over the piece's column span, and its height from
                // SumColumnWidths over its row span.
                Rectangle clip = new Rectangle(rangeBounds.X, rangeBounds.Y, 0, 0);
                Rectangle target = imageBounds;
                clip.Width = sheet.SumRowHeights(topLeft.Left, topLeft.Right);
                clip.Height = sheet.SumColumnWidths(topLeft.Top, topLeft.Bottom);
                graphics.SetClip(clip);
                graphics.DrawImage(image, target, new RectangleF(0f, 0f, (float) image.Width, (float) image.Height), GraphicsUnit.Pixel);
            }
            if (topRight != null && this.IsRangeVisible(topRight))
            {
                Rectangle clip = new Rectangle(rangeBounds.X, rangeBounds.Y, 0, 0);
                Rectangle target = imageBounds;
                clip.Width = sheet.SumRowHeights(topRight.Left, topRight.Right);
                clip.Height = sheet.SumColumnWidths(topRight.Top, topRight.Bottom);
                // The clip moves to where the piece's first column starts in the pane, measured
                // from bounds. The image target slides left by the gap between the range's right
                // edge and the clip's right edge, so the image's right part lines up with this
                // pane.
                clip.X = bounds.X + sheet.SumRowHeights(0, topRight.Left - 1);
                target.X -= rangeBounds.Right - clip.Right;
                graphics.SetClip(clip);
                graphics.DrawImage(image, target, new RectangleF(0f, 0f, (float) image.Width, (float) image.Height), GraphicsUnit.Pixel);
            }
            if (bottomLeft != null && this.IsRangeVisible(bottomLeft))
            {
                Rectangle clip = new Rectangle(rangeBounds.X, rangeBounds.Y, 0, 0);
                Rectangle target = imageBounds;
                clip.Width = sheet.SumRowHeights(bottomLeft.Left, bottomLeft.Right);
                clip.Height = sheet.SumColumnWidths(bottomLeft.Top, bottomLeft.Bottom);
                clip.Y = bounds.Y + sheet.SumColumnWidths(0, bottomLeft.Top - 1);
                // The target slides up by the gap between the range's bottom edge and the clip's
                // bottom edge, so the lower part of the image lands in the bottom pane.
                target.Y -= rangeBounds.Bottom - clip.Bottom;
                graphics.SetClip(clip);
                graphics.DrawImage(image, target, new RectangleF(0f, 0f, (float) image.Width, (float) image.Height), GraphicsUnit.Pixel);
            }
            if (bottomRight != null && this.IsRangeVisible(bottomRight))
            {
                Rectangle clip = new Rectangle(rangeBounds.X, rangeBounds.Y, 0, 0);
                Rectangle target = imageBounds;
                clip.Width = sheet.SumRowHeights(bottomRight.Left, bottomRight.Right);
                clip.Height = sheet.SumColumnWidths(bottomRight.Top, bottomRight.Bottom);
                // The bottom-right piece is shifted on both axes, combining the moves used for the
                // top-right and bottom-left pieces.
                clip.X = bounds.X + sheet.SumRowHeights(0, bottomRight.Left - 1);
                target.X -= rangeBounds.Right - clip.Right;
                clip.Y = bounds.Y + sheet.SumColumnWidths(0, bottomRight.Top - 1);
                target.Y -= rangeBounds.Bottom - clip.Bottom;
                graphics.SetClip(clip);
                graphics.DrawImage(image, target, new RectangleF(0f, 0f, (float) image.Width, (float) image.Height), GraphicsUnit.Pixel);
            }
            // Removes the last quadrant clip so that later drawing on the shared graphics object
            // is not cut off.
            graphics.ResetClip();
        }

        /// <summary>
        /// Decides whether any part of a range can show. ComputeRowAtOffset and
        /// ComputeColumnAtOffset give the row and column that scrolling has reached. A range that
        /// starts left of the split column is always reported visible, unless it lies wholly at or
        /// below the split row and ends above the scrolled row.
        /// </summary>
        private bool IsRangeVisible(CellRangeInfo range)
        {
            // With no split at all, a range that ends before the scrolled row or before the
            // scrolled column is hidden.
            if (sheet.GetSplitColumn() == 0 && sheet.GetSplitRow() == 0)
            {
                if (range.Bottom < sheet.ComputeRowAtOffset())
                {
                    return false;
                }
                if (range.Right < sheet.ComputeColumnAtOffset())
                {
                    return false;
                }
            }
            if (range.Top >= sheet.GetSplitRow() && range.Bottom < sheet.ComputeRowAtOffset())
            {
                return false;
            }
            if (range.Left < sheet.GetSplitColumn())
            {
                return true;
            }
            return range.Right >= sheet.ComputeColumnAtOffset();
        }

        /// <summary>
        /// Returns the full rectangle of a range. Its height is the sum of GetRowHeight over
        /// Top..Bottom and its width is the sum of GetColumnWidth over Left..Right. The position is
        /// bounds plus SumRowHeights up to the column before Left on X, and SumColumnWidths up to
        /// the row before Top on Y.
        /// </summary>
        private Rectangle GetRangeBounds(CellRangeInfo range, Rectangle bounds)
        {
            int width = 0;
            int height = 0;
            for (int i = range.Top; i <= range.Bottom; i++)
            {
                height += sheet.GetRowHeight(i);
            }
            for (int j = range.Left; j <= range.Right; j++)
            {
                width += sheet.GetColumnWidth(j);
            }
            int x = bounds.X;
            int y = bounds.Y;
            x += sheet.SumRowHeights(0, range.Left - 1);
            y += sheet.SumColumnWidths(0, range.Top - 1);
            // The pre-increments move the origin one pixel right and down, inside the grid line.
            // DrawCellFrame moves it back before drawing borders.
            return new Rectangle { X = ++x, Y = ++y, Width = width, Height = height };
        }

        /// <summary>
        /// Partitions a range at the split row and split column into quadrants, assigning only the
        /// outputs that receive a piece. Example: with split row 3 and split column 2, rows 1..5 by
        /// columns 0..4 become top-left 1..2 by 0..1, top-right 1..2 by 2..4, bottom-left 3..5 by
        /// 0..1 and bottom-right 3..5 by 2..4.
        /// </summary>
        private void SplitRange(CellRangeInfo range, ref CellRangeInfo topLeft, ref CellRangeInfo topRight, ref CellRangeInfo bottomLeft, ref CellRangeInfo bottomRight)
        {
            int splitColumn = sheet.GetSplitColumn();
            int splitRow = sheet.GetSplitRow();
            // A split line counts as inside only if it leaves at least one row or column on each
            // side of it.
            bool columnInside = (range.Left < splitColumn) && (splitColumn <= range.Right);
            bool rowInside = (range.Top < splitRow) && (splitRow <= range.Bottom);
            if (columnInside && rowInside)
            {
                topLeft = new CellRangeInfo(range.Top, range.Left, splitRow - 1, splitColumn - 1);
                topRight = new CellRangeInfo(range.Top, splitColumn, splitRow - 1, range.Right);
                bottomLeft = new CellRangeInfo(splitRow, range.Left, range.Bottom, splitColumn - 1);
                bottomRight = new CellRangeInfo(splitRow, splitColumn, range.Bottom, range.Right);
                return;
            }
            if (columnInside)
            {
                CellRangeInfo left = new CellRangeInfo(range.Top, range.Left, range.Bottom, splitColumn - 1);
                CellRangeInfo right = new CellRangeInfo(range.Top, splitColumn, range.Bottom, range.Right);
                // When the split column cuts the range but the split row does not, the split row
                // lies either below the range or at or above its top, so one of these branches
                // always applies.
                if (splitRow > range.Bottom)
                {
                    topLeft = left;
                    topRight = right;
                }
                else if (splitRow <= range.Top)
                {
                    bottomLeft = left;
                    bottomRight = right;
                }
                return;
            }
            if (rowInside)
            {
                CellRangeInfo top = new CellRangeInfo(range.Top, range.Left, splitRow - 1, range.Right);
                CellRangeInfo bottom = new CellRangeInfo(splitRow, range.Left, range.Bottom, range.Right);
                if (splitColumn > range.Right)
                {
                    topLeft = top;
                    bottomLeft = bottom;
                }
                else if (splitColumn <= range.Left)
                {
                    topRight = top;
                    bottomRight = bottom;
                }
                return;
            }
            // No split line crosses the range, so the whole range goes to one quadrant. With no
            // split (both zero), every range lands in bottomRight.
            if (range.Top < splitRow)
            {
                if (range.Left < splitColumn)
                {
                    topLeft = range;
                }
                else
                {
                    topRight = range;
                }
            }
            else if (range.Left < splitColumn)
            {
                bottomLeft = range;
            }
            else
            {
                bottomRight = range;
            }
        }

        /// <summary>
        /// Draws a merged cell range using the style of its top-left cell. Every quadrant piece
        /// gets a DrawCell call with the full cell rectangle, shifted like the images in
        /// PaintRange, plus the piece's clip. The pieces are then joined so one border and focus
        /// frame surround the whole range.
        /// </summary>
        private void DrawCellRange(CellRangeInfo range, Rectangle bounds)
        {
            if (!this.IsRangeVisible(range))
            {
                return;
            }
            CellRangeInfo topLeft = null;
            CellRangeInfo topRight = null;
            CellRangeInfo bottomLeft = null;
            CellRangeInfo bottomRight = null;
            this.SplitRange(range, ref topLeft, ref topRight, ref bottomLeft, ref bottomRight);
            Rectangle rectangle = this.GetRangeBounds(range, bounds);
            bounds.X++;
            bounds.Y++;
            // frame keeps the first drawn piece, checked in the order top-left, top-right,
            // bottom-left, bottom-right.
            Rectangle frame = Rectangle.Empty;
            CellStyle style = sheet.GetCellStyle(range.Top, range.Left);
            Rectangle topLeftRect = Rectangle.Empty;
            if (topLeft != null)
            {
                topLeftRect = new Rectangle(rectangle.X, rectangle.Y, 0, 0);
                topLeftRect.Width = sheet.SumRowHeights(topLeft.Left, topLeft.Right);
                topLeftRect.Height = sheet.SumColumnWidths(topLeft.Top, topLeft.Bottom);
                this.DrawCell(style, rectangle, topLeftRect, range.Top, range.Left);
                frame = topLeftRect;
            }
            Rectangle topRightRect = Rectangle.Empty;
            if (topRight != null && this.IsRangeVisible(topRight))
            {
                topRightRect = new Rectangle(rectangle.X, rectangle.Y, 0, 0);
                Rectangle cellRect = rectangle;
                topRightRect.Width = sheet.SumRowHeights(topRight.Left, topRight.Right);
                topRightRect.Height = sheet.SumColumnWidths(topRight.Top, topRight.Bottom);
                topRightRect.X = bounds.X + sheet.SumRowHeights(0, topRight.Left - 1);
                cellRect.X -= cellRect.Right - topRightRect.Right;
                this.DrawCell(style, cellRect, topRightRect, range.Top, range.Left);
                if (frame.IsEmpty)
                {
                    frame = topRightRect;
                }
            }
            Rectangle bottomLeftRect = Rectangle.Empty;
            if (bottomLeft != null && this.IsRangeVisible(bottomLeft))
            {
                bottomLeftRect = new Rectangle(rectangle.X, rectangle.Y, 0, 0);
                Rectangle cellRect = rectangle;
                bottomLeftRect.Width = sheet.SumRowHeights(bottomLeft.Left, bottomLeft.Right);
                bottomLeftRect.Height = sheet.SumColumnWidths(bottomLeft.Top, bottomLeft.Bottom);
                bottomLeftRect.Y = bounds.Y + sheet.SumColumnWidths(0, bottomLeft.Top - 1);
                cellRect.Y -= cellRect.Bottom - bottomLeftRect.Bottom;
                this.DrawCell(style, cellRect, bottomLeftRect, range.Top, range.Left);
                if (frame.IsEmpty)
                {
                    frame = bottomLeftRect;
                }
            }
            Rectangle bottomRightRect = Rectangle.Empty;
            if (bottomRight != null && this.IsRangeVisible(bottomRight))
            {
                bottomRightRect = new Rectangle(rectangle.X, rectangle.Y, 0, 0);
                Rectangle cellRect = rectangle;
                bottomRightRect.Width = sheet.SumRowHeights(bottomRight.Left, bottomRight.Right);
                bottomRightRect.Height = sheet.SumColumnWidths(bottomRight.Top, bottomRight.Bottom);
                bottomRightRect.X = bounds.X + sheet.SumRowHeights(0, bottomRight.Left - 1);
                cellRect.X -= cellRect.Right - bottomRightRect.Right;
                bottomRightRect.Y = bounds.Y + sheet.SumColumnWidths(0, bottomRight.Top - 1);
                cellRect.Y -= cellRect.Bottom - bottomRightRect.Bottom;
                this.DrawCell(style, cellRect, bottomRightRect, range.Top, range.Left);
                if (frame.IsEmpty)
                {
                    frame = bottomRightRect;
                }
            }
            // The pieces not drawn stay Rectangle.Empty, and UnionRectangles skips them.
            Rectangle union = this.UnionRectangles(topLeftRect, topRightRect, bottomLeftRect, bottomRightRect);
            this.DrawCellFrame(style, union, frame, range.Top, range.Left);
        }

        /// <summary>
        /// Joins up to four quadrant rectangles into one. The origin comes from the first non-empty
        /// piece in order top-left, top-right, bottom-left, bottom-right. Width and height add each
        /// column and row of pieces once. Example: pieces of 100x20, 50x20, 100x30 and 50x30 give
        /// 150x50.
        /// </summary>
        private Rectangle UnionRectangles(Rectangle topLeft, Rectangle topRight, Rectangle bottomLeft, Rectangle bottomRight)
        {
            Rectangle rectangle = new Rectangle(0, 0, 0, 0);
            if (!topLeft.IsEmpty)
            {
                rectangle.X = topLeft.X;
                rectangle.Y = topLeft.Y;
            }
            else if (!topRight.IsEmpty)
            {
                rectangle.X = topRight.X;
                rectangle.Y = topRight.Y;
            }
            else if (!bottomLeft.IsEmpty)
            {
                rectangle.X = bottomLeft.X;
                rectangle.Y = bottomLeft.Y;
            }
            else
            {
                // If every piece is empty, bottomRight is empty as well, so the result is a zero
                // rectangle at 0,0.
                rectangle.X = bottomRight.X;
                rectangle.Y = bottomRight.Y;
            }
            if (!topLeft.IsEmpty)
            {
                rectangle.Height += topLeft.Height;
                rectangle.Width += topLeft.Width;
            }
            if (!topRight.IsEmpty)
            {
                if (topLeft.IsEmpty)
                {
                    // The top-right height counts only when there is no top-left piece, because
                    // that row was already measured.
                    rectangle.Height += topRight.Height;
                }
                rectangle.Width += topRight.Width;
            }
            if (!bottomLeft.IsEmpty)
            {
                rectangle.Height += bottomLeft.Height;
                if (topLeft.IsEmpty)
                {
                    rectangle.Width += bottomLeft.Width;
                }
            }
            if (!bottomRight.IsEmpty)
            {
                if (bottomLeft.IsEmpty)
                {
                    // Bottom-right adds height only without a bottom-left piece, and adds width
                    // only without a top-right piece, so no span is counted twice.
                    rectangle.Height += bottomRight.Height;
                }
                if (topRight.IsEmpty)
                {
                    rectangle.Width += bottomRight.Width;
                }
            }
            return rectangle;
        }

        /// <summary>
        /// Paints a single cell's content and frame. A zero width or height means nothing shows, so
        /// the cell is skipped.
        /// </summary>
        private void PaintCellContent(Rectangle cellBounds, Rectangle clipBounds, int row, int column)
        {
            if ((cellBounds.Height == 0) || (cellBounds.Width == 0))
            {
                return;
            }
            CellStyle style = sheet.GetCellStyle(row, column);
            // Shifts the clip inside the grid line in the same way GetRangeBounds does. The
            // shifted clip serves as both the bounds and the frame passed to DrawCellFrame.
            clipBounds.X++;
            clipBounds.Y++;
            this.DrawCellContent(style, cellBounds, clipBounds, row, column, true);
            this.DrawCellFrame(style, clipBounds, clipBounds, row, column);
        }

        /// <summary>
        /// Draws a cell's borders and, when the cell is the top-left cell of the active range, the
        /// focus rectangle. In that case it also places the editor there.
        /// </summary>
        private void DrawCellFrame(CellStyle style, Rectangle bounds, Rectangle frame, int row, int column)
        {
            // Undoes the one-pixel inward shift, so borders sit on the grid lines.
            bounds.X--;
            bounds.Y--;
            BorderStyleInfo[] borders = CellPainter.GetBorderEdges(style, sheet.GetGridColor(), sheet.IsGridlineVisible());
            CellPainter.DrawBorders(this.graphics, bounds, Rectangle.Empty, borders);
            // The focus rectangle is built from these border bounds, not from the frame argument.
            frame = bounds;
            CellAdressInfo address = sheet.GetActiveCellAddress();
            CellRangeInfo info = sheet.GetRangeAt(address);
            // Only the top-left cell of the range holding the active cell gets the focus
            // rectangle. With no range at the active address, nothing more is drawn.
            if (info == null || info.Top != row || info.Left != column)
            {
                return;
            }
            using (Pen pen = new Pen(SystemColors.ControlText))
            {
                // The rectangle is clipped to the cell and drawn inset one pixel on every side, so
                // it stays within the borders. The clip is reset before the editor is placed.
                this.graphics.SetClip(frame);
                frame.X++;
                frame.Y++;
                frame.Width -= 2;
                frame.Height -= 2;
                this.graphics.DrawRectangle(pen, frame);
                this.graphics.ResetClip();
                // The editor is moved only while it is missing or hidden, so a visible editor
                // stays where it is.
                if (this.cellEditor2 == null || !this.cellEditor2.Visible)
                {
                    this.PlaceCellEditor(frame, row, column);
                }
            }
        }
    }
}
