/*
 * Paints one cell's content onto the control's shared graphics object, and positions the in-place
 * editor, the active-cell handles and the grid rectangles. DrawCell decides whether a comment
 * marker may appear and passes on to DrawCellContent. DrawCellContent paints in a fixed order:
 * background, selection shading, original-size picture, comment marker, then the formatted value
 * with alignment, indent, hyperlink styling and rotation. PlaceCellEditor sizes, styles and fills
 * cellEditor from the cell's style and text format. GetGridArea and GetClientGridArea both start
 * from the control bounds and remove the bottom strip, the vertical scroll bar and the sheet
 * header offsets.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Font = System.Drawing.Font;
using Spire.Spreadsheet.Forms.Utility;

namespace Spire.Spreadsheet.Forms
{
    public partial class Spreadsheet : UserControl
    {
        private void DrawCellContent(CellStyle cellStyle, Rectangle cell, Rectangle border, int row, int col, bool showCommentMarker)
        {
            // A zero-sized cell or border rectangle has nothing visible, so the method returns
            // before any painting; only exact zero is tested.
            if (cell.Height == 0 || cell.Width == 0 || border.Height == 0 || border.Width == 0)
                return;

            // The background goes first so that selection shading, images and text are drawn over
            // it.
            CellPainter.FillCellBackground(graphics, cell, border, cellStyle.ForegroundColor);

            CellAdressInfo currentCell = sheet.GetCurrentCell();
            // The current cell is never given the selection fill, so it keeps its own background
            // even inside a selected range.
            bool isCurrent = currentCell != null && currentCell.Row == row && currentCell.Column == col;
            if (!isCurrent)
            {
                CellAdressInfo c = new CellAdressInfo(row, col);
                // A cell is shaded if either the sheet's selection or the control's selectionRange
                // contains it.
                if (sheet.CheckInSelection(c) || (selectionRange != null && selectionRange.ContainsCell(c)))
                {
                    Brush selectionBrush = new SolidBrush(fillColor);
                    graphics.FillRectangle(selectionBrush, border);
                    selectionBrush.Dispose();
                }
            }

            TextStyle font = sheet.GetCellFormat(row, col);
            HyperlinkCellObject hyperlink = sheet.GetHyperlinkObjects()[row, col] as HyperlinkCellObject;
            CellPictureObject picture = sheet.GetPictureObjects()[row, col] as CellPictureObject;
            // Only original-size pictures are drawn here, before the marker and text so those stay
            // on top.
            if (picture != null && picture.isOriginalSize)
            {
                CellPainter.DrawCellImage(graphics, cell, border, picture.GetImage());
            }

            if (showCommentMarker)
            {
                DrawCommentMarker(cell, row, col);
            }

            SheetCell cp = sheet.CellAt(row, col);
            // Empty cells stop here, after background, selection, picture and marker are already
            // drawn.
            if (cp == null || cp.GetValue() == null)
                return;

            string cellValue = cellStyle.ResolveNumberFormat();
            Color textForeColor = font.GetColor();
            // The formatter receives the color by ref, so the number format can replace the font
            // color for this value.
            string cellText = CellValueFormatter.FormatValue(cp.GetValue(), cellValue, ref textForeColor);
            if (cellText.Length <= 0)
                return;

            // In this method alignment 1 means left, 2 centered and 3 right. With General
            // alignment it follows the value type, so a number resolves to 3 and a bool to 2.
            int alignment = cellStyle.HAlignInt;
            if (cellStyle.HorizontalAlignment == HorizontalAlignmentType.General)
            {
                object value = cp.GetValue();
                if (value is string || value is char || value is FormulaException || cellValue == HeaderClickEventHandler.b("", 18))
                    alignment = 1;
                else if (value is bool)
                    alignment = 2;
                else
                    alignment = 3;
            }
            // Right-to-left text is always right-aligned, whatever the style says.
            if (cellStyle.TextDirection == TextDirectionType.RightToLeft)
            {
                alignment = 3;
            }

            float rowHeight = 0;
            RectangleF strRect = RectangleF.Empty;
            StringFormat textFormat = new StringFormat();

            // SetTextLayout fills rowHeight, strRect and textFormat by ref. Only textFormat is
            // used afterwards, and it is disposed at the end.
            CellPainter.SetTextLayout(graphics, cell, cellText, cellStyle.VAlignInt, alignment, cellStyle.WrapText, cellStyle.Rotation, cellStyle.TextDirection, font.GetFont(), ref rowHeight, ref strRect, ref textFormat);

            RectangleF strBounds = RectangleF.Empty;

            // Indent is applied only to unrotated text.
            if (cellStyle.Indent > 0 && cellStyle.Rotation == 0)
            {
                int indent = cellStyle.Indent;
                string whiteSpaceStr = "";
                // Builds the indent string from Indent copies of the same string, so Indent 3
                // gives three copies.
                while (indent > 0)
                {
                    whiteSpaceStr += HeaderClickEventHandler.b("", 18);
                    indent--;
                }

                //measure the width of the indent
                StringFormat strFormat = new StringFormat();
                Rectangle measureRect = cell;
                // The measuring rectangle is widened to 1024 so that a narrow cell does not clip
                // the measured run.
                measureRect.Width = 1024;
                strFormat.SetMeasurableCharacterRanges(new CharacterRange[] { new CharacterRange(0, whiteSpaceStr.Length) });
                Region[] strRegions = graphics.MeasureCharacterRanges(whiteSpaceStr, font.GetFont(), measureRect, strFormat);
                strBounds = strRegions[0].GetBounds(graphics);

                // Left-aligned text moves both rectangles right and narrows them by the indent
                // width. With width 12, X 100 and W 80 become X 112 and W 68. Right-aligned text
                // only narrows them, and centered text is unchanged.
                if (alignment == 1)
                {
                    cell.X += (int)strBounds.Width;
                    cell.Width -= (int)strBounds.Width;
                    border.X += (int)strBounds.Width;
                    border.Width -= (int)strBounds.Width;
                }
                else if (alignment == 3)
                {
                    cell.Width -= (int)strBounds.Width;
                    border.Width -= (int)strBounds.Width;
                }
            }

            Font textFont = font.GetFont();
            // Hyperlinks replace the formatted color with blue and add underline to the existing
            // style, keeping the font family and size in a new font.
            if (hyperlink != null)
            {
                textForeColor = Color.Blue;
                FontStyle style = textFont.Style;
                style |= FontStyle.Underline;
                textFont = new Font(textFont.FontFamily.Name, textFont.Size, style);
            }

            CellPainter.DrawRotatedText(graphics, cell, border, cellText, textFormat, textFont, textForeColor, cellStyle.Rotation);

            // Only the font created for the hyperlink is disposed. The one from font.GetFont() was
            // not created here.
            if (hyperlink != null)
            {
                textFont.Dispose();
            }
            textFormat.Dispose();
        }
        private void DrawCell(CellStyle cellStyle, Rectangle cell, Rectangle border, int row, int col)
        {
            if (cell.Height == 0 || cell.Width == 0 || border.Height == 0 || border.Width == 0) return;

            // The marker is allowed only when the border shares the cell's right and top edges.
            // For example, cell X 0 W 64 and border X 32 W 32 both end at 64.
            bool showCommentMarker = border.X + border.Width == cell.X + cell.Width && border.Y == cell.Y;

            DrawCellContent(cellStyle, cell, border, row, col, showCommentMarker);
        }
        private void PlaceCellEditor(Rectangle rectangle, int row, int col)
        {
            if (rectangle.Height == 0 || rectangle.Width == 0) return;

            SheetCell cell = sheet.CellAt(row, col);
            CellStyle cellStyle = sheet.GetCellStyle(row, col);
            TextStyle font = sheet.GetCellFormat(row, col);
            bool wrapText = cellStyle.WrapText;
            int vAlign = cellStyle.VAlignInt;
            int hAlign = cellStyle.HAlignInt;
            StringFormat stringFormat = new StringFormat();
            int width = rectangle.Width;
            int controlHeight = rectangle.Height;

            // A zero size already returned above, so these 80 and 20 fallbacks only catch negative
            // sizes.
            width = width <= 0 ? 80 : width;
            controlHeight = controlHeight <= 0 ? 20 : controlHeight;

            // The 1-pixel offset and shrink keep the editor inside the cell's top and left
            // gridlines.
            cellEditor.Left = rectangle.Left + 1;
            cellEditor.Top = rectangle.Top + 1;
            cellEditor.Width = width - 1;
            cellEditor.Height = controlHeight - 1;
            cellEditor.Font = font.GetFont();
            cellEditor.ForeColor = font.GetColor();
            cellEditor.BackColor = cellStyle.ForegroundColor;

            if (!wrapText)
            {
                stringFormat.FormatFlags |= StringFormatFlags.NoWrap;
            }

            // Text is reloaded from the cell when a formula is being edited or editing has not
            // begun. During other editing, the typed text is kept. Formula cells show their
            // formula, not the computed value.
            if (isEditingFormula || !isEditing)
            {
                cellEditor.Text = "";
                if (cell != null)
                {
                    if (cell.IsFormula())
                    {
                        cellEditor.Text = cell.GetFormulaText();
                    }
                    else if (cell.GetValue() != null)
                    {
                        cellEditor.Text = cell.GetValue().ToString();
                    }
                }
            }

            switch (hAlign)
            {
                // Codes 0 and 1 both align left, 2 centers, and every other value aligns right.
                case 0:
                case 1:
                    cellEditor.TextAlign = HorizontalAlignment.Left;
                    stringFormat.Alignment = StringAlignment.Near;
                    break;
                case 2:
                    cellEditor.TextAlign = HorizontalAlignment.Center;
                    stringFormat.Alignment = StringAlignment.Center;
                    break;
                default:
                    cellEditor.TextAlign = HorizontalAlignment.Right;
                    stringFormat.Alignment = StringAlignment.Far;
                    break;
            }

            switch (vAlign)
            {
                // 0 is top, 1 is middle, and any other value is bottom.
                case 0:
                    stringFormat.LineAlignment = StringAlignment.Near;
                    break;
                case 1:
                    stringFormat.LineAlignment = StringAlignment.Center;
                    break;
                default:
                    stringFormat.LineAlignment = StringAlignment.Far;
                    break;
            }

            stringFormat.Dispose();
        }
        private void DrawSelectionHandles()
        {
            // Handles are drawn only when the active cell's bounds are collapsed. A zero-size cell
            // gets a 4x4 square centered on its corner, zero height gets a 4-pixel horizontal bar,
            // and zero width gets a vertical bar.
            CellAdressInfo activeCell = sheet.GetActiveCellAddress();
            Rectangle bounds = GetCellBounds(activeCell.Row, activeCell.Column);
            if (bounds.Width > 0 && bounds.Height > 0)
                return;

            Brush brush = new SolidBrush(Color.Black);
            if (bounds.Width == 0 && bounds.Height == 0)
            {
                graphics.FillRectangle(brush, bounds.Left - 2, bounds.Top - 2, 4, 4);
            }
            else if (bounds.Width != 0)
            {
                graphics.FillRectangle(brush, bounds.Left, bounds.Top - 2, bounds.Width, 4);
            }
            else
            {
                graphics.FillRectangle(brush, bounds.Left - 2, bounds.Top, 4, bounds.Height);
            }
            brush.Dispose();
        }
        private int GetColumnsWidth()
        {
            // The first index always adds a fixed 20, and each later index adds the value returned
            // for it. Three columns returning 50 and 60 for indices 1 and 2 give 20+50+60=130.
            int width = 0;
            int columnCount = sheet.GetColumnCount();
            for (int column = 0; column < columnCount; column++)
            {
                int columnWidth = sheet.GetRowHeight(column);
                if (column <= 0)
                {
                    width += 20;
                    continue;
                }
                width += columnWidth;
            }
            return width;
        }
        private Rectangle GetClientGridArea()
        {
            Rectangle area = new Rectangle(0, 0, this.Width, this.Height);
            // The bottom strip reserves the taller of the sheet tabs and the horizontal scroll bar
            // whenever either is shown.
            if (SheetsBarVisible || this.horizontalScroll.Visible) area.Height -= Math.Max(this.SheetTabs.Height, this.horizontalScroll.Height);
            if (this.verticalScroll.Visible) area.Width -= verticalScroll.Width;
            // Unlike GetGridArea, the client area also removes HeaderHeight2 from the top and
            // leftOffset from the left.
            area.Y += (sheet.HeaderWidth + HeaderHeight2);
            area.Height -= (sheet.HeaderWidth + HeaderHeight2);
            area.X += (sheet.firstVisibleRow2 + leftOffset);
            area.Width -= (sheet.firstVisibleRow2 + leftOffset);
            return area;
        }
        private Rectangle GetGridArea()
        {
            Rectangle area = new Rectangle(0, 0, this.Width, this.Height);
            if (SheetsBarVisible || this.horizontalScroll.Visible) area.Height -= Math.Max(this.SheetTabs.Height, this.horizontalScroll.Height);
            if (this.verticalScroll.Visible) area.Width -= verticalScroll.Width;
            // The same reductions as GetClientGridArea, except HeaderHeight2 and leftOffset are
            // not removed.
            area.Y += sheet.HeaderWidth;
            area.Height -= sheet.HeaderWidth;
            area.X += sheet.firstVisibleRow2;
            area.Width -= sheet.firstVisibleRow2;
            return area;
        }
    }
}
